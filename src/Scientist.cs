using System.Collections;
using UnityEngine;
using TMPro;
using Lean;

/// <summary>
/// Professor Yo: speaks through a pooled speech bubble and shows emotions through his Animator.
/// </summary>
public class Scientist : MonoBehaviour {

	public GameObject speech_bubble_fab;
	public Transform speech_bubble_anchor;

	SpeechBubble speech_bubble;
	int num_says;

	/// <summary>
	/// Replaces what he is saying. A duration of float.MaxValue lasts until Shutup.
	/// </summary>
	public void Say (string text, float duration) {
		Shutup();
		speech_bubble = LeanPool.Spawn(speech_bubble_fab).GetComponent<SpeechBubble>();
		speech_bubble.transform.SetParent(speech_bubble_anchor, false);
		speech_bubble.GetComponentInChildren<TextMeshProUGUI>().text = text;
		num_says++;
		if (duration != float.MaxValue) {
			StartCoroutine(ShutupLater(num_says, duration));
		}
	}

	public void Shutup () {
		if (speech_bubble != null) {
			speech_bubble.PrettyDespawn();
		}
		speech_bubble = null;
	}

	public void TriggerEmotion (string emotion) {
		GetComponent<Animator>().SetTrigger(emotion);
	}

	/// <summary>
	/// Real time, so lines also run out while the game is paused. A later Say keeps its own bubble.
	/// </summary>
	IEnumerator ShutupLater (int say_idx, float duration) {
		yield return Util.WaitForUnscaledSeconds(duration);
		if (say_idx == num_says) {
			Shutup();
		}
	}
}
