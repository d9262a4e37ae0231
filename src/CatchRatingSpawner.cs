/*
 * Shows a catch-rating popup above a loop on the GUI canvas. It converts the loop's screen point
 * into canvas-local coordinates and places itself 40 units higher. It then spawns the prefab for
 * the rating id from LeanPool at that spot, initialises whichever catch-text component the prefab
 * has, and destroys itself.
 */
using UnityEngine;
using Lean;
using System.Collections.Generic;

public class CatchRatingSpawner : MonoBehaviour {
  public List<GameObject> catch_rating_fabs;
  
  public void Init(Vector2 loop_screen_pos, CatchRatingID catch_rating_id, int points) {
    Vector2 loop_canvas_pos = new Vector2();
    RectTransformUtility.ScreenPointToLocalPointInRectangle(Util.GetGUICanvas().GetComponent<RectTransform>(), loop_screen_pos, Util.GetGUICamera(), out loop_canvas_pos);
    GetComponent<RectTransform>().localPosition = loop_canvas_pos + new Vector2(0, 40);

    // The rating id's integer value indexes catch_rating_fabs. An id with no matching prefab
    // spawns nothing, but this spawner is still destroyed.
    if (catch_rating_fabs.Count > (int)catch_rating_id) { 
      GameObject rating_go = LeanPool.Spawn(catch_rating_fabs[(int)catch_rating_id]);
      // Parenting without keeping world position, then copying this object's world position, puts
      // the popup exactly where the spawner was placed.
      rating_go.transform.SetParent(transform.parent, false);
      rating_go.transform.position = transform.position;

      if (rating_go.GetComponent<AwesomeCatchText>() != null) {
        rating_go.GetComponent<AwesomeCatchText>().Init();
      } else if (rating_go.GetComponent<CoolCatchText>() != null) { 
        rating_go.GetComponent<CoolCatchText>().Init();
      }
    }
    Destroy(gameObject);
  }
  /// <summary>
  /// Convenience overload that unpacks the rating id from a CatchRating.
  /// </summary>
  public void Init(Vector2 loop_screen_pos, CatchRating catch_rating, int points) { 
    Init(loop_screen_pos, catch_rating.rating_id, points);
  }
}
