using UnityEngine;
using Lean;
using System.Collections.Generic;

public class CatchRatingSpawner : MonoBehaviour {
  public List<GameObject> catch_rating_fabs;
  
  public void Init(Vector2 loop_screen_pos, CatchRatingID catch_rating_id, int points) {
    Vector2 loop_world_pos = new Vector2();
    RectTransformUtility.ScreenPointToLocalPointInRectangle(Util.GetGUICanvas().GetComponent<RectTransform>(), loop_screen_pos, Util.GetGUICamera(), out loop_world_pos);
    // Places the rating 40 canvas units above the loop.
    GetComponent<RectTransform>().localPosition = loop_world_pos + new Vector2(0, 40);

    // A rating id without a matching prefab spawns nothing, but this spawner is still destroyed.
    if (catch_rating_fabs.Count > (int)catch_rating_id) { 
      GameObject t = LeanPool.Spawn(catch_rating_fabs[(int)catch_rating_id]);
      t.transform.SetParent(transform.parent, false);
      t.transform.position = transform.position;

      if (t.GetComponent<AwesomeCatchText>() != null) {
        t.GetComponent<AwesomeCatchText>().Init();
      } else if (t.GetComponent<CoolCatchText>() != null) { 
        t.GetComponent<CoolCatchText>().Init();
      }
    }
    // The spawner is single-use; only the pooled rating text remains.
    Destroy(gameObject);
  }
  public void Init(Vector2 loop_screen_pos, CatchRating catch_rating, int points) { 
    Init(loop_screen_pos, catch_rating.rating_id, points);
  }
}
