/*
 * Shows a countdown as minutes and seconds. From five seconds down, each tick plays a warning clip
 * and flashes the parent red with a scale punch, then restores its colour.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class TimeRemaining : MonoBehaviour {

	public AudioClip running_low_clip;

	void Start () {
		var countdown = GetComponent<Countdown>();
		countdown.OnTick += delegate(float current, float old) {
			SetTime(current);

			if (current <= 5) {
				FindObjectOfType<AudioPlayer>().Play(running_low_clip, 1, ChannelNames.unaffected);
				var og_color = transform.parent.GetComponent<Image>().color;
				transform.parent.GetComponent<Image>().color = Color.red;

				transform.parent.GetComponent<RectTransform>().DOPunchScale(new Vector3(0.5f, 0.5f, 1), 0.125f, 10, 1).OnComplete( () => {
					transform.parent.GetComponent<Image>().color = og_color;
				});
			}

		};

		SetTime(countdown.GetTime());
	}

	void SetTime (float seconds) {
		// Adding the seconds to the zero DateTime turns 75.9 into 1:15, because the format drops
		// the fraction instead of rounding it.
		var time = new System.DateTime();
		time = time.AddSeconds(seconds);
		GetComponent<Text>().text = time.ToString("m:ss");
	}
}
