using System.Collections;
using UnityEngine;

/// <summary>
/// Two halves, top and bottom, that meet to cover the screen and slide apart to reveal it. Closed,
/// both sit at anchored position zero; open, each has moved out by its own height.
/// </summary>
public class VerticalShutterTransition : MonoBehaviour {

	public RectTransform top;
	public RectTransform bottom;

	public void CloseInstant () {
		SetOpenness(0);
	}

	public IEnumerator Close (float duration) {
		yield return Slide(1, 0, duration);
	}

	public IEnumerator Open (System.Action on_complete, float duration) {
		yield return Slide(0, 1, duration);
		Util.CallIfNotNull(on_complete);
	}

	/// <summary>
	/// Runs on unscaled time, so it also plays while the game is paused.
	/// </summary>
	IEnumerator Slide (float from, float to, float duration) {
		for (float t = 0; t < duration; t += Time.unscaledDeltaTime) {
			SetOpenness(Mathf.Lerp(from, to, Mathf.SmoothStep(0, 1, t / duration)));
			yield return null;
		}
		SetOpenness(to);
	}

	void SetOpenness (float openness) {
		top.anchoredPosition = new Vector2(0, openness * top.rect.height);
		bottom.anchoredPosition = new Vector2(0, -openness * bottom.rect.height);
	}
}
