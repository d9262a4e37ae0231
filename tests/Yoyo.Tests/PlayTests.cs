using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The play scene, from the menu's no-thanks button, with a saved profile past the tutorial.
public class PlayTests {

	public static YoyoBody Body => Util.GetYoyoBody();
	public static World TheWorld => Body.world;
	public static string State (Component c) => State(c.gameObject);
	public static string State (GameObject go) => go.GetComponent<StateMachine>().GetCurrentStateName();
	public static int Points => UnityEngine.Object.FindObjectOfType<PointsStorage>().GetNumPoints();
	public static string Clock => GameObject.Find("countdown").GetComponent<UnityEngine.UI.Text>().text;

	public static void Open (int gold = 200) {
		Game.Start(Game.Veteran(gold));
		Game.Do("wait 1", "click hater_button", "wait 3");
	}

	public static string At (Transform t) {
		Vector2 p = Camera.main.WorldToScreenPoint(t.position);
		return Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y);
	}

	// Presses on the loop, pulls it up to the top of the screen (or by a few pixels) and lets go.
	public static void Throw (int pull = 0) {
		Vector2 loop = Camera.main.WorldToScreenPoint(Body.yoyo_loop.transform.position);
		int x = Mathf.RoundToInt(loop.x), y = Mathf.RoundToInt(loop.y);
		Game.Do("press " + x + " " + y, "drag " + x + " " + (pull > 0 ? y + pull : Screen.height), "release");
	}

	public static bool WaitFor (Func<bool> cond, float seconds) {
		for (int i = 0; i < seconds * 40 && !cond(); i++) Program.Run(1);
		return cond();
	}

	// Puts the flying yoyo at a height (root space) going up, as a long throw would.
	public static void Place (float y, float vy) {
		Body.transform.localPosition = new Vector3(0, y, Body.transform.localPosition.z);
		Body.velocity = new Vector2(0, vy);
		TheWorld.ResetSpawnAlgo();
	}

	// The panel objects (layer 8) that World laid out in the middle of the screen, bottom first.
	public static System.Collections.Generic.IEnumerable<WorldObject> Middle (string prefab) =>
		TheWorld.layer_objects[8].Where(w => w.prefab_path == prefab && w.position.x == 0);

	// Puts the yoyo a little below a world object, rising slowly enough to meet it.
	public static void Below (WorldObject wo) => Place(World.LayerToLayerTransform(wo.layer, 0, wo.position.y) - 2, 12);

	[Fact]
	public void ThePlaySceneOpensWithTheWorldTheYoyoAndTheCountdown () {
		Open();
		Assert.Equal("play", Game.Scene);
		Assert.True(GameObject.Find("ground(Clone)"));
		Assert.Equal("2:00", Clock);
		Assert.Equal("PreSpin", State(Body));
		Assert.Equal("Undeployed", State(Body.yoyo_loop));
	}

	[Fact]
	public void AThrowFliesAndIsCaughtAndRelaunchedAndAMissedCatchExplodes () {
		Open();
		float camera_y = Camera.main.transform.position.y;
		Throw();
		Assert.Equal("Fly", State(Body));
		Game.Do("wait 1");
		Assert.NotEqual("2:00", Clock);
		Assert.True(Camera.main.transform.position.y > camera_y);
		Assert.NotEqual("0 MILES", GameObject.Find("current_height_value_text").GetComponent<UnityEngine.UI.Text>().text);
		Assert.True(WaitFor(() => GameObject.Find("diminishing_circle(Clone)"), 5));
		Game.Do("press " + At(Body.yoyo_loop.transform), "wait 0.1");
		Assert.Equal("Relaunch", State(Body));
		Assert.True(Points > 0);
		Game.Do("release");
		Assert.Equal("Fly", State(Body));
		Assert.True(WaitFor(() => State(Body) == "Explode", 12));
		Assert.True(WaitFor(() => GameObject.Find("main_heading"), 3));
		Assert.Equal("Oops!", GameObject.Find("main_heading").GetComponent<UnityEngine.UI.Text>().text);
	}

	// A yoyo that comes down off the middle is caught there: the launch angle is read around the loop.
	[Fact]
	public void ACatchAwayFromTheMiddleRelaunchesAroundTheLoop () {
		Open();
		Throw();
		Assert.True(WaitFor(() => GameObject.Find("diminishing_circle(Clone)"), 5));
		Body.transform.localPosition = new Vector3(-1.2f, Body.transform.localPosition.y, Body.transform.localPosition.z);
		Game.Do("wait 0.5");
		Game.Do("press " + At(Body.yoyo_loop.transform), "wait 0.1");
		Assert.Equal("Relaunch", State(Body));
		Func<Vector3> from_loop = () => Body.transform.position - Body.yoyo_loop.transform.position;
		Assert.True(WaitFor(() => from_loop().x * Body.last_launch_rot_dir > 0 && Mathf.Abs(from_loop().y) < Mathf.Abs(from_loop().x) * 0.2f, 3));
		Game.Do("release");
		Assert.Equal("Fly", State(Body));
		Assert.True(Body.velocity.y > 0);
	}

	[Fact]
	public void AWeakThrowMisfires () {
		Open();
		Throw(20);
		Assert.Equal("Misfire", State(Body));
		Assert.True(WaitFor(() => State(Body) == "Explode", 5));
	}

	[Fact]
	public void TheCountdownsEndExplodesTheYoyoAsANormalExplosion () {
		Open();
		Game.Do("press " + At(Body.yoyo_loop.transform));
		UnityEngine.Object.FindObjectOfType<Countdown>().SetTime(2);
		Assert.True(WaitFor(() => State(Body) == "Explode", 4));
		Assert.Equal("0:00", Clock);
		Assert.Equal(ExplosionType.NORMAL_EXPLOSION, Body.GetComponent<Blackboard>().Get("requested_explosion_type", ExplosionType.NONE_SPECIFIED));
	}

	// The countdown ticks when its shown (rounded) value changes, and only then.
	[Fact]
	public void ACountdownSetToAFractionTicksOnlyWhenItsShownValueChanges () {
		Open();
		Game.Do("press " + At(Body.yoyo_loop.transform));
		var countdown = UnityEngine.Object.FindObjectOfType<Countdown>();
		int ticks = 0;
		countdown.OnTick += (nv, ov) => ticks++;
		countdown.SetTime(2.4f);
		Program.Run(4);
		Assert.Equal(1, ticks);
		Assert.Equal("0:02", Clock);
	}

	// The speed overlay comes back when the yoyo speeds up again while it is still fading out.
	[Fact]
	public void TheSpeedOverlayShowsAgainWhenTheYoyoSpeedsUpDuringItsFadeOut () {
		Open();
		Throw();
		var overlay = Body.fg_fx_go.GetComponent<SpriteRenderer>();
		Place(20, 30);
		Program.Run(2);
		Assert.True(overlay.enabled);
		Body.velocity = new Vector2(0, 5);
		Program.Run(2);
		Body.velocity = new Vector2(0, 40);
		Game.Do("wait 0.6");
		Assert.True(overlay.enabled);
	}

	[Fact]
	public void PassingACheckpointActivatesItShowsItsTrickAndAddsItsPoints () {
		Open();
		Throw();
		var cp = TheWorld.GetCheckpoint(1);
		Place(World.LayerToLayerTransform(cp.layer, 0, cp.position.y) - 3, 22);
		Assert.True(WaitFor(() => ((CheckpointData)cp.data).is_active, 2));
		Assert.True(WaitFor(() => Points == 100, 4));
		var tricks = GameObject.Find("tricks_display").GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text);
		Assert.Contains("I BELIEVE YOU CAN FLY", tricks);
		Assert.Same(cp, TheWorld.FindHighestActiveCheckpoint());
	}

	// The gem and the booster are the first ones in the middle of the screen that World laid out
	// from its panels.
	[Fact]
	public void AGemIsCollectedAndABoosterPushesTheYoyoUp () {
		Open();
		Throw();
		var gem = Middle("collectible_point").First();
		Below(gem);
		Assert.True(WaitFor(() => !gem.is_alive, 2));
		Assert.True(Points > 0);

		var booster = Middle("booster").First(w => w.position.y > gem.position.y);
		Below(booster);
		Assert.True(WaitFor(() => Body.turbo.y > 0, 2));
	}

	[Fact]
	public void ReachingThePortalGeneratesTheVoid () {
		Open();
		Throw();
		var portal = TheWorld.layer_objects[10].Find(w => w.prefab_path == "void_portal");
		Place(World.LayerToLayerTransform(10, 0, portal.position.y) - 12, 20);
		Assert.True(WaitFor(() => TheWorld.world_id == WorldID.VOID, 10));
		Assert.True(WaitFor(() => State(Body) == "Fly", 30));
		Assert.True(Body.velocity.y > 20);
	}

	// The search runs over each layer's cells in the radius, past any empty one.
	[Fact]
	public void ARadiusSearchFindsAnObjectPastAnEmptyCell () {
		Open();
		var occupied = new System.Collections.Generic.HashSet<(int, int)>(TheWorld.layer_objects.SelectMany(l => l).Select(w => (w.layer, TheWorld.HeightToCellIndex(w.position.y))));
		var wo = TheWorld.layer_objects.SelectMany(l => l).First(w => { int c = TheWorld.HeightToCellIndex(w.position.y); return c > 0 && !occupied.Contains((w.layer, c - 1)); });
		int below = TheWorld.HeightToCellIndex(wo.position.y) - 1;
		Vector2 pos = World.LayerToLayerTransform(wo.layer, 0, wo.position);
		float r = pos.y - World.LayerToLayerTransform(wo.layer, 0, below * 50f + 25f);
		Assert.Contains(wo, TheWorld.FindWorldObjectsInRadius(pos, r));
	}

	[Fact]
	public void LayersConvertHeightsByTheirParallax () {
		Assert.Equal(10f, World.LayerToLayerTransform(0, 0, 10f));
		float up = World.LayerToLayerTransform(0, 10, 10f);
		Assert.True(up < 10f);
		Assert.Equal(10f, World.LayerToLayerTransform(10, 0, up), 3);
	}

	[Fact]
	public void TheStringHangsFromItsPinAndNeverStretchesPastItsLimit () {
		Game.Start(Game.Veteran());
		var verlet = new GameObject("verlet").AddComponent<VerletSystem>();
		Vector2 ends = verlet.InitializeString(2, 4);
		VerletParticle head = verlet.GetParticle((int)ends.x), tail = verlet.GetParticle((int)ends.y);
		verlet.AddConstraint(new PinConstraint(head, head.pos));
		verlet.EnableIntegration();
		Program.Run(200);
		Assert.True(Vector2.Distance(new Vector2(0, 0.86f), head.pos) < 0.01f);
		Assert.True(tail.pos.y < head.pos.y - 1.9f);
		verlet.gravity = new Vector2(0, -400);
		Program.Run(40);
		Assert.True(Vector2.Distance(head.pos, tail.pos) <= 2 * 1.25f + 0.01f);
	}

	// Moving the object carries the string along and keeps the string's own motion.
	[Fact]
	public void TheStringKeepsItsMotionWhenItsObjectMoves () {
		Game.Start(Game.Veteran());
		var verlet = new GameObject("verlet").AddComponent<VerletSystem>();
		Vector2 ends = verlet.InitializeString(2, 4);
		VerletParticle head = verlet.GetParticle((int)ends.x);
		verlet.gravity = Vector2.zero;
		verlet.EnableIntegration();
		Program.Run(1);
		for (int i = (int)ends.x; i <= (int)ends.y; i++) verlet.GetParticle(i).old_pos -= new Vector2(0.01f, 0);
		float x = head.pos.x;
		verlet.transform.position += new Vector3(1, 0, 0);
		Program.Run(1);
		Assert.True(head.pos.x > x + 1.005f);
	}
}
