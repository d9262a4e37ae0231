/*
 * Shows the PointsStorage total in a Text and rewrites it on each OnPointsChanged event, punching
 * and shaking the parent transform each time; numbers too wide for the rect are shortened to K or
 * M.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PointsDisplay : MonoBehaviour {
  public PointsStorage points_storage;

  Tween scale_tween = null;
  Tween shake_tween = null;

  void Start() {
    Text text = GetComponent<Text>();
    text.text = points_storage.GetNumPoints().ToString();
    points_storage.OnPointsChanged += (int nv, int ov) => {
      text.text = FormatNumberText(nv);
      // Running tweens are completed and killed first, so rapid changes restart the punch from the
      // rest scale and rotation.
      if (scale_tween != null) {
        scale_tween.Kill(true);
      }
      if (shake_tween != null) {
        shake_tween.Kill(true);
      }
      float punch_strength = 0.2f;
      scale_tween = transform.parent.DOPunchScale(new Vector3(punch_strength, punch_strength, 0.0f), 0.4f, 10);
      shake_tween = transform.parent.DOShakeRotation(0.3f, new Vector3(45.0f, 45.0f, 45.0f), 10);
    };
  }

  string FormatNumberText(int num) {
    // Allows 6 units of width per digit. For example, a width of 30 allows 5 digits, so 123456 (6
    // digits) becomes "123K" through N0, and 12345 becomes "12.3K" through N1.
    int max_digits = (int)(GetComponent<RectTransform>().rect.width / 6.0f);

    float num_digits = Mathf.Floor(Mathf.Log10((float)num)+1);
    if (num_digits < max_digits) {
      return num.ToString();
    }else if (Mathf.Abs(num) > 9999999) {
      return (num/(float)1e6).ToString("N0")+"M";
    }else if (Mathf.Abs(num) > 999999) {
      return (num/(float)1e6).ToString("N1")+"M";
    }else if (Mathf.Abs(num) > 99999) {
      return (num/(float)1000).ToString("N0")+"K";
    }else if (Mathf.Abs(num) > 9999) {
      return (num/(float)1000).ToString("N1")+"K";
    }

    return num.ToString();
  }
}
