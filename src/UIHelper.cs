using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Small UI behaviours shared by screens and buttons.
/// </summary>
public static class UIHelper {

	/// <summary>
	/// Bobs target up by distance and back, one round every period seconds, for ever.
	/// </summary>
	public static Sequence MakeBounceSequence (Transform target, float distance, float period) {
		float y = target.localPosition.y;
		Sequence seq = DOTween.Sequence();
		seq.Append(target.DOLocalMoveY(y + distance, period / 2));
		seq.Append(target.DOLocalMoveY(y, period / 2));
		seq.SetLoops(-1);
		return seq;
	}

	/// <summary>
	/// Moves every direct child by offset, for the pressed look of a button.
	/// </summary>
	public static void OffsetChildren (GameObject parent, Vector2 offset) {
		foreach (Transform child in parent.transform) {
			child.localPosition += (Vector3)offset;
		}
	}

	/// <summary>
	/// On click, signs the player in first if needed, then calls on_open. A failed sign-in shows
	/// the social login error.
	/// </summary>
	public static void RegisterSocialEntrypointButtonClick (PPButton button, Blocker blocker, AudioProvider audio_provider, Action on_open) {
		button.onClick.AddListener(() => {
			GameObject root_go = Util.GetRoot();
			root_go.GetComponent<AudioPlayer>().Play(audio_provider.Get("gui_click_0"), 1, ChannelNames.gui);
			PPSocial pp_social = root_go.GetComponent<PPSocial>();
			if (pp_social.IsAuthenticated()) {
				on_open();
				return;
			}
			blocker.SetBlocking(true);
			pp_social.LogIn((bool success) => {
				// The menu may be gone by the time the sign-in answers.
				if (blocker == null) return;
				blocker.SetBlocking(false);
				if (success) {
					on_open();
				} else {
					ErrorDialog.Create(ErrorID.SOCIAL_LOGIN);
				}
			});
		});
	}

	/// <summary>
	/// A button with nowhere to go yet clicks and shakes its head.
	/// </summary>
	public static void RegisterUnimplementedButtonDestClick (Button button, AudioProvider audio_provider) {
		button.onClick.AddListener(() => {
			Util.GetRoot().GetComponent<AudioPlayer>().Play(audio_provider.Get("gui_click_0"), 1, ChannelNames.gui);
			RectTransform rt = button.GetComponent<RectTransform>();
			rt.DOComplete();
			rt.DOPunchAnchorPos(Vector2.right * 4f, 0.3f, 8, 1f).SetUpdate(true);
		});
	}
}
