/*
 * Builds the boot scene in code. It makes the mixer and the shutter prefab first, because Root,
 * SceneManager and the startup controller all take them. It then registers the scene builders by
 * name and makes the root services, the two cameras, the event system, the root canvas and the
 * startup controller. The six top objects are activated together at the end, once every reference
 * is set.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes {

	// The boot scene as the editor held it: root services, cameras, event system, root canvas and
	// the startup object, which stays (its coroutine opens the shutter after the menu has loaded).
	// Registers the prefabs and scenes the code loads by name.
	public static void BuildStartup () {
		GameObject social_dialog_fab;
		VerticalShutterTransition shutter_fab;
		// Shared by Root, which routes its emitters to the mixer's groups, and by the startup
		// controller, which keeps it.
		var mixer = Mixer();
		using (EngineHost.Assets()) {
			Resources.Register("prefabs/base/profile", new GameObject("profile", typeof(Profile)));
			social_dialog_fab = SocialDialogFab();
			shutter_fab = ShutterFab();
			RegisterPanels();
		}
		// These names must match the ones passed to ChangeScene, such as "yoyo_depot" from the
		// main menu's depot button.
		UnityEngine.SceneManagement.SceneManager.Register("main_menu", BuildMainMenu);
		UnityEngine.SceneManagement.SceneManager.Register("play", BuildPlay);
		UnityEngine.SceneManagement.SceneManager.Register("yoyo_depot", BuildDepot);

		var root = Root(mixer, shutter_fab);
		var boom = Top("camera_boom");
		boom.transform.position = new Vector3(0, 0, -10);
		foreach (var t in new[] { typeof(CameraController), typeof(StateMachine), typeof(Blackboard), typeof(Follower), typeof(InferredVelocity), typeof(TransformEvents) }) boom.AddComponent(t);
		// The MainCamera tag makes this Camera.main, and the main menu switches the StateMachine
		// it finds in this camera's parents to the menu state.
		Go("main_camera", boom.transform, typeof(Camera)).tag = "MainCamera";
		// GUICamera sets this camera's view size from the screen height; both canvases are given
		// this camera.
		var gui_camera = Top("gui_camera");
		gui_camera.transform.position = new Vector3(0, 0, -10);
		var cam = gui_camera.AddComponent<Camera>();
		gui_camera.AddComponent<GUICamera>();
		var events = Top("EventSystem");
		events.AddComponent<EventSystem>();
		events.AddComponent<StandaloneInputModule>();
		// Util.GetRootCanvas finds this canvas through RootCanvasController, and SceneManager
		// parents the shutter to it.
		var root_canvas = CanvasGo("root_canvas", null, cam, typeof(RootCanvasController));

		var startup = Top("startup", "Untagged", root.transform);
		var controller = startup.AddComponent<StartupController>();
		controller.mixer = mixer;
		controller.social_dialog_fab = social_dialog_fab;
		controller.vertical_shutter_fab = shutter_fab;
		var canvas = CanvasGo("canvas", startup.transform, cam, typeof(CanvasController));
		controller.logging_in_text = Tmp("logging_in_text", canvas.transform, "LOGGING IN...", 120, 20, 0, -120);
		controller.logging_in_text.gameObject.SetActive(false);

		// Activated last, so no component starts before its fields are assigned.
		foreach (var go in new[] { root, boom, gui_camera, events, root_canvas, startup }) go.SetActive(true);
	}

	// The audio mixer with the channels and snapshots the code looks up by name.
	static AudioMixer Mixer () {
		var mixer = new AudioMixer { name = "mixer" };
		// Emitters look these groups up by bare name, for example "bgm", and SFX mutes sources by
		// comparing the group name.
		foreach (var g in new[] { "affected", "unaffected", "gui", "bgm" }) mixer.AddGroup("Master/" + g);
		mixer.AddSnapshot("normal");
		mixer.AddSnapshot("pause");
		return mixer;
	}

	// The object named and tagged "root" with every service the scripts fetch from Util.GetRoot().
	static GameObject Root (AudioMixer mixer, VerticalShutterTransition shutter_fab) {
		// Tagged "root" so that Util.GetRoot finds it with FindWithTag.
		var root = Top("root", "root");
		GameObject Emitter (string group) {
			using (EngineHost.Assets()) {
				var source = new GameObject(group + "_emitter", typeof(AudioSource)).GetComponent<AudioSource>();
				source.playOnAwake = false;
				// Takes the first matching group; a channel with no group throws here.
				source.outputAudioMixerGroup = mixer.FindMatchingGroups(group)[0];
				return source.gameObject;
			}
		}
		root.AddComponent<AudioPlayer>().audio_emitter_prefab = Emitter("affected");
		root.AddComponent<BGMusic>().audio_emitter_prefab = Emitter("bgm");
		root.AddComponent<AudioProvider>().things = Named<AudioClip>("gui_click_0 gui_click_1 panel_swoosh logo_miscellania_appearance clipboard_appear menu_loop menu_loop_minus_5db");
		root.AddComponent<SceneManager>().vertical_shutter_fab = shutter_fab;
		// This type is looked up by name in the assembly that holds Util.
		foreach (var t in new[] { typeof(PPSocial), typeof(SFX), typeof(KeyEvents), typeof(FunctionScheduler), typeof(RootController), typeof(AdHandler),
				typeof(Util).Assembly.GetType("BRARELORAchievements"), typeof(YoyoDefProvider), typeof(IAPHandler), typeof(RootAchievementListeners), typeof(PPTouchKit) })
			root.AddComponent(t);
		root.AddComponent<PrefabProvider>().things = new System.Collections.Generic.List<GameObject> { ErrorDialogFab() };
		// Every YoyoID name except NONE, lower-cased, names a yoyo sprite and also heads the
		// animator controller list.
		var ids = Enum.GetNames(typeof(YoyoID)).Where(n => n != "NONE").Select(n => n.ToLower()).ToArray();
		root.AddComponent<SpriteProvider>().things = Named<Sprite>(ids);
		// The tokens are pairs of a name and a count. For example, "donut 4" yields
		// donut_particle_0 to donut_particle_3, and the 12 pairs give 25 names in all.
		var particles = "wood_2 1 mushroom 2 lily_3 1 clock 1 moon 3 donut 4 peach 3 skull 1 leaf 1 gold 2 burger 3 pizza 3".Split(' ');
		var controllers = ids.Concat(Enumerable.Range(0, particles.Length / 2).SelectMany(i =>
			Enumerable.Range(0, int.Parse(particles[2 * i + 1])).Select(n => particles[2 * i] + "_particle_" + n)));
		controllers = controllers.Concat(("void_illuminati_stars void_sides void_dust void_gray_cat_cw void_gray_cat_ccw void_siamese_cat_cw void_siamese_cat_ccw " +
			"void_black_cat_cw void_black_cat_ccw star_pink_flicker star_blue_flicker star_red_flicker star_1 star_2 star_3 star_4").Split(' '));
		root.AddComponent<RuntimeAnimatorControllerProvider>().things = Named<RuntimeAnimatorController>(controllers);
		return root;
	}

	// prefabs: the first-run social dialog.
	static GameObject SocialDialogFab () {
		var dialog = Stretch(Go("social_dialog", null, typeof(Image))).AddComponent<SocialDialog>();
		var heading = Ui<OutlinedText>("heading_text", dialog.transform, 160, 30, 0, 80);
		Label("outline", heading.transform, "", 160, 30);
		Label("fill", heading.transform, "", 160, 30);
		dialog.heading_text = heading;
		dialog.intro_text = Label("intro_text", dialog.transform, "Sign in with %SOCIAL_PLATFORM% to keep your progress and compare scores with friends.", 150, 60, 0, 30);
		// The yes button's label and its platform icon sit in a container child, and the icon
		// starts hidden.
		dialog.yes_button = Button<PPButton>("yes_button", dialog.transform, null, 120, 24, 0, -30);
		var container = Go("container", dialog.yes_button.transform);
		Ui<Image>("platform_icon", container.transform, 16, 16, -45).gameObject.SetActive(false);
		Tmp("button_text", container.transform, "", 90, 20, 10);
		dialog.later_button = Button<PPButton>("later_button", dialog.transform, "LATER", 120, 24, 0, -62);
		return dialog.gameObject;
	}

	// prefabs: the shutter, two halves that cover the screen and slide apart.
	static VerticalShutterTransition ShutterFab () {
		// SceneManager instantiates this under the root canvas, closes it before the swap, and
		// destroys it once it has opened again.
		var shutter = Stretch(Go("vertical_shutter", null)).AddComponent<VerticalShutterTransition>();
		shutter.top = (RectTransform)Stretch(Go("top", shutter.transform, typeof(Image)), 0.5f, 1).transform;
		shutter.bottom = (RectTransform)Stretch(Go("bottom", shutter.transform, typeof(Image)), 0, 0.5f).transform;
		return shutter;
	}
}
