/*
 * Plays the main-menu intro with DOTween. The scientist scales and rotates in, the asteroids and
 * gems drop into place one after another, and the logo text fades in last. Each tween uses From(),
 * so the element animates from the given value back to the pose it already has in the scene. Init
 * starts every tween in a single call.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class MenuArt : MonoBehaviour {
	public RawImage logo_text;
	public Image scientist;
	public Image asteroid_bottom_left;
	public Image asteroid_bottom_left_1;
	public Image asteroid_bottom_right;
	public Image asteroid_top_right;
	public Image asteroid_top_right_1;
	public Image gem_bottom_right;
	public Image gem_top_left;
	public Image gem_top_left_1;
	public Image gem_top_right;
	
	public void Init( AudioProvider audio_provider ) {
		var root = Util.GetRoot();
		var audio_player = root.GetComponent<AudioPlayer>();
		// The OnUpdate closure captures this flag, so the swoosh and the delayed logo sound are
		// queued on one update only, not on every frame of the tween.
		bool has_played_swoosh = false;
		scientist.transform.DOScale(0f, 0.45f)
			.From()
			.SetEase(Ease.OutBack)
			.OnUpdate(delegate {
				// While time is slowed or paused (timeScale below 1), no sound plays and the flag
				// stays false, so the sounds wait for the first update at normal speed.
				if (Time.timeScale < 1f) return;
				if (has_played_swoosh) return;
				audio_player.Play(audio_provider.Get("panel_swoosh"), 1.0f, ChannelNames.gui, false, false);
				// The root's FunctionScheduler plays the logo sound 0.4 s after the swoosh.
				Util.GetRoot().GetComponent<FunctionScheduler>().CallDelayed( () => {
					audio_player.Play(audio_provider.Get("logo_miscellania_appearance"), 0.45f, ChannelNames.gui, false, false);
				}, 0.4f);
				has_played_swoosh = true;
			}).easeOvershootOrAmplitude = 5f;
		scientist.transform.DORotate(new Vector3(0f, 0f, -45f), 0.5f)
			.From()
			.SetEase(Ease.OutBack).easeOvershootOrAmplitude = 5f;
		
		// Moves an image from local Y 400 down to its scene Y over 0.55 s after the delay, then
		// runs on_complete, which either starts a bounce or sets y_follow on the image's
		// RealFollower.
		Action<Image, float, Action> drop_in = ( Image image, float delay, Action on_complete ) => {
			image.transform.DOLocalMoveY(400f, 0.55f)
				.SetDelay(delay)
				.From()
				.SetEase(Ease.OutBack)
				.OnComplete( () => {
					on_complete();
				});
		};
		// Delays rise from 0.34 s to 0.7 s, so the pieces land in turn, and the last one lands at
		// 0.7 + 0.55 = 1.25 s.
		drop_in(asteroid_bottom_right, 0.34f, () => {
			UIHelper.MakeBounceSequence(asteroid_bottom_right.transform, 2f, 3f);
		});
		drop_in(asteroid_bottom_left_1, 0.4f, () => {
			asteroid_bottom_left_1.GetComponent<RealFollower>().y_follow = true;
		});
		drop_in(asteroid_bottom_left, 0.45f, () => {
			asteroid_bottom_left.GetComponent<RealFollower>().y_follow = true;
		});
		drop_in(asteroid_top_right, 0.5f, () => {
			UIHelper.MakeBounceSequence(asteroid_top_right.transform, 3f, 2.8f);
		});
		drop_in(asteroid_top_right_1, 0.53f, () => {
			asteroid_top_right_1.GetComponent<RealFollower>().y_follow = true;
		});
		drop_in(gem_bottom_right, 0.56f, () => {
			gem_bottom_right.GetComponent<RealFollower>().y_follow = true;
		});
		drop_in(gem_top_left, 0.6f, () => {
			UIHelper.MakeBounceSequence(gem_top_left.transform, 2f, 1.9f);
		});
		drop_in(gem_top_left_1, 0.62f, () => {
			gem_top_left_1.GetComponent<RealFollower>().y_follow = true;
		});
		drop_in(gem_top_right, 0.7f, () => {
			gem_top_right.GetComponent<RealFollower>().y_follow = true;
		});
		// Starts after 1 s and ends at 1.45 s, just after the last piece lands.
		logo_text.DOFade(0f, 0.45f)
			.SetDelay(1f)
			.From();
	}
}
