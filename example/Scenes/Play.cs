/*
 * Builds the play scene and wires its objects to one another before any of them wakes. BuildPlay
 * creates the top object with the world, play_root, conductor and altitude marker, calls Yoyo for
 * the yoyo's body, loop and string, and calls Hud for the canvas labels and buttons. Every prefab
 * is built inside an EngineHost.Assets() block, apart from the scene objects themselves. Several
 * components share one PointsStorage, World, PlayScreen, Scientist and pause button, so the
 * screen's fields are set before Hud reads them. The mixer group taken from the root's AudioPlayer
 * emitter prefab is reused for the yoyo's own AudioSource.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {

	// The "play" scene: root/"play" (tag scene_root, PointsStorage) holding the world, the yoyo,
	// "play_root" (PlayScreen and its helpers), the music conductor and "gui_canvas" with the HUD.
	// The camera boom with the main camera is the startup scene's.
	public static void BuildPlay () {
		var root = Util.GetRoot();
		var top = Top("play", "scene_root", root.transform);
		var points = top.AddComponent<PointsStorage>();
		var world = Go("world", top.transform).AddComponent<World>();
		// The VerletSystem created on play_root is handed to Yoyo, where the yoyo string keeps a
		// reference to it.
		var play_go = Go("play_root", top.transform, typeof(VerletSystem), typeof(FunctionScheduler), typeof(PlayScreenAchievementListeners));
		var screen = play_go.AddComponent<PlayScreen>();
		var tutorial = play_go.AddComponent<TutorialRunner>();
		// CanvasGo returns the GameObject, so the Canvas is fetched from it. The same canvas goes
		// to the screen, to the yoyo body and to Hud.
		var canvas = CanvasGo("gui_canvas", top.transform, Util.GetGUICamera(), typeof(GUICanvas), typeof(CanvasController)).GetComponent<Canvas>();
		// Yoyo returns the body, so that BodyFabs can fill in its prefab fields later inside the
		// asset block.
		var body = Yoyo(top.transform, world, canvas, play_go.GetComponent<VerletSystem>());
		var conductor = Go("conductor", top.transform).AddComponent<AudioProvider>();
		// Five blank clips are created, named after the tracks and kept in the order they are
		// written.
		conductor.things = Named<AudioClip>("souffle_5 cosmic_dreams_minus_2db jupiter_minus_2db party_on_space_beach_minus_2db thrashing_and_kicking_minus_4db");
		conductor.gameObject.AddComponent<Conductor>();
		var marker = Go("altitude_marker", top.transform).AddComponent<AltitudeMarker>();
		marker.altitude_beat_clip = Art<AudioClip>("altitude_beat");
		marker.altitude_reach_clip = Art<AudioClip>("altitude_reach");

		screen.gui_canvas = canvas;
		screen.points_storage = points;
		screen.world = world;
		screen.altitude_marker = marker;
		screen.mixer = root.GetComponent<AudioPlayer>().audio_emitter_prefab.GetComponent<AudioSource>().outputAudioMixerGroup.audioMixer;
		world.play_screen = screen;
		world.void_bg_gradient = new Gradient();
		world.sprites = WorldSprites();
		using (EngineHost.Assets()) {
			world.prefabs = WorldFabs();
			marker.marker_fab = MarkerFab();
			BodyFabs(body);
			screen.pause_overlay_fab = OverlayMenuFab();
			TutorialFabs(tutorial);
		}
		Hud(canvas.transform, screen, tutorial);
		// Activation comes last. The top was created inactive by Top, so every field set above is
		// in place when the components wake.
		top.SetActive(true);
	}

	// The yoyo: body (states, FX prefabs), loop and string (both off until a skin is equipped).
	static YoyoBody Yoyo (Transform parent, World world, Canvas canvas, VerletSystem verlet) {
		// "yoyo" holds the Yoyo component, and its three children are built below: yoyo_body,
		// yoyo_loop and yoyo_string.
		var yoyo = Go("yoyo", parent, typeof(Yoyo));
		var body = Go("yoyo_body", yoyo.transform, typeof(StateMachine), typeof(Blackboard), typeof(CircleCollider2D), typeof(AudioSource),
			typeof(InferredVelocity), typeof(SpriteRenderer), typeof(SpriteTrail)).AddComponent<YoyoBody>();
		Anim(body.gameObject, "basic");
		body.GetComponent<CircleCollider2D>().radius = 0.08f;
		body.GetComponent<SpriteRenderer>().sprite = Art<Sprite>("basic");
		var source = body.GetComponent<AudioSource>();
		source.clip = Art<AudioClip>("yoyo_spin");
		source.loop = true;
		// With loop true and playOnAwake false, the spin clip does not start when the object
		// wakes; it has to be started from code and then repeats.
		source.playOnAwake = false;
		source.outputAudioMixerGroup = Util.GetRoot().GetComponent<AudioPlayer>().audio_emitter_prefab.GetComponent<AudioSource>().outputAudioMixerGroup;
		var trail = body.GetComponent<SpriteTrail>();
		trail.frequency = 30;
		body.world = world;
		body.gui_canvas = canvas;

		var loop = Go("yoyo_loop", yoyo.transform, typeof(StateMachine), typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(AudioProvider)).AddComponent<YoyoLoop>();
		loop.GetComponent<CircleCollider2D>().radius = 0.15f;
		loop.audio_provider = loop.GetComponent<AudioProvider>();
		loop.audio_provider.things = Named<AudioClip>("failed_launch yoyo_deploy_2");
		// Creates nine blank sprites, named loop_0 to loop_8.
		loop.sprites = Named<Sprite>(Enumerable.Range(0, 9).Select(i => "loop_" + i));
		loop.catch_sound = Art<AudioClip>("catch");
		loop.catch_sound_0 = Art<AudioClip>("catch_0");
		loop.catch_sound_1 = Art<AudioClip>("catch_1");
		loop.catch_sound_2 = Art<AudioClip>("catch_2");
		// The string gets the Verlet system and the body. Then loop and body are cross-linked: the
		// loop knows the body and the string, and the body knows the loop's GameObject and the
		// string.
		var rope = Go("yoyo_string", yoyo.transform, typeof(MeshFilter), typeof(MeshRenderer)).AddComponent<YoyoString>();
		rope.verlet = verlet;
		rope.yoyo_body = body;
		loop.yoyo_body = body;
		loop.yoyo_string = rope;
		body.yoyo_loop = loop.gameObject;
		body.yoyo_string = rope;
		// The trail element and the diminishing circle are parentless prefabs, so they are built
		// inside the asset scope.
		using (EngineHost.Assets()) {
			trail.sprite_trail_element_fab = Go("sprite_trail_element", null, typeof(SpriteRenderer), typeof(FadeAndDespawnSprite));
			trail.sprite_trail_element_fab.GetComponent<FadeAndDespawnSprite>().start_on_start = true;
			loop.diminishing_circle_fab = DiminishingCircleFab();
		}
		// Only activeSelf is cleared here. Both parts stay off when the top object is activated,
		// until something switches them on.
		loop.gameObject.SetActive(false);
		rope.gameObject.SetActive(false);
		return body;
	}

	// The HUD on gui_canvas (180 x 320 points): the bottom panel with the scientist and the current
	// height, the countdown, points, tricks, pause, change-direction and the (debug-mode) panel. The
	// top labels let touches through to the catch circle and loop below them.
	static void Hud (Transform canvas, PlayScreen screen, TutorialRunner tutorial) {
		// The anchors run from (0,0) to (1,0), and the width delta is 0, so the panel spans the
		// canvas's full width along the bottom edge. Its height is 40 and its centre is at y 20,
		// so it covers 0 to 40 from the bottom.
		var panel = Ui<Image>("bottom_panel", canvas, 0, 40, 0, 20).rectTransform;
		panel.anchorMin = Vector2.zero;
		panel.anchorMax = Vector2.right;
		// Anim returns the Animator, so the Scientist is added through its gameObject. It sits at
		// x -70, near the left end of the 180-point-wide panel.
		var scientist = Anim(Ui<Image>("scientist", panel, 32, 32, -70).gameObject, "scientist").gameObject.AddComponent<Scientist>();
		// A zero-size anchor is placed at (60, 40) from the scientist's centre, where its speech
		// bubbles are positioned from.
		scientist.speech_bubble_anchor = Ui<RectTransform>("speech_bubble_anchor", scientist.transform, 0, 0, 60, 40);
		using (EngineHost.Assets()) scientist.speech_bubble_fab = SpeechBubbleFab();
		var height = Go("current_height_indicator", panel, typeof(CurrentHeightIndicator));
		Label("current_height_value_text", height.transform, "0 MILES", 80, 16, 30);

		// Each label is placed as a child of its own background image, at y 145 on the
		// 320-point-high canvas. With a height of 18, the label spans 136 to 154 above the centre.
		var time = Label("countdown", Ui<Image>("countdown_bg", canvas, 50, 18, 0, 145).transform, "", 50, 18);
		var points = Label("points", Ui<Image>("points_bg", canvas, 50, 18, -62, 145).transform, "0", 50, 18).gameObject.AddComponent<PointsDisplay>();
		// In the chained assignment, GetComponent<Graphic>() finds the label's Text. The same
		// false value is then given to the background image that is its parent.
		foreach (var t in new[] { time.transform, points.transform }) t.GetComponent<Graphic>().raycastTarget = t.parent.GetComponent<Graphic>().raycastTarget = false;
		// The countdown label also carries Countdown and TimeRemaining, and the screen keeps a
		// reference to the Countdown.
		screen.countdown = time.gameObject.AddComponent<Countdown>();
		time.gameObject.AddComponent<TimeRemaining>().running_low_clip = Art<AudioClip>("running_low");
		points.points_storage = screen.points_storage;
		screen.tricks_display = Ui<TricksDisplay>("tricks_display", canvas, 160, 40, 0, 100);
		screen.tricks_display.points_storage = screen.points_storage;
		screen.tricks_display.trick_detected_sound = Art<AudioClip>("trick_detected");
		using (EngineHost.Assets()) screen.tricks_display.trick_text_prefab = TrickTextFab();

		// A null text means the button gets no "text" child and shows only the "pause" sprite. At
		// x 74 with a width of 20, it spans 64 to 84, inside the 90-point half width.
		screen.pause_button = Button<Button>("pause_button", canvas, null, 20, 20, 74, 95);
		screen.pause_button.GetComponent<Image>().sprite = Art<Sprite>("pause");
		var row = Ui<RectTransform>("change_direction", canvas, 40, 40, 0, -90);
		screen.change_direction_button = Button<Button>("change_direction_button", row, null, 32, 32);
		// The button is built inside the "change_direction" row, so hiding the row hides the
		// button too.
		row.gameObject.SetActive(false);

		var debug = Ui<Image>("debug_panel", canvas, 120, 60, 0, 40).gameObject.AddComponent<DebugPanel>();
		debug.go_to_button = Button<Button>("go_to_button", debug.transform, "GO TO", 50, 16, -30, 20);
		debug.go_to_dropdown = Button<Dropdown>("go_to_dropdown", debug.transform, null, 50, 16, 30, 20);
		debug.camera_debug_toggle = Button<Toggle>("camera_debug_toggle", debug.transform, "CAM", 50, 16, -30, 0);
		debug.camera_scrubber = Button<Slider>("camera_scrubber", debug.transform, null, 100, 10, 0, -20);
		debug.camera_scrubber.value = 0.5f;
		// The scrubber and the dropdown are switched off on their own before the panel is. Turning
		// the panel on later therefore shows only the GO TO button and the CAM toggle.
		debug.camera_scrubber.gameObject.SetActive(false);
		debug.go_to_dropdown.gameObject.SetActive(false);
		debug.gameObject.SetActive(false);
		screen.debug_panel = debug;
		// The tutorial and the screen share the same Scientist and the same pause button.
		screen.scientist = tutorial.scientist = scientist;
		tutorial.pause_button = screen.pause_button;
	}
}
