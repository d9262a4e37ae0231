/*
 * Runs a staged, resumable tutorial as a chain of coroutines on one component. RunSteps reads the
 * last finished step from the saved profile and enters a switch whose cases chain with goto, so
 * each stage runs only if the stage before it recorded completion in last_completed_step. Each
 * teaching coroutine writes its step to the profile and saves it, some before teaching and some
 * after, then reports it through BRARELORAnalytics. The menu stages share one TapCapturer, filling
 * its listeners list with the control the player should tap. Pointers from PlaceTutorialPointer
 * mark that control until a polled condition holds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialRunner : MonoBehaviour
{
	/// <summary>
	/// Scene references and prefabs set in the inspector; each prefab instance is created by a
	/// stage and destroyed by that stage or by RunSteps.
	/// </summary>
	public Scientist scientist;
	public Button pause_button;
	public GameObject tap_capturer_fab;
	public GameObject how_to_throw_fab;
	public GameObject steer_instruction_fab;
	public GameObject tutorial_pointer_fab;

	[HideInInspector]
	public TapCapturer tap_capturer;
	/// <summary>
	/// Not saved to the profile, so it lasts only as long as this component; once it is 1, the
	/// launch banter is skipped on later throw attempts.
	/// </summary>
	private int throw_tut_attempts = 0;

	[HideInInspector]
	public TutorialStep last_completed_step = TutorialStep.None;

	bool is_running;

	// PlayScreen starts this on every reset. A run still waiting in its step goes on across the
	// reset, so no second run is started beside it.
	public IEnumerator RunTutorial()
	{
		if(is_running) yield break;
		is_running = true;
		yield return StartCoroutine(RunSteps());
		is_running = false;
	}

	private IEnumerator RunSteps()
	{
		// Parented with worldPositionStays false so it keeps its prefab layout relative to the
		// canvas.
		tap_capturer = Instantiate(tap_capturer_fab).GetComponent<TapCapturer>();
		tap_capturer.transform.SetParent(Util.GetGUICanvas().transform, false);

		// A saved step overrides the field, but a saved None leaves whatever this component
		// already recorded in memory.
		if(Util.GetProfile().data.last_tut_step != TutorialStep.None)
		{
			last_completed_step = Util.GetProfile().data.last_tut_step;
		}

		// Entering at a later case skips the earlier stages; for example, a saved ThrowAndCatch
		// goes straight to TeachAboutCheckpoints.
		switch(last_completed_step)
		{
			case TutorialStep.None:
			{
				yield return StartCoroutine(TeachAboutYoyosAndIAP());
				goto case TutorialStep.YoyosAndIAP;
			}
			case TutorialStep.YoyosAndIAP:
			{
				// The guard ends the run if the stage just run did not record its step, such as
				// when TeachHowToThrowAndCatch returns before the yoyo reaches Fly; the next run
				// retries from the saved step.
				if(last_completed_step != TutorialStep.YoyosAndIAP)
				{
					Destroy(tap_capturer.gameObject);
					yield break;
				}

				// For the throw stages, the capturer's top anchor drops to a quarter of its
				// parent's height.
				tap_capturer.GetComponent<RectTransform>().anchorMax = new Vector2(1.0f, 0.25f);

				yield return StartCoroutine(TeachHowToThrowAndCatch());
				goto case TutorialStep.ThrowAndCatch;
			}
			case TutorialStep.ThrowAndCatch:
			{
				if(last_completed_step != TutorialStep.ThrowAndCatch)
				{
					Destroy(tap_capturer.gameObject);
					yield break;
				}

				yield return StartCoroutine(TeachAboutCheckpoints());
				goto case TutorialStep.Checkpoints;
			}
			case TutorialStep.Checkpoints:
			{
				// The capturer is destroyed here whether or not the run goes on, since it is no
				// longer used after this point.
				if(tap_capturer != null)
				{
					Destroy(tap_capturer.gameObject);
				}

				if(last_completed_step != TutorialStep.Checkpoints)
				{
					yield break;
				}

				yield return StartCoroutine(TeachAboutSteering());
				goto case TutorialStep.Steering;
			}
			case TutorialStep.Steering:
			{
				if(tap_capturer != null)
				{
					Destroy(tap_capturer.gameObject);
				}

				if(last_completed_step != TutorialStep.Steering)
				{
					yield break;
				}

				yield return StartCoroutine(TeachAboutGems());
				break;
			}
		}

		// Reached after TeachAboutGems, and also when the saved step is Gems and no case matches,
		// which leaves only this cleanup.
		if(tap_capturer != null)
		{
			Destroy(tap_capturer.gameObject);
		}
	}

	/////////////////////////////////////////////////////////////////////////////
	///  TEACH ABOUT YOYOS AND IAP
	/////////////////////////////////////////////////////////////////////////////
	private IEnumerator TeachAboutYoyosAndIAP()
	{
		yield return WelcomeAndWaitForOpenClipboard();

		// The scientist sits under the GUI canvas during the menu steps, so SetAsLastSibling can
		// stack it above the dialogs; it returns to its first parent once play resumes.
		Transform og_scientist_parent = scientist.transform.parent;
		scientist.transform.SetParent(Util.GetGUICanvas().transform);

		yield return TeachAboutYoyoDepot();
		yield return TeachAboutIAP();
		yield return WaitForUnpause();
		scientist.transform.SetParent(og_scientist_parent);

		// Saved only after the whole menu walk-through, so an interrupted walk-through starts over
		// at the welcome.
		last_completed_step = TutorialStep.YoyosAndIAP;
		Util.GetProfile().data.last_tut_step = last_completed_step;
		Util.GetProfile().Save();
		BRARELORAnalytics.FinishTutorialStep(TutorialStep.YoyosAndIAP);
	}

	/////////////////////////////////////////////////////////////////////////////
	///  HOW TO THROW
	/////////////////////////////////////////////////////////////////////////////
	private IEnumerator TeachHowToThrow()
	{
		// Loop input stays off during the banter and is turned back on just before the instruction
		// appears.
		Util.GetYoyoBody().yoyo_loop.GetComponent<YoyoLoop>().can_interact = false;

		GameObject throw_tut_go = Instantiate(how_to_throw_fab);
		throw_tut_go.transform.SetParent(transform, false);
		throw_tut_go.transform.localPosition = throw_tut_go.transform.parent.InverseTransformPoint(Util.GetYoyoBody().transform.position)+
		                                       new Vector3(0.0f, -0.345f); //hack BAD
		// Only the first attempt gets the timed banter; retries after a failed throw go straight
		// to the instruction.
		if(throw_tut_attempts == 0)
		{
			scientist.Say("Now you're ready for launch!", 5.0f);

			yield return new WaitForSeconds(3.0f);

			scientist.Say("and I'm ready for lunch!", 5.0f);
			scientist.TriggerEmotion("laugh");

			yield return new WaitForSeconds(2.5f);

			throw_tut_attempts++;
		}

		Util.GetYoyoBody().yoyo_loop.GetComponent<YoyoLoop>().can_interact = true;

		// The duration given is float.MaxValue, and the line is ended explicitly by Shutup at the
		// end of the method.
		scientist.Say("Throw with POWER! Weak launches are <color=#9f2832>no good</color>, and will not be cleared for takeoff.", float.MaxValue);

		TutorialPointer initial_loop_ptr = PlaceTutorialPointer("Tap\n+\nHold", Util.GetYoyoBody().yoyo_loop.gameObject,
		                                                        new Vector3(-45.0f, 10.0f, 0.0f), Direction.RIGHT);
		// The pointer is removed as soon as the yoyo enters Spin.
		yield return Util.WaitForCond(()=>
		{
			return Util.GetYoyoBody().GetComponent<StateMachine>().GetCurrentStateName() == "Spin";
		});

		Destroy(initial_loop_ptr.gameObject);

		//wait for spin-up (but throw only occurrs when it is done spinning up!)
		yield return Util.WaitForCond(()=>
		{
			return Util.GetYoyoBody().GetComponent<StateMachine>().GetCurrentStateName() != "Spin";
		});

		scientist.Shutup();
		Destroy(throw_tut_go);
	}

	private IEnumerator TeachHowToThrowAndCatch()
	{
		yield return StartCoroutine(TeachHowToThrow());

		// Any state other than Fly after the spin ends returns without recording progress.
		if(Util.GetYoyoBody().GetComponent<StateMachine>().GetCurrentStateName () != "Fly")
		{
		   yield break;
		}

		yield return Util.WaitForCond(()=>
		{
			return Util.GetYoyoBody().GetComponent<StateMachine>().GetCurrentStateName () == "Catch";
		});

		string catch_tut_str = "Catch the yoyo to <color=#9f2832>relaunch</color> it. Catch near the ground for more GEMS(<sprite=\"tmpro_sprites_dialogue\" index=0>) and relaunch POWER.";
		scientist.Say(catch_tut_str, float.MaxValue);

		TutorialPointer loop_catch_ptr = PlaceTutorialPointer("Tap\n+\nHold", Util.GetYoyoBody().yoyo_loop.gameObject,
		                                                      new Vector3(-60.0f, 10.0f, 0.0f), Direction.RIGHT);
		// While in Catch, the pointer follows the loop each frame. The game pauses once the body's
		// local y drops below checkpoint 0's y plus 0.5; for example, with the checkpoint at y 2,
		// it pauses below 2.5. The is_paused check stops repeated calls.
		while(Util.GetYoyoBody().GetComponent<StateMachine>().GetCurrentStateName () == "Catch")
		{
			UpdateTutorialPointer(loop_catch_ptr, Util.GetYoyoBody().yoyo_loop.gameObject, new Vector3(-60.0f, 10.0f, 0.0f));

			if(Util.GetYoyoBody().transform.localPosition.y < Util.GetYoyoBody().world.GetCheckpoint(0).go.transform.localPosition.y+0.5f && !Util.is_paused)
			{
				Util.SetPause(true);
			}

			yield return 0;
		}

		Destroy(loop_catch_ptr.gameObject);

		// The game is unpaused once Catch ends, whichever way it ended.
		if(Util.is_paused)
		{
			Util.SetPause(false);
		}

		// Relaunch's Start spawns the indicator, a frame after the state changed.
		yield return 0;
		RelaunchIndicator relaunch_indicator = FindObjectOfType<RelaunchIndicator>();

		TutorialPointer release_ptr;
		// A direction of -1 puts the pointer 28 units right of the indicator, pointing left; any
		// other value mirrors it.
		if(relaunch_indicator.GetDirection()==-1)
		{
			release_ptr = PlaceTutorialPointer("Lift \n finger", relaunch_indicator.gameObject,
		                                                          new Vector3(28.0f, 0.0f, 0.0f), Direction.LEFT, false);
		}
		else
		{
			release_ptr = PlaceTutorialPointer("Lift \n finger", relaunch_indicator.gameObject,
		                                                          new Vector3(-28.0f, 0.0f, 0.0f), Direction.RIGHT, false);
		}

		TutorialPointer flip_ptr = PlaceTutorialPointer("Try it!", GameObject.Find("change_direction_button"),
		                                                new Vector3(65.0f, 0.0f, 0.0f), Direction.LEFT);

		// A last_scold_time of -1 means no scold is showing. A finger that moves more than 10
		// units in one frame (squared delta over 100) triggers the scold and stamps the time.
		// Three seconds later, the first branch brings back the catch hint and clears the stamp;
		// for example, after a scold at time 12, the hint returns on the first frame after 15.
		float last_scold_time = -1.0f;
		float scold_ttl = 3.0f;

		while(Util.GetYoyoBody().GetComponent<StateMachine>().GetCurrentStateName () == "Relaunch")
		{
			if(relaunch_indicator.GetDirection()==-1)
			{
				UpdateTutorialPointer(release_ptr, relaunch_indicator.gameObject, new Vector3(28.0f, 0.0f, 0.0f), Direction.LEFT, false);
			}
			else
			{
				UpdateTutorialPointer(release_ptr, relaunch_indicator.gameObject, new Vector3(-28.0f, 0.0f, 0.0f), Direction.RIGHT, false);
			}

			if(last_scold_time != -1.0f && last_scold_time < (Time.time-scold_ttl))
			{
				scientist.Say(catch_tut_str, float.MaxValue);
				last_scold_time = -1.0f;
			}
			else if( (last_scold_time == -1.0f || last_scold_time < (Time.time-scold_ttl)) &&
			         Util.GetYoyoBody().yoyo_loop.GetComponent<YoyoLoop>().touch != null)
			{
				 if(Util.GetYoyoBody().yoyo_loop.GetComponent<YoyoLoop>().touch.deltaPosition.sqrMagnitude > (10.0f*10.0f) )
				 {
				 	scientist.Say("You don't need to move your finger anymore.", scold_ttl);
				 	last_scold_time = Time.time;
				 }
			}
			
			yield return 0;
		}
		
		// Only leaving Relaunch into Fly completes the step; any other exit leaves the saved step
		// at YoyosAndIAP, and RunSteps stops at its guard.
		if(Util.GetYoyoBody().GetComponent<StateMachine>().GetCurrentStateName () == "Fly")
		{
			last_completed_step = TutorialStep.ThrowAndCatch;
			Util.GetProfile().data.last_tut_step = last_completed_step;
			Util.GetProfile().Save();
			BRARELORAnalytics.FinishTutorialStep(TutorialStep.ThrowAndCatch);
		}

		scientist.Shutup();

		Destroy(flip_ptr.gameObject);
		Destroy(release_ptr.gameObject);
	}

	public void RunVoidBanter(Action on_complete)
	{
		// Uses the string overload of StartCoroutine, which passes on_complete as the single
		// argument; a coroutine started this way can be stopped by the same name.
		StartCoroutine("VoidBanter", on_complete);
	}

	private IEnumerator VoidBanter(Action on_complete)
	{
		// Each banter line pairs titles[n] with titles[n+1], where n is the saved void count.
		string[] titles = new string[] {  "a yoyo athlete", "THE CHOSEN ONE", "DEVELOPING DEXTROUS DIGITS", "MASTER OF YOUR DOMAIN",
										  "EFFORTLESSLY COOL", "A COMPLEX PERSON WITH FEELINGS", "A POTATO", "GETTING PRETTY GOOD AT THIS",
										  "A HIGHLY REGARDED EXPERT", "ALMOST LEGENDARY" };


		
		int num_times_reached_void = Util.GetProfile().data.num_times_reached_void;

		yield return new WaitForSeconds(1.0f);

		if(num_times_reached_void==0)
		{
			scientist.Say("W-w-w-what?! Nobody has ever been this high before!", 5.0f);
		}
		else
		{
			scientist.Say("Oops you did it again!", 5.0f);
		}

		yield return new WaitForSeconds(3.0f);

		// With ten titles, counts up to 8 use a pair (8 reads titles 8 and 9), and 9 or more get
		// the legend line. The count is only read here.
		if(num_times_reached_void > titles.Length-2)
		{
			scientist.Say("A yoyo legend stands before me.", 5.0f);
		}
		else
		{
			scientist.Say("You're more than "+titles[num_times_reached_void]+"...YOU'RE "+titles[num_times_reached_void+1]+"!", 5.0f);
		}



		yield return new WaitForSeconds(2.5f);

		// Runs after about 6.5 seconds of scaled time (1 + 3 + 2.5).
		Util.CallIfNotNull(on_complete);
	}

	private IEnumerator TeachAboutCheckpoints()
	{
		// Saved before teaching, so an interrupted checkpoint tour is not shown again; the next
		// run goes on to steering.
		last_completed_step = TutorialStep.Checkpoints;
		Util.GetProfile().data.last_tut_step = last_completed_step;
		Util.GetProfile().Save();

		// A quality below 0.8 gets the milder praise; for example, 0.79 says "Good enough!".
		if(Util.GetYoyoBody().last_launch_quality < 0.8f)
		{
			scientist.Say("Good enough!", 5.0f);
		}
		else
		{
			scientist.Say("You're a natural!", 5.0f);
		}

		// The yoyo is frozen: its velocity is stored and zeroed, its state is set to Nothing, and
		// string integration and the countdown are paused. The end of this method restores each of
		// these, and the waits in between use unscaled time.
		Vector2 og_vel = Util.GetYoyoBody().velocity;
		Util.GetYoyoBody().GetComponent<StateMachine>().SetState<YoyoBodyStates.Nothing>();
		Util.GetYoyoBody().velocity = new Vector2(0.0f, 0.0f);
		Util.GetYoyoBody().yoyo_string.verlet.EnableIntegration(false);
		FindObjectOfType<Countdown>().Pause(true);

		yield return Util.WaitForUnscaledSeconds(3.0f);

		scientist.Say("There are more <color=#9f2832>launch platforms</color> from here to the end of the universe.", float.MaxValue);

		yield return Util.WaitForUnscaledSeconds(2.0f);

		// The camera shows checkpoint 1, then returns to checkpoint 0, and is set back to Chase
		// only when the yoyo resumes.
		Camera.main.GetComponentInParent<CameraController>().VisitCheckpoint(1);

		yield return Util.WaitForUnscaledSeconds(5.0f);

		scientist.Say("You must <color=#9f2832>activate</color> one every 2 minutes or your yoyo will EXPLODE to clear the airspace for the next yoyo.", 6.0f);

		GameObject paddle_go = Util.GetYoyoBody().world.GetCheckpoint(1).go.transform.FindChild("activator").FindChild("paddle").gameObject;
		TutorialPointer paddle_ptr = PlaceTutorialPointer("Hit for more time", paddle_go, new Vector3(0.0f, -50.0f, 0.0f), Direction.UP);

		yield return Util.WaitForUnscaledSeconds(6.0f);

		// Checkpoint 1 is activated as a demonstration and switched off again after the
		// explanation.
		Util.GetYoyoBody().world.GetCheckpoint(1).go.GetComponent<Checkpoint>().Activate(true);

		scientist.Say("Activating a launch platform will make future CATCHES and LAUNCHES begin from that location.", 6.0f);

		yield return Util.WaitForUnscaledSeconds(6.0f);

		Util.GetYoyoBody().world.GetCheckpoint(1).go.GetComponent<Checkpoint>().SetActive(false);
		Destroy(paddle_ptr.gameObject);

		Camera.main.GetComponentInParent<CameraController>().VisitCheckpoint(0);

		yield return Util.WaitForUnscaledSeconds(3.0f);

		yield return Util.WaitForUnscaledSeconds(0.5f);

		Util.GetYoyoBody().GetComponent<StateMachine>().SetState<YoyoBodyStates.Fly>();
		Camera.main.GetComponentInParent<StateMachine>().SetState<CameraStates.Chase>();
		Util.GetYoyoBody().velocity = og_vel;
		Util.GetYoyoBody().yoyo_string.verlet.EnableIntegration(true);
		FindObjectOfType<Countdown>().Pause(false);

		BRARELORAnalytics.FinishTutorialStep(TutorialStep.Checkpoints);
	}

	private IEnumerator TeachAboutSteering()
	{
		// Saved up front, as in TeachAboutCheckpoints.
		last_completed_step = TutorialStep.Steering;
		Util.GetProfile().data.last_tut_step = last_completed_step;
		Util.GetProfile().Save();

		GameObject steer_instruction_go = Instantiate(steer_instruction_fab);
		steer_instruction_go.transform.SetParent(Util.GetGUICanvas().transform, false);
		steer_instruction_go.GetComponent<CanvasGroup>().alpha = 0.0f;
		float sign = 1.0f;

		int num_times_steered_toward_hand = 0;
		// Two counted steers are needed. Each round waits for Fly, then fades in the hint on
		// alternating sides (x of +60, then -60, with the image mirrored). The round is counted if
		// the player steers with nonzero horizontal velocity; it is not counted if the yoyo starts
		// falling first. For example, steer, fall, steer takes three rounds, with the hint at +60,
		// -60 and +60.
		while(num_times_steered_toward_hand < 2)
		{
			yield return Util.WaitForCond(()=>
			{
				return Util.GetYoyoBody().GetComponent<StateMachine>().GetCurrentStateName () == "Fly";
			});

			steer_instruction_go.GetComponent<CanvasGroup>().DOFade(1.0f, 0.25f);

			steer_instruction_go.GetComponent<RectTransform>().anchoredPosition = new Vector2(sign*60.0f, 0.0f);
			steer_instruction_go.GetComponentInChildren<Image>().transform.localScale = new Vector3(sign, 1.0f, 1.0f);

			yield return Util.WaitForCond(()=>
			{
				if(Util.GetYoyoBody().is_steering && !Mathf.Approximately(Util.GetYoyoBody().velocity.x, 0.0f))
				{
					num_times_steered_toward_hand++;
					return true;
				}

				if(Util.GetYoyoBody().velocity.y <= 0.0f)
				{
					return true;
				}

				return false;
			});

			steer_instruction_go.GetComponent<CanvasGroup>().DOFade(0.0f, 0.25f);

			//wait til no longer flying to start again
			yield return Util.WaitForCond(()=>
			{
				return Util.GetYoyoBody().velocity.y > 0.0f;
			});

			// The side flips every round, whether or not the round was counted.
			sign *= -1.0f;

			yield return new WaitForSeconds(1.0f);
		}

		Destroy(steer_instruction_go);		

		BRARELORAnalytics.FinishTutorialStep(TutorialStep.Steering);

	}

	private IEnumerator TeachAboutGems()
	{
		// A missing num_gems_collected key reads as 0; the step finishes at 3 gems.
		yield return Util.WaitForCond(()=>
		{
			return Util.GetYoyoBody().GetComponent<Blackboard>().Get<int>("num_gems_collected", 0) >= 3;
		});

		scientist.Say("GEMS are exchanged for GOLD at the end of your turn.", 5.0f);

		// Gems is the last step, and RunSteps has no case for it, so later runs only clean up.
		last_completed_step = TutorialStep.Gems;
		Util.GetProfile().data.last_tut_step = last_completed_step;
		Util.GetProfile().Save();

		BRARELORAnalytics.FinishTutorial();
		BRARELORAnalytics.FinishTutorialStep(TutorialStep.Gems);
	}

	/////////////////////////////////////////////////////////////////////////////
	////
	////  TYPICAL TUTORIAL BLOCKS
	////
	/////////////////////////////////////////////////////////////////////////////
	private IEnumerator WelcomeAndWaitForOpenClipboard()
	{
		// Each line is held for unscaled seconds, so the welcome keeps its timing even while the
		// game is paused.
		scientist.Say("Yo to the Yo! Welcome to the first intergalactic yoyo <color=#9f2832>launch platform</color>! I'm PROFESSOR YO.", 5.0f);

		yield return Util.WaitForUnscaledSeconds(5.0f);

		scientist.Say("This platform is a <color=#9f2832>yoyo athlete</color>'s gateway from Earth to the Moon and beyond!", 5.0f);

		yield return Util.WaitForUnscaledSeconds(5.0f);

		scientist.Say("You LOOK like a <color=#9f2832>yoyo athlete</color>...but where's your yoyo? Did you forget your GEAR?", 5.0f);

		yield return Util.WaitForUnscaledSeconds(5.0f);

		scientist.Say("It's OK. Just grab one from the yoyo depot!", 5.0f);

		yield return Util.WaitForUnscaledSeconds(1.0f);

		// Only the pause button is in the capturer's listeners. The wait ends once the game is
		// paused and the overlay menu has stopped tweening, so later steps find its buttons at
		// their final positions.
		tap_capturer.listeners.Add(pause_button.gameObject);
		TutorialPointer pause_pointer = PlaceTutorialPointer( string.Empty, pause_button.gameObject,
		                                                        new Vector3(0.0f, 60.0f, 0.0f), Direction.DOWN);
		yield return Util.WaitForCond(()=>
		{
			return Util.is_paused && !DOTween.IsTweening(FindObjectOfType<PlayScreenOverlayMenu>().GetComponent<RectTransform>());
		});
		Destroy(pause_pointer.gameObject);
		tap_capturer.listeners.Clear();
	}

	private IEnumerator TeachAboutYoyoDepot()
	{
		// As the last sibling, the capturer draws above the overlay menu opened in the previous
		// step.
		tap_capturer.transform.SetAsLastSibling();

		//required to be pickier here because the depot button moves under dialog following step
		Transform browse_button_trans = GetComponent<PlayScreen>().GetOverlayMenu().transform.FindChild("button_row").FindChild("browse_button");

		tap_capturer.listeners.Add(browse_button_trans.gameObject);
		TutorialPointer depot_pointer = PlaceTutorialPointer( string.Empty, browse_button_trans.gameObject,
		                                                        new Vector3(0.0f, 60.0f, 0.0f), Direction.DOWN);
		// Waits until a YoyoBrowser exists and its dialog_bg has stopped tweening, so the unlock
		// pointer is placed at the settled position.
		yield return Util.WaitForCond(()=>
		{
			YoyoBrowser yb = FindObjectOfType<YoyoBrowser>();

			return yb != null && !DOTween.IsTweening(yb.transform.FindChild("dialog_bg").GetComponent<RectTransform>());
		});

		Destroy(depot_pointer.gameObject);
		scientist.transform.SetAsLastSibling();

		TutorialPointer unlock_ptr = null;
		// The unlock button is hidden when the depot opens on an owned yoyo (one equipped before the
		// tutorial): then no pointer is placed, and the browser's button takes taps once it shows.
		GameObject unlock_button_go = GameObject.Find("unlock_button");
		if(unlock_button_go != null)
		{
			unlock_ptr = PlaceTutorialPointer(string.Empty, unlock_button_go,
		                                      new Vector3(-75.0f, 0.0f, 0.0f), Direction.RIGHT);
		}


		//player can buy either basic or unlock basic first
		tap_capturer.listeners.Clear();
		// The browser's unlock button becomes the only listener, whether or not a pointer was
		// placed for it.
		tap_capturer.listeners.Add(FindObjectOfType<YoyoBrowser>().unlock_button.gameObject);

		tap_capturer.transform.SetAsLastSibling();

		// The step ends once the equipped yoyo is BASIC, however it got there.
		yield return Util.WaitForCond(()=>
		{
			return Util.GetProfile().GetEquippedYoyoID() == YoyoID.BASIC;
		});

		if(unlock_ptr != null)
		{
			Destroy(unlock_ptr.gameObject);
		}

		// The exit button lies under the browser's dialog_bg; the wait ends when no YoyoBrowser is
		// left in the scene.
		Transform depot_close_button_trans = FindObjectOfType<YoyoBrowser>().transform.FindChild("dialog_bg").FindChild("exit_button");
		TutorialPointer depot_close_pointer = PlaceTutorialPointer( string.Empty, depot_close_button_trans.gameObject,
		                                                            new Vector3(0.0f, 60.0f, 0.0f), Direction.DOWN);
		tap_capturer.listeners.Clear();
		tap_capturer.listeners.Add(depot_close_button_trans.gameObject);

		//exit depot
		yield return Util.WaitForCond(()=>
		{
			return FindObjectOfType<YoyoBrowser>() == null;
		});

		Destroy(depot_close_pointer.gameObject);
	}
	private IEnumerator TeachAboutIAP()
	{
		// Same pattern as the depot: point at the gold gauge, let only its child Button through,
		// and wait for the IAPMenu to exist and stop tweening. Then restack the scientist and
		// capturer above it and point at its exit_button until the menu is gone.
		scientist.Say("If you ever need more than what you earn by yo'ing, just tap the gold gauge.", 5.0f);

		//button moves when dialog appears above gold gauge in the upper-left
		Transform gold_button_trans = GetComponent<PlayScreen>().GetOverlayMenu().transform.FindChild("gold_gauge");
		TutorialPointer gold_button_pointer = PlaceTutorialPointer( string.Empty, gold_button_trans.gameObject,
		                                                            new Vector3(0.0f, 60.0f, 0.0f), Direction.DOWN);
		tap_capturer.listeners.Clear();
		tap_capturer.listeners.Add(gold_button_trans.GetComponentInChildren<Button>().gameObject);

		yield return Util.WaitForCond(()=>
		{
			IAPMenu iap_menu = FindObjectOfType<IAPMenu>();

			return iap_menu != null && !DOTween.IsTweening(iap_menu.transform.FindChild("iap_menu").GetComponent<RectTransform>());
		});

		Destroy(gold_button_pointer.gameObject);
		scientist.transform.SetAsLastSibling();
		tap_capturer.transform.SetAsLastSibling();

		scientist.Say("Gold is good!", 2.0f);

		//won't be tweening
		Transform gold_close_button_trans = FindObjectOfType<IAPMenu>().transform.FindChild("iap_menu").FindChild("exit_button");
		TutorialPointer gold_close_button_pointer = PlaceTutorialPointer( string.Empty, gold_close_button_trans.gameObject,
		                                                            new Vector3(0.0f, 60.0f, 0.0f), Direction.DOWN);
		tap_capturer.listeners.Clear();
		tap_capturer.listeners.Add(gold_close_button_trans.gameObject);

		yield return Util.WaitForCond(()=>
		{
			return FindObjectOfType<IAPMenu>() == null;
		});

		Destroy(gold_close_button_pointer.gameObject);
	}
	private IEnumerator WaitForUnpause()
	{
		// Points at the overlay's play_button, makes it the only listener, and ends once
		// Util.is_paused is false.
		Transform unpause_button_trans = GetComponent<PlayScreen>().GetOverlayMenu().transform.FindChild("play_button");
		TutorialPointer unpause_button_ptr = PlaceTutorialPointer( string.Empty, unpause_button_trans.gameObject,
		                                                new Vector3(0.0f, 60.0f, 0.0f), Direction.DOWN);
		tap_capturer.listeners.Clear();
		tap_capturer.listeners.Add(unpause_button_trans.gameObject);

		yield return Util.WaitForCond(()=>
		{
			return !Util.is_paused;
		});

		Destroy(unpause_button_ptr.gameObject);
	}

	private TutorialPointer PlaceTutorialPointer(string text, GameObject go, Vector3 offset,
												 Direction dir_to_point = Direction.RIGHT, bool do_animate = true)
	{
		// The caller owns the returned pointer and destroys it when its stage ends.
		GameObject tut_go = Instantiate(tutorial_pointer_fab);
		tut_go.transform.SetParent(Util.GetGUICanvas().transform, false);

		// Targets with a RectTransform are projected with the GUI camera and all others with the
		// main camera. The canvas position plus offset becomes the anchoredPosition; for example,
		// offset (0, 60, 0) with Direction.DOWN sits 60 units above the target, pointing down.
		Camera go_cam = go.GetComponent<RectTransform>() != null ? Util.GetGUICamera() : Camera.main;
		tut_go.GetComponent<RectTransform>().anchoredPosition = Util.WorldToCanvas(go_cam,
		                                                                           Util.GetGUICanvas().GetComponent<RectTransform>(),
		                                                                           go.transform.position)+offset;

		TutorialPointer tut_ptr = tut_go.GetComponent<TutorialPointer>();
		tut_ptr.Init(text, dir_to_point, do_animate);
		return tut_ptr;
	}

	private void UpdateTutorialPointer(TutorialPointer tut_ptr, GameObject go, Vector3 offset,
									   Direction dir_to_point, bool do_animate = true)
	{
		Camera go_cam = go.GetComponent<RectTransform>() != null ? Util.GetGUICamera() : Camera.main;
		tut_ptr.GetComponent<RectTransform>().anchoredPosition = Util.WorldToCanvas(go_cam,
		                                                                           Util.GetGUICanvas().GetComponent<RectTransform>(),
		                                                                           go.transform.position)+offset;

		// Re-projects the position on every call, but re-runs Init only when the direction
		// differs, reusing the pointer's current Text.
		if(dir_to_point != tut_ptr.GetDirection())
		{
			tut_ptr.Init(tut_ptr.GetComponent<Text>().text, dir_to_point, do_animate);
		}
	}

	private void UpdateTutorialPointer(TutorialPointer tut_ptr, GameObject go, Vector3 offset)
	{
		// Passes the pointer's current direction, so only the position changes.
		UpdateTutorialPointer(tut_ptr, go, offset, tut_ptr.GetDirection());
	}
}
