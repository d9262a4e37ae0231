/*
 * Builds the main_menu scene under the root object: an inactive top tagged scene_root, a
 * world-space canvas seen by the GUI camera, and under it a full-stretch "content" group that
 * holds the title art, the sign-up form and the buttons. Every component's fields are wired while
 * the top is still inactive, and the top is switched on last, so each component wakes with its
 * references already set. MenuArt lays out the title pieces, and each piece that follows something
 * gets its own zero-size target placed where the piece starts.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {

	// The main_menu scene: MainMenuScreen with its canvas ("content" fades out when leaving), the
	// title art, the e-mail sign-up form, the depot button and the sign-in button.
	public static void BuildMainMenu () {
		var top = Top("main_menu", "scene_root", Util.GetRoot().transform);
		var screen = top.AddComponent<MainMenuScreen>();
		var canvas = CanvasGo("canvas", top.transform, Util.GetGUICamera(), typeof(CanvasController));
		var content = Stretch(Go("content", canvas.transform, typeof(CanvasGroup)));
		screen.menu_art = MenuArt(content.transform);
		// The form stretches over the whole content area, and its buttons are placed from its
		// centre. It also gets a back-reference to the screen, so form and screen are linked both
		// ways before activation.
		var form = Stretch(Go("signup_form", content.transform)).AddComponent<SignupForm>();
		form.email_field = Button<InputField>("email_field", form.transform, "ENTER YOUR EMAIL", 140, 20, 0, -70);
		form.submit_button = Button<Button>("submit_button", form.transform, "SUBMIT", 64, 20, 38, -98);
		form.hater_button = Button<Button>("hater_button", form.transform, "NO THANKS", 64, 20, -38, -98);
		form.main_menu_screen = screen;
		screen.depot_button = Button<Button>("depot_button", content.transform, "YOYO DEPOT", 80, 14, 0, -122);
		// An empty label text still makes Button<T> add a "text" child, because only a null text
		// skips the label. The GoogleLoginButton component is then added to the button's own
		// object.
		screen.google_login_button = Button<Button>("google_login_button", content.transform, "", 120, 14, 0, -142).gameObject.AddComponent<GoogleLoginButton>();
		// The loader is a child of the canvas beside "content", not inside it, so the alpha on
		// content's CanvasGroup does not reach it.
		screen.loader_go = Ui<Image>("loader_go", canvas.transform, 32, 32).gameObject;
		top.SetActive(true);
	}

	static MenuArt MenuArt (Transform parent) {
		var art = Stretch(Go("menu_art", parent)).AddComponent<MenuArt>();
		art.logo_text = Ui<RawImage>("logo_text", art.transform, 140, 40, 0, 110);
		art.scientist = Ui<Image>("scientist", art.transform, 80, 100, 0, 20);
		// When follows is true, the piece gets a RealFollower. Its to_follow is a new 0 x 0
		// RectTransform at the same (x, y) on the art, so the piece starts on its target, and
		// max_vel is set to 1.
		Image Piece (string name, float x, float y, bool follows) {
			var image = Ui<Image>(name, art.transform, 24, 24, x, y);
			if (follows) {
				var follower = image.gameObject.AddComponent<RealFollower>();
				follower.to_follow = Ui<RectTransform>("to_follow", art.transform, 0, 0, x, y);
				follower.max_vel = 1;
			}
			return image;
		}
		art.asteroid_bottom_left = Piece("asteroid_bottom_left", -60, -120, true);
		art.asteroid_bottom_left_1 = Piece("asteroid_bottom_left_1", -75, -90, true);
		art.asteroid_bottom_right = Piece("asteroid_bottom_right", 60, -120, false);
		art.asteroid_top_right = Piece("asteroid_top_right", 60, 130, false);
		art.asteroid_top_right_1 = Piece("asteroid_top_right_1", 75, 95, true);
		art.gem_bottom_right = Piece("gem_bottom_right", 45, -140, true);
		art.gem_top_left = Piece("gem_top_left", -60, 130, false);
		art.gem_top_left_1 = Piece("gem_top_left_1", -75, 95, true);
		art.gem_top_right = Piece("gem_top_right", 45, 145, true);
		return art;
	}
}
