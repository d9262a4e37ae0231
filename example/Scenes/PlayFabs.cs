/*
 * Holds the helpers and prefab builders for the play scene. Art makes a blank asset of any type
 * with just a name. Anim adds an Animator whose controller is such a blank asset, and AnimFx,
 * Despawning and Collider are one-line wrappers that callers chain. WorldFabs, WorldSprites,
 * BodyFabs and the smaller Fab methods return parentless objects that BuildPlay and Yoyo assign to
 * component fields. RegisterPanels registers each generated level panel under a Resources path,
 * and Panel works out a panel's contents from the words in its name alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// The prefabs the play scene spawns, as the editor held them (blank art named as the code asks).
// Build them inside EngineHost.Assets().
public static partial class Scenes {

	/// <summary>
	/// Works for any UnityEngine.Object with a parameterless constructor. It is used here for
	/// clips, sprites, animator controllers and IntroloopAudio.
	/// </summary>
	static T Art<T> (string name) where T : UnityEngine.Object, new() => new T { name = name };

	/// <summary>
	/// Returns the Animator rather than the object, so callers chain .gameObject to keep adding
	/// components.
	/// </summary>
	static Animator Anim (GameObject go, string controller) {
		var a = go.AddComponent<Animator>();
		a.runtimeAnimatorController = Art<RuntimeAnimatorController>(controller);
		return a;
	}

	// A pooled effect that despawns itself when its one animation has played.
	static GameObject AnimFx (GameObject go) {
		// The controller takes the object's own name, so for example "collect_fx" gets a
		// controller named "collect_fx".
		Anim(go, go.name);
		go.AddComponent<DespawnOnAnimComplete>();
		return go;
	}

	/// <summary>
	/// Returns the component it was given, so the delay can be added in the middle of a build
	/// expression. The yoplosion uses 1.5 seconds, the catch ratings 1.5 and the trick text 2.
	/// </summary>
	static T Despawning<T> (T c, float delay) where T : Component {
		c.gameObject.AddComponent<DelayedDespawner>().delay = delay;
		return c;
	}

	static CircularYoyoCollider Collider (GameObject go, float radius) {
		var c = go.AddComponent<CircularYoyoCollider>();
		c.radius = radius;
		return c;
	}

	// World.prefabs: every spawned world object has Parallax and WorldObjectRef ("wedge" only comes
	// from WorldObjectFactory.MakeWedge, which World itself never calls).
	public static List<GameObject> WorldFabs () {
		// Each world prefab gets Parallax, WorldObjectRef and SpriteRenderer first, then any extra
		// types. With a null parent, Go adds no RectTransform.
		GameObject Fab (string name, params Type[] types) =>
			Go(name, null, new[] { typeof(Parallax), typeof(WorldObjectRef), typeof(SpriteRenderer) }.Concat(types).ToArray());
		var asteroid = Fab("asteroid").AddComponent<Asteroid>();
		Anim(asteroid.gameObject, "asteroid");
		Collider(asteroid.gameObject, 0.15f);
		asteroid.smash_clip = Art<AudioClip>("asteroid_smash");
		// The explosion is not in the returned list; it can only be reached through
		// asteroid.explosion_fab.
		var explosion = Go("asteroid_explosion", null, typeof(SpriteRenderer), typeof(Animator), typeof(DestroyOnAnimComplete)).AddComponent<AsteroidExplosion>();
		// Reflection fills the fields large_0, large_1, small_0 and small_1 with controllers named
		// asteroid_explosion_large_0 and so on. If a name had no matching field, GetField would
		// return null and SetValue would throw.
		foreach (var n in "large_0 large_1 small_0 small_1".Split(' '))
			typeof(AsteroidExplosion).GetField(n).SetValue(explosion, Art<RuntimeAnimatorController>("asteroid_explosion_" + n));
		asteroid.explosion_fab = explosion.gameObject;
		var booster = Fab("booster").AddComponent<Booster>();
		Collider(booster.gameObject, 0.2f);
		booster.boost_clip = Art<AudioClip>("booster");
		var gem = Fab("collectible_point").AddComponent<CollectiblePoint>();
		Collider(gem.gameObject, 0.12f);
		gem.pickup_clip = Art<AudioClip>("gem_pickup");
		gem.collect_fx_fab = AnimFx(Go("collect_fx", null, typeof(SpriteRenderer)));
		var checkpoint = Fab("checkpoint").AddComponent<Checkpoint>();
		Anim(checkpoint.gameObject, "checkpoint");
		checkpoint.paddle_spin_clip = Art<AudioClip>("paddle_spin");
		// Builds a nested chain, checkpoint > activator > paddle. The 0.3 collider and the
		// "paddle" animation belong to the innermost object.
		var paddle = Go("paddle", Go("activator", checkpoint.transform, typeof(SpriteRenderer)).transform, typeof(SpriteRenderer));
		Anim(paddle, "paddle");
		Collider(paddle, 0.3f);
		var portal = Fab("void_portal").AddComponent<VoidPortal>();
		Go("mask", portal.transform, typeof(SpriteMask));
		// Go gives the parentless overlay no RectTransform, so Stretch adds one and anchors it to
		// fill its future parent.
		portal.overlay_fab = Stretch(Go("void_overlay", null, typeof(Image)));
		portal.entry_fx_fab = Go("void_entry_fx", null, typeof(SpriteRenderer));
		Anim(portal.entry_fx_fab, "void_entry_fx");
		portal.gradient = new Gradient();
		portal.entry_clip = Art<AudioClip>("void_entry");
		var wedge = Fab("wedge", typeof(PolygonCollider2D), typeof(PolygonalYoyoCollider), typeof(Wedge));
		// A triangle with a base 0.4 wide on y 0 and its apex 0.3 above the base's middle.
		wedge.GetComponent<PolygonCollider2D>().points = new[] { new Vector2(-0.2f, 0), new Vector2(0.2f, 0), new Vector2(0, 0.3f) };
		// Eleven prefabs, with wedge first. The explosion, the collect effect and the paddle are
		// reached only through fields of the objects in this list.
		return new[] { wedge, Fab("simple_world_object"), Fab("animated_world_object", typeof(Animator)), Fab("ground"), Fab("saturn_rings"),
			Anim(Fab("satellite_dish"), "satellite_dish").gameObject, asteroid.gameObject, booster.gameObject, gem.gameObject, checkpoint.gameObject, portal.gameObject }.ToList();
	}

	// World.sprites: every sprite name World.cs asks for.
	static List<Sprite> WorldSprites () {
		var names = ("sky_bg atmosphere_bg atmosphere-space_transition ground_platform_grass_bg bush grass_1 grass_2 left_mountain right_mountain plains_bg " +
			"cloud_1 cloud_2 cloud_3 cloud_4 cloud_5 cloud_sun cloud_flat_2 cloud_flat_4 cloud_flat_6 space_bg moon_transition " +
			"moon-space_transition_moon_topcap moon-space_transition_earth fg_dust_panel").Split(' ').ToList();
		// Appends prefix0 to prefix(n-1). For example, "saturn_ 11" adds saturn_0 to saturn_10.
		void Series (string prefix, int n) => names.AddRange(Enumerable.Range(0, n).Select(i => prefix + i));
		var words = "sky-clouds_transition_ 3 clouds-atmosphere_transition_ 3 atmosphere-space_transition_ 3 clouds_ 5 stars_bg_ 3 stars_fg_ 2 asteroid_belt_bottom_ 4 asteroid_belt_top_ 4 fg_dust_ 4 moon_ 7 stars_a_ 3 stars_b_ 3 mars_ 5 jupiter_ 5 europa_ 5 neptune_ 5 saturn_ 11".Split(' ');
		// The string is read as prefix and count pairs, so the loop steps by 2 and parses the
		// second word of each pair.
		for (int i = 0; i < words.Length; i += 2) Series(words[i], int.Parse(words[i + 1]));
		// Adds two names for each of the five planets, such as mars_transition_in and
		// mars_transition_out.
		foreach (var planet in "mars jupiter europa neptune saturn".Split(' ')) names.AddRange(new[] { planet + "_transition_in", planet + "_transition_out" });
		return Named<Sprite>(names);
	}

	static GameObject AuraFab (string name) {
		var aura = Go(name, null).AddComponent<Aura>();
		// The colour ramp is a blank texture, 32 pixels wide and 1 pixel high.
		aura.color_ramp = new Texture2D(32, 1);
		aura.sfx = Art<IntroloopAudio>("aura_loop");
		// Three child sprites, aura_0 to aura_2, each with an animator controller of its own name.
		for (int i = 0; i < 3; i++) Anim(Go("aura_" + i, aura.transform, typeof(SpriteRenderer)), "aura_" + i);
		return aura.gameObject;
	}

	// The prefabs YoyoBody spawns.
	static void BodyFabs (YoyoBody body) {
		body.aura_prefab = AuraFab("aura");
		// The normal and large auras are built the same way and differ only in their names.
		body.aura_large_prefab = AuraFab("aura_large");
		body.trail_particle_fab = Go("trail_particle", null, typeof(SpriteRenderer), typeof(Animator), typeof(YoyoTrailParticle));
		var spawner = Ui<CatchRatingSpawner>("catch_rating_spawner", null, 0, 0);
		// The index decides the kind of text: cool (2), awesome (3) and godlike (4) get
		// AwesomeCatchText. The other three, ok (0), wow (1) and no_good (5), get CoolCatchText.
		spawner.catch_rating_fabs = "ok wow cool awesome godlike no_good".Split(' ').Select((n, i) => CatchRatingFab("catch_rating_" + n, i >= 2 && i <= 4)).ToList();
		body.catch_rating_spawner_fab = spawner.gameObject;
		// The anchors run from (0,0) to (0,1), with a height delta of 0 and a width of 8, so the
		// bumper runs the full height of the left edge. Its centre x of 4 puts it from 0 to 8.
		var bumper = Ui<Image>("bumper", null, 8, 0, 4);
		bumper.rectTransform.anchorMin = Vector2.zero;
		bumper.rectTransform.anchorMax = Vector2.up;
		body.bumper_fab = bumper.gameObject;
		bumper.gameObject.AddComponent<ScreenSideBumper>();
		var slow = Go("slow_fx", null, typeof(SpriteRenderer), typeof(FadeSpriteIn), typeof(FadeAndDespawnSprite));
		// The sprite starts fully transparent, and FadeSpriteIn's target alpha is 0.5.
		slow.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		slow.GetComponent<FadeSpriteIn>().target_a = 0.5f;
		body.slow_fx_prefab = slow;
		body.fg_fx_prefab = Go("fg_fx", null, typeof(SpriteRenderer), typeof(fgFX), typeof(AbsoluteFollower));
		var yoplosion = Despawning(Go("yoplosion", null, typeof(MeshFilter), typeof(MeshRenderer)).AddComponent<Yoplosion>(), 1.5f);
		// The material is made from the shader that Shader.Find returns for "yoplosion", and it
		// carries the same name.
		yoplosion.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("yoplosion")) { name = "yoplosion" };
		// The flash is a full-stretch Image. It animates with its own "flash" controller and
		// despawns when that animation is done.
		yoplosion.flash_fab = AnimFx(Stretch(Go("flash", null, typeof(Image))));
		yoplosion.yoplosion_clip = Art<AudioClip>("yoplosion");
		body.yoplosion_prefab = yoplosion.gameObject;
		var indicator = Ui<RelaunchIndicator>("relaunch_indicator", null, 60, 60);
		// Reflection sets green_light, yellow_light and red_light to sprites of the same names.
		foreach (var n in "green yellow red".Split(' ')) typeof(RelaunchIndicator).GetField(n + "_light").SetValue(indicator, Art<Sprite>(n + "_light"));
		indicator.best_burst_fab = Ui<Image>("best_burst", null, 30, 30).gameObject;
		// The burst gets DestroyOnAnimComplete, not the DespawnOnAnimComplete that AnimFx would
		// add.
		Anim(indicator.best_burst_fab, "best_burst").gameObject.AddComponent<DestroyOnAnimComplete>();
		// Sibling order sets the draw order in UI: gauge_mask with its pointer first, then the
		// gauge with its light, then window, and highlight last, on top.
		Ui<Image>("pointer", Ui<Image>("gauge_mask", indicator.transform, 60, 60).transform, 6, 20);
		Ui<Image>("light", Ui<Image>("gauge", indicator.transform, 60, 60).transform, 12, 12);
		Ui<Image>("window", indicator.transform, 60, 60);
		Ui<Image>("highlight", indicator.transform, 60, 60);
		body.relaunch_indicator_fab = indicator.gameObject;
	}

	static GameObject CatchRatingFab (string name, bool awesome) {
		// Every rating despawns after 1.5 seconds. The group's CanvasGroup is also the
		// canvas_group of the awesome kind.
		var group = Despawning(Ui<CanvasGroup>(name, null, 80, 30), 1.5f);
		if (!awesome) {
			var cool = group.gameObject.AddComponent<CoolCatchText>();
			cool.text = Ui<Image>("text", group.transform, 80, 30);
			// The plain rating is a single 80 x 30 text image with an overshoot of 1.7.
			cool.text_overshoot = 1.7f;
		} else {
			var text = group.gameObject.AddComponent<AwesomeCatchText>();
			text.canvas_group = group;
			text.splat_0 = Ui<Image>("splat_0", group.transform, 40, 40);
			text.splat_1 = Ui<Image>("splat_1", group.transform, 40, 40);
			text.splat_2 = Ui<Image>("splat_2", group.transform, 40, 40);
			text.text = Ui<Image>("text", group.transform, 80, 30);
		}
		return group.gameObject;
	}

	static GameObject DiminishingCircleFab () {
		// The circle is drawn with 32 line segments at radius 0.3. Its fill is a separate
		// parentless prefab, not a child.
		var circle = Go("diminishing_circle", null, typeof(LineRenderer), typeof(CircleCollider2D)).AddComponent<DiminishingCircle>();
		circle.segments = 32;
		circle.radius = 0.3f;
		circle.fill_fab = Go("fill", null, typeof(MeshFilter), typeof(MeshRenderer));
		return circle.gameObject;
	}

	static GameObject SpeechBubbleFab () {
		var bubble = Ui<Image>("speech_bubble", null, 140, 40, 0, 30);
		bubble.gameObject.AddComponent<CanvasGroup>();
		bubble.gameObject.AddComponent<SpeechBubble>();
		// The 130 x 36 text leaves a 5-point margin on each side and a 2-point margin above and
		// below inside the 140 x 40 bubble.
		Tmp("text", bubble.transform, "", 130, 36);
		return bubble.gameObject;
	}

	static GameObject TrickTextFab () {
		var text = Despawning(Tmp("trick_text", null, "", 160, 20), 2f);
		text.gameObject.AddComponent<DissolveUpText>();
		return text.gameObject;
	}

	// AltitudeMarker.marker_fab: a layer-8 parallax object with the two altitude texts.
	static GameObject MarkerFab () {
		var marker = Go("altitude_marker", null, typeof(Parallax), typeof(SpriteRenderer));
		marker.GetComponent<Parallax>().multiplier = World.parallax_multipliers[8];
		foreach (var n in new[] { "altitude_text", "altitude_text_shadow" }) {
			// The text and its shadow are both world-space TextMeshPro objects, 1 x 0.2 in size
			// with a font size of 1. Each also gets a ContentSizeFitter and a MeshRenderer.
			var t = Ui<TextMeshPro>(n, marker.transform, 1, 0.2f);
			t.fontSize = 1;
			t.gameObject.AddComponent<ContentSizeFitter>();
			t.gameObject.AddComponent<MeshRenderer>();
		}
		return marker;
	}

	// The level panels World lays out from Resources (prefabs/panels/...): each child carries a
	// WorldObjectStandIn on layer 8, where AddPrefab reads a child's pixels as layer units (x across
	// the screen, y up the panel). What a panel holds follows its name: boost panels hold boosters
	// and gem panels gems; single (or an unnumbered booster) is one, double two, triple and
	// triangle three, x five, yoyo and wow a row of four and three; left, center and right place
	// them on that part of the width; horizontal and the gem rows lay them side by side, diagonal
	// along a slant, a stripe (or no shape) upright.
	static void RegisterPanels () {
		var names = ("boost/center_double_boosters_0 boost/center_single_booster_0 boost/center_triangle_boosters_0 boost/center_triangle_boosters_1 " +
			"boost/center_triple_boosters_0 boost/horizontal_double_boosters_0 boost/left_double_boosters_0 boost/left_double_boosters_1 " +
			"boost/left_single_booster_0 boost/left_triangle_boosters_0 boost/left_triangle_boosters_1 boost/left_triple_boosters_0 " +
			"boost/right_diagonal_boosters_0 boost/right_double_boosters_0 boost/right_single_booster_0 boost/right_single_booster_1 " +
			"boost/right_triangle_boosters_0 boost/right_triple_boosters_0 boost/right_triple_diagonal_boosters_0 gems/center_double_gem_stripe_0 " +
			"gems/center_triple_gem_stripe_0 gems/center_triple_gem_stripe_1 gems/center_x_gems_0 gems/center_yoyo_gems_0 gems/left_double_gem_stripe_0 " +
			"gems/left_single_gem_stripe_0 gems/left_wow_gems_0 gems/right_double_gem_stripe_0 gems/right_single_gem_stripe_0 intro_booster_panel").Split(' ');
		// The Resources path keeps the folder, as in "prefabs/panels/boost/...", but Panel gets
		// only the part after '/'. For intro_booster_panel, IndexOf returns -1, so Substring(0)
		// passes the whole name.
		foreach (var name in names) Resources.Register("prefabs/panels/" + name, Panel(name.Substring(name.IndexOf('/') + 1)));
	}

	static GameObject Panel (string name) {
		var words = name.Split('_');
		bool Has (string w) => words.Contains(w);
		// A substring test, so names with "boosters", as well as intro_booster_panel, make booster
		// panels.
		bool boost = name.Contains("booster");
		// The tests are checked in order, and the first match wins.
		// right_triple_diagonal_boosters_0 gives 3, and right_diagonal_boosters_0 falls through to
		// "boosters" and gives 2. intro_booster_panel has no matching word and gives 1.
		int n = Has("single") ? 1 : Has("double") ? 2 : Has("triple") || Has("triangle") || Has("wow") ? 3 : Has("yoyo") ? 4 : Has("x") ? 5 : Has("boosters") ? 2 : 1;
		float cx = Has("left") ? -50 : Has("right") ? 50 : 0;
		// Fixed (x, y) pairs, added to cx. The triangle has three points, (-25,0), (0,25) and
		// (25,0), and the x shape has five points.
		var shape = Has("triangle") ? new[] { -25, 0, 0, 25, 25, 0 } : Has("x") ? new[] { -25, 0, 25, 0, 0, 25, -25, 50, 25, 50 } : null;
		var panel = new GameObject(name);
		for (int i = 0; i < n; i++) {
			// Spaces the items 25 apart around 0. For n 3, side is -25, 0 and 25; for n 4, it is
			// -37.5, -12.5, 12.5 and 37.5.
			float side = (i - (n - 1) / 2f) * 25;
			// A shape takes priority, then a row, then a diagonal, and otherwise a stack going up.
			// right_double_boosters_0 is stacked at (50,0) and (50,50). right_diagonal_boosters_0
			// becomes (37.5,0) and (62.5,25).
			var at = shape != null ? new Vector2(cx + shape[2 * i], shape[2 * i + 1])
				: Has("horizontal") || Has("wow") || Has("yoyo") ? new Vector2(cx + side, 0)
				: Has("diagonal") ? new Vector2(cx + side, 25 * i)
				: new Vector2(cx, (boost ? 50 : 30) * i);
			var standin = Go(boost ? "booster" : "gem", panel.transform).AddComponent<WorldObjectStandIn>();
			standin.transform.localPosition = at;
			standin.prefab = boost ? "prefabs/booster" : "prefabs/collectible_point";
			standin.layer = 8;
			standin.group = "Default";
			standin.height = boost ? 0.4f : 0.24f;
		}
		return panel;
	}
}
