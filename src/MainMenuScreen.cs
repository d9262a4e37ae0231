using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets up the main menu: menu music, menu camera state, the title art, the sign-in button and
/// the way to the yoyo depot.
/// </summary>
public class MainMenuScreen : MonoBehaviour {

	public MenuArt menu_art;
	public GameObject loader_go;
	public GoogleLoginButton google_login_button;
	public Button depot_button;

	void Start () {
		GameObject root_go = Util.GetRoot();
		AudioPlayer audio_player = root_go.GetComponent<AudioPlayer>();
		AudioProvider audio_provider = root_go.GetComponent<AudioProvider>();
		PPSocial pp_social = root_go.GetComponent<PPSocial>();

		root_go.GetComponent<BGMusic>().FadeIn(audio_provider.Get("menu_loop"), 3f, "bgm", 1f);
		Camera.main.GetComponentInParent<StateMachine>().SetState<CameraStates.Menu>();
		// The loader shows only while leaving for the play scene (SignupForm).
		loader_go.SetActive(false);
		menu_art.Init(audio_provider);

		// Signs in or out. The profile's social flag follows, so the next start does the same.
		google_login_button.SetStatus(pp_social.IsAuthenticated());
		google_login_button.GetComponent<Button>().onClick.AddListener(delegate {
			audio_player.Play(audio_provider.Get("gui_click_0"), 1f, ChannelNames.gui, false, false);
			if (pp_social.IsAuthenticated()) {
				pp_social.LogOut();
				Util.GetProfile().EnableSocial(false);
				google_login_button.SetStatus(false);
				return;
			}
			pp_social.LogIn((bool success) => {
				if (success) {
					Util.GetProfile().EnableSocial(true);
				}
				// The menu may be gone by the time the sign-in answers.
				if (google_login_button != null) {
					google_login_button.SetStatus(pp_social.IsAuthenticated());
				}
			});
		});

		depot_button.onClick.AddListener(delegate {
			// Not while leaving for the play scene.
			if (loader_go.activeSelf) return;
			audio_player.Play(audio_provider.Get("gui_click_0"), 1f, ChannelNames.gui, false, false);
			root_go.GetComponent<SceneManager>().ChangeScene("yoyo_depot", SceneTransition.COVER_SLIDE_UP);
		});
	}
}
