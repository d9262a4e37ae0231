/*
 * Asks the player whether to turn on the platform's social features. On Awake it fills the
 * heading, the intro and the yes-button text using the platform name. Each button records the
 * answer, plays a click and closes the dialog. Closing passes the answer to on_complete, if one is
 * set, and then destroys the dialog.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class SocialDialog : MonoBehaviour {

	public delegate void OnCompleteFun(bool do_enable);

	public OnCompleteFun on_complete;

	public OutlinedText heading_text;
	public Text intro_text;
	public PPButton yes_button;
	public PPButton later_button;

	bool do_enable;
	void Awake () {

		var icon_platform = yes_button.transform.Find("container").Find("platform_icon");
		var button_text = yes_button.transform.Find("container").Find("button_text").GetComponent<TextMeshProUGUI>();
		string button_text_string = "YES PLEASE";

		icon_platform.gameObject.SetActive(true);
		heading_text.text = PPSocial.GetPlatformName().ToUpper();
		// The intro text is authored with a %SOCIAL_PLATFORM% marker, which is replaced here by
		// the platform name.
		intro_text.text = intro_text.text.Replace("%SOCIAL_PLATFORM%", PPSocial.GetPlatformName());
		button_text.text = button_text_string;

		var audio_player = Util.GetRoot().GetComponent<AudioPlayer>();
		var audio_provider = Util.GetRoot().GetComponent<AudioProvider>();

		yes_button.onClick.AddListener(delegate() {
			do_enable = true;
			audio_player.Play(audio_provider.Get("gui_click_0"), 1, ChannelNames.gui, false, true);
			PrettyDestroy();
		});
		later_button.onClick.AddListener(delegate() {
			do_enable = false;
			audio_player.Play(audio_provider.Get("gui_click_0"), 1, ChannelNames.gui, false, true);
			PrettyDestroy();
		});
	}

	void PrettyDestroy () {
		Util.CallIfNotNull(on_complete, do_enable);
		Destroy(this.gameObject);
	}

}
