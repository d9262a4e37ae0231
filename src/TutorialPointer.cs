/*
 * Shows a tutorial text with an arrow child that points off one of its four edges. Init sets the
 * text and hides the arrow, then waits until the end of the frame before placing and showing it,
 * and optionally animating it. SetDirection can be called again later to move the arrow.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialPointer : MonoBehaviour
{
    private Direction dir_to_point;
    private RectTransform arrow_trans;
    private float margin = 6;

    public void Init(string text, Direction dir_to_point, bool do_animate = true)
    {
        arrow_trans = transform.FindChild("arrow").GetComponent<RectTransform>();
        GetComponent<Text>().text = text;
        arrow_trans.gameObject.SetActive(false);
        StartCoroutine(PostSetTextInit(dir_to_point, do_animate));
    }

    IEnumerator PostSetTextInit(Direction dir_to_point, bool do_animate)
    {
        // Waiting here means the rect sizes that SetDirection reads are taken after the new text
        // has been applied.
        yield return new WaitForEndOfFrame();

        SetDirection(dir_to_point);

        arrow_trans.GetComponent<AnimatedImage>().enabled = do_animate;
    }

    public void SetDirection(Direction dir_to_point)
    {
        arrow_trans.gameObject.SetActive(true);
        this.dir_to_point = dir_to_point;

        // Each branch pushes the arrow just outside the matching edge, by half the pointer's size
        // plus half the arrow's size plus the 6 unit margin; with a width of 100 and an arrow
        // width of 20, RIGHT gives x = 66.
        if (dir_to_point == Direction.DOWN)
        {
            arrow_trans.anchoredPosition = new Vector2(0, -(GetComponent<RectTransform>().rect.height) * 0.5f - (arrow_trans.rect.height) * 0.5f - margin);
            arrow_trans.rotation = Quaternion.Euler(0, 0, 0);
        }
        else if (dir_to_point == Direction.UP)
        {
            // Unlike the other branches, this one ignores the pointer's own height and scales the
            // arrow's half height by its x scale.
            arrow_trans.anchoredPosition = new Vector2(0, arrow_trans.rect.height * 0.5f * arrow_trans.localScale.x + margin);
            arrow_trans.rotation = Quaternion.Euler(0, 0, 180);
        }
        else if (dir_to_point == Direction.LEFT)
        {
            arrow_trans.anchoredPosition = new Vector2(-(GetComponent<RectTransform>().rect.width) * 0.5f - (arrow_trans.rect.width) * 0.5f - margin, 0);
            arrow_trans.rotation = Quaternion.Euler(0, 0, -90);
        }
        else if (dir_to_point == Direction.RIGHT)
        {
            arrow_trans.anchoredPosition = new Vector2(GetComponent<RectTransform>().rect.width * 0.5f + (arrow_trans.rect.width) * 0.5f + margin, 0);
            arrow_trans.rotation = Quaternion.Euler(0, 0, 90);
        }
        // A direction matching none of the branches still shows the arrow but leaves its position
        // and rotation unchanged.
        return;
    }

    public Direction GetDirection()
    {
        return dir_to_point;
    }
}
