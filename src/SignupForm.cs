/*
 * Handles a signup screen shown over the main menu. Submitting appends the typed email as one line
 * to a text file, stores it on the profile, and unlocks and equips a reward yoyo. The other button
 * skips straight on. Both paths end in GoToGame, which fades the menu content, shows the loader,
 * schedules the scene change to play after one second and destroys this form.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;

public class SignupForm : MonoBehaviour {

	public InputField email_field;
	public Button hater_button;
	public Button submit_button;
	public MainMenuScreen main_menu_screen;

	bool is_transitioning;

	void Start () {
		submit_button.onClick.AddListener(SubmitButtonCallback);
		hater_button.onClick.AddListener(HaterButtonCallback);
	}

	void Update () {

	}

	void SubmitButtonCallback () {
		// This guard stops a second submit during the transition, which would append the email
		// again.
		if (is_transitioning) return;
		string path = "/sdcard/signups.txt";
		StreamWriter writer;
		if (!File.Exists(path)) {
			writer = File.CreateText(path);
		} else {
			writer = new StreamWriter(File.Open(path, FileMode.Append, FileAccess.Write));
		}
		writer.WriteLine(email_field.text);
		writer.Close();

		Util.GetProfile().email = email_field.text;
		Util.GetProfile().UnlockYoyo(YoyoID.PIZZA, true);
		Util.GetProfile().EquipYoyo(YoyoID.PIZZA, true);

		GoToGame();
	}

	void HaterButtonCallback () {
		GoToGame();
	}

	void GoToGame () {
		if (is_transitioning) return;
		is_transitioning = true;
		GameObject root_go = Util.GetRoot();
		root_go.GetComponent<AudioPlayer>().Play(root_go.GetComponent<AudioProvider>().Get("gui_click_0"), 1, ChannelNames.affected, false, false);

		main_menu_screen.GetComponentInChildren<Canvas>().transform.FindChild("content").GetComponent<CanvasGroup>().DOFade(0, 0.25f);
		main_menu_screen.loader_go.SetActive(true);

		root_go.GetComponent<FunctionScheduler>().CallDelayed( () => {
			is_transitioning = true;
			root_go.GetComponent<SceneManager>().ChangeScene("play", SceneTransition.COVER_SLIDE_UP);
		}, 1);
		Destroy(this.gameObject);
	}
}
