/*
 * Runs the startup sequence as a coroutine. It sets the mixer snapshot, fades in the menu music
 * and covers the screen with a shutter. On first launch, when there is no local save, it shows the
 * social dialog, opens the shutter and waits for an answer. It then loads and initialises the
 * profile, applies any answer to social sign-in, and finally switches to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Audio;
using System.Collections;

public class StartupController : MonoBehaviour {

	public AudioMixer mixer;
	public GameObject social_dialog_fab;
	public TextMeshProUGUI logging_in_text;
	public VerticalShutterTransition vertical_shutter_fab;

	void Start () {
		StartCoroutine("Init");
	}

	IEnumerator Init () {
		Util.TransitionToNamedSnapshot(mixer, "pause", 0);
		Util.GetRoot().GetComponent<BGMusic>().FadeIn(Util.GetRoot().GetComponent<AudioProvider>().Get("menu_loop_minus_5db"), 3, "bgm", 0.5f);
		VerticalShutterTransition vertical_shutter = Instantiate(vertical_shutter_fab).GetComponent<VerticalShutterTransition>();
		vertical_shutter.transform.SetParent(Util.GetRootCanvas().transform, false);
		vertical_shutter.CloseInstant();

		// A value of -1 means the dialog was not shown, 0 means the player declined and 1 means
		// the player accepted.
		int do_enable_social = -1;
		if (!Profile.LocalSaveExists()) {
			bool dialog_closed = false;
			GameObject social_dialog_go = Instantiate(social_dialog_fab);
			social_dialog_go.transform.SetParent(Util.GetRootCanvas().transform, false);
			// Making the dialog the first sibling puts it behind the shutter, so it is revealed as
			// the shutter opens.
			social_dialog_go.transform.SetAsFirstSibling();
			social_dialog_go.GetComponent<SocialDialog>().on_complete += delegate(bool do_enable) {
				do_enable_social = do_enable ? 1 : 0;
				dialog_closed = true;
			};

			StartCoroutine(vertical_shutter.Open(() => Destroy(vertical_shutter.gameObject), 1));
			yield return Util.WaitForCond(() => dialog_closed);
		}

		GameObject profile_go = Instantiate(Resources.Load("prefabs/base/profile")) as GameObject;
		profile_go.name = "profile";
		profile_go.GetComponent<Profile>().Load();

		// The logging-in label appears whenever sign-in is about to happen: either a fresh yes, or
		// social features already enabled in the loaded profile.
		if (do_enable_social == 1 || profile_go.GetComponent<Profile>().IsSocialEnabled()) {
			logging_in_text.gameObject.SetActive(true);
		}

		// The shutter needs opening here only when the dialog path has not already opened it.
		if (do_enable_social == -1) {
			StartCoroutine(vertical_shutter.Open(() => Destroy(vertical_shutter.gameObject), 1));
		}

		profile_go.GetComponent<Profile>().Init( () => {});
		yield return Util.WaitForCond(() => profile_go.GetComponent<Profile>().HasInited());

		bool has_enabled_social_or_not = false;
		if (do_enable_social != -1) {
			profile_go.GetComponent<Profile>().EnableSocial(do_enable_social != 0, true, (bool success) => {
				// They could do enable it or not enable it; doesn't matter, --
				// the point is that now we have initted and are ready to move on in the flow
				has_enabled_social_or_not = true;
			});
			yield return Util.WaitForCond(() => has_enabled_social_or_not);
		}

		Util.GetRoot().GetComponent<SceneManager>().ChangeScene("main_menu", SceneTransition.NONE);
	}
}
