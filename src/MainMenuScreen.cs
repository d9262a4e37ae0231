using UnityEngine;

/// <summary>
/// Sets up the main menu: menu music, menu camera state and the title art.
/// </summary>
public class MainMenuScreen : MonoBehaviour {

	public MenuArt menu_art;
	public GameObject loader_go;

	void Start () {
		GameObject root_go = Util.GetRoot();
		AudioProvider audio_provider = root_go.GetComponent<AudioProvider>();

		root_go.GetComponent<BGMusic>().FadeIn(audio_provider.Get("menu_loop"), 3f, "bgm", 1f);
		Camera.main.GetComponentInParent<StateMachine>().SetState<CameraStates.Menu>();
		// The loader shows only while leaving for the play scene (SignupForm).
		loader_go.SetActive(false);
		menu_art.Init(audio_provider);
	}
}
