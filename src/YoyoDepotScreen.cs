/*
 * Sets up the yoyo depot screen on Start: it fades in the menu music over three seconds, puts the
 * camera into its menu state and initialises the gold gauge from the profile.
 */
using UnityEngine;
using UnityEngine.UI;

public class YoyoDepotScreen : MonoBehaviour {

    public Button back_button;
    public Button gold_button;

    void Start() {
        GameObject root_go = Util.GetRoot();
        AudioPlayer audio_player = root_go.GetComponent<AudioPlayer>();
        AudioProvider audio_provider = root_go.GetComponent<AudioProvider>();

        root_go.GetComponent<BGMusic>().FadeIn(audio_provider.Get("menu_loop"), 3f, "bgm", 1f);
        Camera.main.GetComponentInParent<StateMachine>().SetState<CameraStates.Menu>();

        UIHelper.RegisterUnimplementedButtonDestClick(gold_button, audio_provider);
        gold_button.transform.parent.GetComponent<GoldGauge>().Init(Util.GetProfile());

        // The back button plays a click and slides back to the main menu.
        back_button.onClick.AddListener(delegate {
            audio_player.Play(audio_provider.Get("gui_click_0"), 1f, ChannelNames.gui, false, false);
            root_go.GetComponent<SceneManager>().ChangeScene("main_menu", SceneTransition.COVER_SLIDE_UP);
        });
    }

}
