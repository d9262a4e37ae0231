/*
 * Wires the settings dialog's controls to the player profile and the audio players. On Start it
 * takes the audio components from the shared root object and sets the two sliders from the saved
 * music and sound-effect flags. It then adds listeners that flip those flags and mute or unmute
 * the matching player. The link buttons open external addresses, and the dialog's close event
 * saves the profile, so slider changes reach storage only when the dialog closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour {

	public Slider sfx_toggle;
	public Slider music_toggle;
	public Button support_button;
	public Button homepage_button;
	public Button twitter_button;
	public Button obvalor_icon_button;
	public Toggle debug_toggle;
	public Button clear_achievements_button;


	AudioProvider audio_provider;
	AudioPlayer audio_player;
	BGMusic bg_music;
	SFX sfx;
	Dialog dialog;

	void Start() {

		GameObject root_go = Util.GetRoot();

		audio_provider = root_go.GetComponent<AudioProvider>();
		audio_player = root_go.GetComponent<AudioPlayer>();
		bg_music = root_go.GetComponent<BGMusic>();
		sfx = root_go.GetComponent<SFX>();
		dialog = GetComponent<Dialog>();

		// Each slider acts as an on/off switch, with 1 for enabled and 0 for disabled. The value
		// is set before the listener is added, so this initial sync does not trigger a toggle.
		music_toggle.value = Util.GetProfile().IsBGMusicEnabled() ? 1 : 0;
		music_toggle.onValueChanged.AddListener(
			delegate(float slider_val) {
				audio_player.Play(audio_provider.Get("gui_click_1"), 1, ChannelNames.gui, false, false);
				bool was_enabled = Util.GetProfile().IsBGMusicEnabled();
				// The handler ignores slider_val and inverts the stored flag. It stays in step
				// with the slider only because every change is a flip between 0 and 1.
				Util.GetProfile().SetBGMusicEnabled(!was_enabled, false);
				// Muting takes the old value: if music was on (was_enabled true), it is now off and
				// gets muted.
				bg_music.Mute(was_enabled);
			});

		sfx_toggle.value = Util.GetProfile().IsSFXEnabled() ? 1 : 0;
		sfx_toggle.onValueChanged.AddListener(
			delegate(float slider_val) {
				audio_player.Play(audio_provider.Get("gui_click_1"), 1, ChannelNames.gui, false, false);
				bool was_enabled = Util.GetProfile().IsSFXEnabled();
				Util.GetProfile().SetSFXEnabled(!was_enabled, false);
				// While sound effects are soft-muted, the mute state is left alone, although the
				// profile flag still flips.
				if (!sfx.IsSoftMuted()) sfx.Mute(was_enabled);
			});

		support_button.onClick.AddListener(() => Application.OpenURL("mailto:hello@studio.example?subject=Yo%20to%20the%20Yo!&body=Device%20details%3A%0A%0AWhat's%20up%3A"));
		homepage_button.onClick.AddListener(() => Application.OpenURL("http://studio.example/?utm_source=brarelor_app&utm_medium=settings"));
		obvalor_icon_button.onClick.AddListener(() => Application.OpenURL("http://studio.example/?utm_source=brarelor_app&utm_medium=settings"));
		twitter_button.onClick.AddListener(() => Application.OpenURL("http://twitter.com/studio_example"));

		// The profile is saved once here rather than in each slider handler.
		dialog.OnClose += OnCloseListener;

	}

	void OnCloseListener () {
		Util.GetProfile().Save();
	}

}
