/*
 * Drives a pooled launch gauge shown beside the yoyo while it is launched. Init takes a direction
 * whose sign picks the side. It finds the child pieces by name, places the gauge at the height of
 * the yoyo loop on that side, mirrors it and slides it in. Update then swings the pointer every
 * frame from the angle between straight up and the yoyo's offset from the loop's height.
 * PrettyDespawn freezes the pointer, chooses a green, yellow or red light from the launch quality,
 * plays a shake or a punch, and slides the gauge off before returning it to LeanPool.
 */
using DG.Tweening;
using Lean;
using UnityEngine;
using UnityEngine.UI;

public class RelaunchIndicator : MonoBehaviour {

    public AudioClip beep_clip;
    public Sprite green_light;
    public Sprite yellow_light;
    public Sprite red_light;
    public GameObject best_burst_fab;

    private RectTransform pointer_trans;
    private RectTransform gauge_trans;
    private RectTransform window_trans;
    private RectTransform highlight_trans;
    private RectTransform light_trans;
    private GameObject burst_go;
    private int direction;
    private bool has_played_clip;

    private void Update() {
        YoyoBody yoyo_body = Util.GetYoyoBody();
        // The pointer only moves while the yoyo body reports it is launching; otherwise it keeps
        // its last pose.
        if (yoyo_body.is_launching == false) {
            return;
        }

        // The vector runs from the point (0, loop height) to the yoyo, so the angle is 0 when the
        // yoyo is straight above that point and grows as it swings down either side.
        Vector3 pointer_dir = Util.GetYoyoBody().transform.position - new Vector3(0, Util.GetYoyoBody().yoyo_loop.transform.position.y);
        float pointer_angle = Vector3.Angle(Vector3.up, pointer_dir);
        bool is_left = pointer_dir.x <= 0;
        if ((direction == 1 && is_left == false) || (direction == -1 && is_left == true)) {
            if (pointer_angle < 90 && has_played_clip == false) {
                has_played_clip = true;
            }
        }
        if (pointer_angle > 90 && has_played_clip == true) {
            has_played_clip = false;
        }

        float quality = yoyo_body.GetProjectedLaunchQuality();
        ConfigurePointer(quality);
    }

    private void ConfigurePointer(float quality) {
        YoyoBody yoyo_body = Util.GetYoyoBody();
        Vector3 pointer_dir = Util.GetYoyoBody().transform.position - new Vector3(0, Util.GetYoyoBody().yoyo_loop.transform.position.y);
        float pointer_angle = Vector3.Angle(Vector3.up, pointer_dir);
        bool is_left = pointer_dir.x <= 0;

        Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, new Vector3(0, yoyo_body.yoyo_loop.transform.position.y));
        Vector2 local;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), screenPoint, Util.GetGUICamera(), out local);

        pointer_trans.GetComponent<Image>().color = Color.white;
        // Vector3.Angle is never above 180, so the right side is folded to 360 minus the angle:
        // 30° on the right becomes 330°, mirroring the left.
        float angle_offset = pointer_angle;
        if (is_left == false) {
            angle_offset = -pointer_angle + 360;
        }
        pointer_trans.rotation = Quaternion.Euler(0, 0, angle_offset);

        // The pointer orbits a circle of radius 71 around (79, 0), rotated by the angle with its
        // sign flipped by direction. At an offset of 0 it sits at (79, 71).
        pointer_trans.anchoredPosition = new Vector2(79, 0) + (Vector2)(Quaternion.AngleAxis(-direction * angle_offset, Vector3.forward) * new Vector3(0, 71));
    }

    public void Init(int direction) {
        this.direction = direction;
        pointer_trans = transform.FindChild("gauge_mask").FindChild("pointer").GetComponent<RectTransform>();
        gauge_trans = transform.FindChild("gauge").GetComponent<RectTransform>();
        light_trans = gauge_trans.FindChild("light").GetComponent<RectTransform>();
        window_trans = transform.FindChild("window").GetComponent<RectTransform>();
        highlight_trans = transform.FindChild("highlight").GetComponent<RectTransform>();
        // Pooled instances are reused, so a burst left over from an earlier PrettyDespawn is
        // destroyed here.
        if (burst_go != null) {
            Destroy(burst_go);
        }

        Vector2 yoyo_screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, Util.GetYoyoBody().yoyo_loop.transform.position);
        Vector2 yoyo_local;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(Util.GetGUICanvas().GetComponent<RectTransform>(), yoyo_screenPoint, Util.GetGUICamera(), out yoyo_local);
        
        float scale = Util.GetRootScale();
        RectTransform relauncher_trans = GetComponent<RectTransform>();
        // Half the screen width in canvas units. The side offset is capped at 67.5, so half-widths
        // of 200 give 67.5 and 60 give 37.5.
        float right_side = Util.GetGUICamera().ViewportToScreenPoint(new Vector3(1, 0, 0)).x / 2 / scale;
        float offset = Mathf.Min(67.5f, Mathf.Abs(right_side - 22.5f));
        relauncher_trans.localPosition = new Vector3(0, yoyo_local.y, 0) + direction * new Vector3(offset, 0, 0);
        // A negative x scale of -direction mirrors the gauge, its mask, window and highlight so
        // the two sides face each other.
        gauge_trans.localScale = new Vector3(-direction, 1, 1);
        transform.FindChild("gauge_mask").localScale = gauge_trans.localScale;
        window_trans.localScale = gauge_trans.localScale;
        highlight_trans.localScale = gauge_trans.localScale;

        light_trans.GetComponent<Image>().enabled = false;

        // From() makes the tween start off screen (50 units past the left or right edge) and end
        // at the position just set.
        relauncher_trans.DOAnchorPosX(direction == -1 ? -50 : Screen.width / scale + 50, 0.25f).From();
    }

    public int GetDirection() {
        return direction;
    }

    public void PrettyDespawn(float quality) {
        light_trans.GetComponent<Image>().enabled = true;
        ConfigurePointer(quality);
        // A quality below 0.79 shakes the gauge; anything higher gets an upward punch.
        if (quality < 0.79f) {
            GetComponent<RectTransform>().DOShakeAnchorPos(0.25f, 15, 100, 90);
        } else {
            GetComponent<RectTransform>().DOPunchAnchorPos(Vector2.up * 12f, 0.5f, 7, 1f);
        }

        // A quality of 0.9 or more gets the green light and a burst parented under it. Above 0.79
        // it is yellow, and otherwise red.
        if (quality >= 0.9f) {
            light_trans.GetComponent<Image>().sprite = green_light;
            burst_go = Instantiate<GameObject>(best_burst_fab);
            burst_go.GetComponent<RectTransform>().SetParent(light_trans, false);
        } else if (quality > 0.79f) {
            light_trans.GetComponent<Image>().sprite = yellow_light;
            // No particles triangle F A C E
        } else {
            light_trans.GetComponent<Image>().sprite = red_light;
        }

        // After a 0.5 delay the gauge slides back off screen, and then returns to LeanPool instead
        // of being destroyed.
        GetComponent<RectTransform>().DOAnchorPosX(direction == -1 ? -50 : Screen.width / Util.GetRootScale() + 50, 0.25f).SetDelay(0.5f).OnComplete(() => {
            LeanPool.Despawn(gameObject, 0f);
        });
    }
}
