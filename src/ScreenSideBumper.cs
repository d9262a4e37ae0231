using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A flash on the GUI canvas at the screen edge the yoyo bumped into; it fades out and removes
/// itself. Laid out for the left edge, SetIsLeft(false) mirrors it to the right.
/// </summary>
public class ScreenSideBumper : MonoBehaviour {

	public float fade_time = 0.3f;

	bool is_left = true;

	void Start () {
		GetComponent<Image>().DOFade(0, fade_time).OnComplete(() => Destroy(gameObject));
	}

	public void SetIsLeft (bool is_left) {
		if (is_left == this.is_left) return;
		this.is_left = is_left;
		RectTransform rt = GetComponent<RectTransform>();
		Vector2 min = rt.anchorMin;
		Vector2 max = rt.anchorMax;
		rt.anchorMin = new Vector2(1 - max.x, min.y);
		rt.anchorMax = new Vector2(1 - min.x, max.y);
		rt.anchoredPosition = new Vector2(-rt.anchoredPosition.x, rt.anchoredPosition.y);
		rt.localScale = new Vector3(-rt.localScale.x, rt.localScale.y, rt.localScale.z);
	}
}
