using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;
using static PlayTests;

// The tutorial from a new profile, played by taps where its pointers show.
public class TutorialTests {

	static int SavedStep => Game.Saved.GetProperty("last_tut_step").GetInt32();
	static bool Says (string words) => GameObject.Find("speech_bubble(Clone)")?.GetComponentInChildren<TMPro.TMP_Text>().text.Contains(words) ?? false;
	static GameObject Pointer => GameObject.Find("tutorial_pointer(Clone)");

	static void Tap (string path, float hold = 0) {
		Vector2 at = Program.ScreenPoint(GameObject.Find(path).transform);
		Game.Do("press " + (int)at.x + " " + (int)at.y, "wait " + hold, "release", "wait 1");
	}

	static void Step (string path) {
		Assert.True(WaitFor(() => Pointer && GameObject.Find(path), 20), "no pointer at " + path);
		Tap(path);
	}

	// From the menu's no-thanks button on a new profile up to the throw lesson.
	static void DepotAndGoldStore () {
		Game.Do("wait 2", "click later_button", "wait 3", "click hater_button", "wait 2");
		Assert.True(Says("PROFESSOR YO"));
		foreach (var path in new[] { "pause_button", "browse_button", "unlock_button", "dialog_bg/exit_button", "gold_button", "iap_menu/exit_button", "play_button" })
			Step(path);
		Assert.Equal((int)TutorialStep.YoyosAndIAP, SavedStep);
		Assert.Equal(YoyoID.BASIC, Util.GetProfile().GetEquippedYoyoID());
	}

	// Presses on the loop in the catch window and lets go when the relaunch indicator shows a strong launch.
	static void CatchAndRelaunch () {
		Game.Do("press " + At(Body.yoyo_loop.transform));
		Assert.True(WaitFor(() => State(Body) == "Relaunch", 3));
		Assert.True(WaitFor(() => Body.GetProjectedLaunchQuality() > 0.8f, 3));
		Game.Do("release");
	}

	static void Recatch () {
		Assert.True(WaitFor(() => GameObject.Find("diminishing_circle(Clone)"), 20));
		Game.Do("wait 0.5");
		CatchAndRelaunch();
	}

	// Throws, then catches once the lesson holds the catch near the ground.
	static void ThrowAndCatch () {
		Assert.True(WaitFor(() => Pointer, 20));
		Throw();
		Assert.True(WaitFor(() => Says("Catch the yoyo"), 20));
		Game.Do("wait 1");
		CatchAndRelaunch();
		Assert.True(WaitFor(() => SavedStep >= (int)TutorialStep.Checkpoints, 5));
	}

	static bool Finished (TutorialStep step) =>
		Analytics.events.Any(e => e.name == "finish_tutorial_step" && (string)e.parameters["what"] == step.ToString());

	[Fact]
	public void ANewPlayerIsTaughtEveryStepInTurn () {
		Game.Start();
		DepotAndGoldStore();
		ThrowAndCatch();
		Assert.True(Finished(TutorialStep.ThrowAndCatch));
		// The tour's camera glides to the next checkpoint's own height, not to a whole unit.
		Assert.True(WaitFor(() => Says("You must"), 20));
		float boom_y = Object.FindObjectOfType<CameraStates.VisitCheckpoint>().transform.parent.position.y;
		Assert.NotEqual(Mathf.Round(boom_y), boom_y);
		Assert.True(WaitFor(() => Finished(TutorialStep.Checkpoints), 40));
		for (int side = 0; side < 2; side++) {
			Assert.True(WaitFor(() => State(Body) == "Fly" && Body.velocity.y > 0 && GameObject.Find("steer_instruction(Clone)").GetComponent<CanvasGroup>().alpha == 1, 20));
			Tap("steer_instruction(Clone)", 0.4f);
			if (side == 0) Recatch();
		}
		Assert.True(WaitFor(() => Finished(TutorialStep.Steering), 10));
		Assert.Equal((int)TutorialStep.Steering, SavedStep);
		// The gem lesson: the yoyo flies into the middle gems that World laid out from its panels.
		Recatch();
		foreach (var gem in Middle("collectible_point").Take(3)) {
			Assert.True(WaitFor(() => State(Body) == "Fly" && Body.velocity.y > 0, 5));
			Below(gem);
			Assert.True(WaitFor(() => !gem.is_alive, 2));
		}
		Assert.True(WaitFor(() => SavedStep == (int)TutorialStep.Gems, 10));
		Assert.True(Finished(TutorialStep.Gems));
	}

	[Fact]
	public void AStartAfterQuittingResumesAtTheSavedStep () {
		Game.Start();
		DepotAndGoldStore();
		Game.Start(keep_save: true);
		Game.Do("wait 2", "click hater_button", "wait 2");
		Assert.False(Says("PROFESSOR YO"));
		ThrowAndCatch();
	}
}
