/*
 * Yes/no prompt for watching a rewarded ad for a gold buff. Both buttons click, log the choice to
 * analytics and close the dialog. Yes requests the ad, whose later result calls the callbacks
 * given to Init, while no calls the skip callback at once.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using UnityEngine.Analytics;

public class AdGoldBuffDialog : MonoBehaviour 
{
	public PPButton yes_button;
	public PPButton no_button;
	public Dialog dialog;

	private Action on_show_ad;
	private Action on_skip_ad;

	void Start ()
	{
		var root_go = Util.GetRoot();
		var ad_handler = root_go.GetComponent<AdHandler>();
		var audio_provider = root_go.GetComponent<AudioProvider>();
		var audio_player = root_go.GetComponent<AudioPlayer>();

		yes_button.onClick.AddListener(() => {
			audio_player.Play(audio_provider.Get("gui_click_0"), 1, ChannelNames.gui, false, true);
			ad_handler.ShowRewardedAd((did_finish) =>
			{
				if (!did_finish) { on_skip_ad(); }
			}, (reward_amount) =>
			{
				on_show_ad();
			});
			BRARELORAnalytics.GoldBuffResponse(true); 
			dialog.Close();
		});

		no_button.onClick.AddListener(() => {
			audio_player.Play(audio_provider.Get("gui_click_0"), 1, ChannelNames.gui, false, true);
			BRARELORAnalytics.GoldBuffResponse(false); 
			on_skip_ad.Invoke();
			dialog.Close();
		});
	}

	/// <summary>
	/// Must be called before either button is pressed, because both callbacks are invoked without
	/// null checks.
	/// </summary>
	public void Init(Action on_show_ad, Action on_skip_ad)
	{
		this.on_show_ad = on_show_ad;
		this.on_skip_ad = on_skip_ad;
	}
}
