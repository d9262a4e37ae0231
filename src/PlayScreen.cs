/*
 * Runs the play screen's HUD and game-flow glue: Start wires the countdown, the yoyo's state
 * machine, the yoyo reset event, and the pause and change-direction buttons, and each handler
 * updates the HUD, the overlay or the countdown. At most one overlay exists at a time, held in
 * overlay_menu_go; a retry overlay named "retry_overlay" cannot be toggled away by pause. The
 * countdown stays paused until the yoyo loop is grabbed, and it pauses again on explosion or
 * reset. The timeout handler and the explode handler share a local flag, so a timeout explosion is
 * not also logged as a crash. Screenshots for climax_screenshot_rt are taken when a new altitude
 * is reached or just before a timeout while the yoyo is still climbing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using DG.Tweening;

public class PlayScreen : MonoBehaviour
{
	public Canvas gui_canvas;
	public GameObject pause_overlay_fab;
	public Button pause_button;
	public Button change_direction_button;
	public Countdown countdown;
	public TricksDisplay tricks_display;
	public PointsStorage points_storage;
	public Scientist scientist;
	public World world;
	public AudioMixer mixer;
	public PPSocial pp_social;
	public DebugPanel debug_panel;
	public AltitudeMarker altitude_marker;

	/// <summary>
	/// Null while no overlay is shown; after GameObject.Destroy, Unity's null comparison treats it
	/// as null again once the destruction has taken effect.
	/// </summary>
	private GameObject overlay_menu_go = null;
	private GameObject root_go;
	private RenderTexture climax_screenshot_rt;

	private void Start()
	{
		root_go = Util.GetRoot();
		pp_social = root_go.GetComponent<PPSocial>();
		// Integer division by the root scale, then doubled: a 1920-pixel-wide screen at scale 2
		// gives 1920/2*2 = 1920, and at scale 3 gives 640*2 = 1280.
		climax_screenshot_rt = new RenderTexture(Screen.width / (int)Util.GetRootScale() * 2, Screen.height / (int)Util.GetRootScale() * 2, 0, RenderTextureFormat.ARGB32);

		Util.OnChangeTimeScale += OnChangeTimeScaleListener;

		Camera.main.GetComponentInParent<StateMachine>().SetState<CameraStates.Init>();

		VerletSystem verlet = GetComponent<VerletSystem>();
		YoyoBody yoyo_body = Util.GetYoyoBody();

		bool timeout_explosion = false;
		countdown.OnTimeout += () =>
		{
			timeout_explosion = true;
			yoyo_body.transform.GetComponentInParent<Yoyo>().Explode(ExplosionType.NORMAL_EXPLOSION);
			BRARELORAnalytics.YoyoExplode("timeout", Util.GetYoyoBody().abs_last_altitude_reached, points_storage.GetNumPoints());
		};

		// for taking the climax screenshot
		float time_of_last_pre_explode_screen = -1;
		countdown.OnTick += delegate(float nv, float ov)
		{
			// The condition holds when there are 2 seconds or less left, no shot has been taken
			// yet, and the yoyo is rising above its best altitude. For example, a tick to 1.8 s
			// while climbing past the record takes one shot, and later ticks skip.
			if (nv <= 2 && time_of_last_pre_explode_screen == -1 && Util.GetYoyoBody().velocity.y > 0 &&
			    Util.GetYoyoBody().GetCurrentAltitude() > altitude_marker.GetBestAltitude())
			{
				StartCoroutine(TakeScreenshots());
				time_of_last_pre_explode_screen = nv;
			}
			// If the time goes up, for example after a refill, the screenshot check is re-armed.
			if (nv > ov)
			{
				time_of_last_pre_explode_screen = -1;
			}
		};

		// HACKHACK the countdown is something we should configure from code, but it's easier in the editor, hence this
		countdown.Pause(true);
		yoyo_body.yoyo_loop.GetComponent<YoyoLoop>().on_grab += delegate
		{
			countdown.Pause(false);
		};

		// hack hack hacky
		yoyo_body.GetComponent<StateMachine>().OnChangeState += delegate(string nv, string ov)
		{
			// The nv != ov guard stops a repeated Explode notification from scheduling a second
			// overlay or posting scores again.
			if (nv == "Explode" && nv != ov)
			{
				countdown.Pause(true);
				// open the overlay
				if (overlay_menu_go == null)
				{
					// The retry overlay waits 1 second plus any "clipboard_delay" stored on the
					// blackboard. The stored delay is then cleared, so it applies to this one
					// explosion only.
					GetComponent<FunctionScheduler>().CallDelayed(() => LaunchRetryOverlay(), 1 + yoyo_body.GetComponent<Blackboard>().Get("clipboard_delay", 0f));
					yoyo_body.GetComponent<Blackboard>().Set("clipboard_delay", 0f);
				}

				// post score stuff
				PostLeaderboardScores(false);
				// analytics
				if (!timeout_explosion)
				{
					BRARELORAnalytics.YoyoExplode("crash", Util.GetYoyoBody().abs_last_altitude_reached, points_storage.GetNumPoints());
				}
				timeout_explosion = false;
				time_of_last_pre_explode_screen = -1;
			}

			// The change-direction button shows only in the Relaunch state. Its x scale is the
			// negated last launch direction, so the arrow points the way a click would switch to.
			if (nv == "Relaunch")
			{
				change_direction_button.transform.parent.gameObject.SetActive(true);
				change_direction_button.transform.localScale = new Vector3(-Util.GetYoyoBody().last_launch_rot_dir, 1, 1);
			}
			else
			{
				change_direction_button.transform.parent.gameObject.SetActive(false);
			}
		};

		// reset and rerun the tutorial
		yoyo_body.transform.GetComponentInParent<Yoyo>().OnReset += delegate(int checkpoint_idx)
		{
			points_storage.Reset();
			tricks_display.Reset();
			world.DeactivateCheckpoints();
			altitude_marker.Reset();

			// is_active is set on the cast value, which is then assigned back to wo.data, so the
			// change holds even if CheckpointData is a value type.
			WorldObject wo = world.GetCheckpoint(checkpoint_idx);
			CheckpointData cpd = (CheckpointData)wo.data;
			cpd.is_active = true;
			wo.data = cpd;
			// The checkpoint's object may not exist; in that case only its data is marked active.
			if (wo.go != null && wo.go.GetComponent<Checkpoint>() != null)
			{
				wo.go.GetComponent<Checkpoint>().SetActive(true);
			}

			// The timer goes back to 120 and stays paused until the next grab resumes it through
			// the on_grab handler.
			countdown.SetTime(120);
			countdown.Pause(true);

			Util.time_scale = 1;
			// The tutorial starts two fixed timesteps later, after the reset has settled.
			Util.GetRoot().GetComponent<FunctionScheduler>().CallDelayed(delegate
			{
				StartCoroutine(GetComponent<TutorialRunner>().RunTutorial());
			}, Time.fixedDeltaTime * 2);

			// reset cam
			Camera.main.GetComponentInParent<StateMachine>().SetState<CameraStates.Init>();

			yoyo_body.world.ResetSpawnAlgo();

			Util.GetYoyoBody().world.enabled = true;
		};

		altitude_marker.on_reach_new_altitude += OnReachNewAltitudeListener;

		pause_button.onClick.AddListener(delegate
		{
			OnClickPauseListener();
		});
		root_go.GetComponent<KeyEvents>().AddListener(KeyCode.Escape, OnWantToPauseListener, 0f);

		change_direction_button.onClick.AddListener(delegate
		{
			int dir = -Util.GetYoyoBody().last_launch_rot_dir;

			RelaunchIndicator relaunch_indicator = FindObjectOfType<RelaunchIndicator>();
			relaunch_indicator.Init(dir);
			Util.GetYoyoBody().last_launch_rot_dir = dir;

			// flip self
			Vector3 old_scale = change_direction_button.transform.localScale;
			change_direction_button.transform.localScale = new Vector3(-old_scale.x, 1, 1);
		});
	}

	private void OnDestroy()
	{
		// Unsubscribing the static event stops a destroyed screen from receiving later time-scale
		// changes.
		Util.OnChangeTimeScale -= OnChangeTimeScaleListener;
		root_go.GetComponent<KeyEvents>().RemoveListener(KeyCode.Escape, OnWantToPauseListener, 0f);
		climax_screenshot_rt.Release();
	}

	public void LaunchRetryOverlay()
	{
		// Returns early if any overlay exists, whether pause or retry.
		if (overlay_menu_go)
		{
			return;
		}

		overlay_menu_go = GameObject.Instantiate(pause_overlay_fab);
		overlay_menu_go.transform.SetParent(gui_canvas.transform, false);
		overlay_menu_go.name = "retry_overlay";

		overlay_menu_go.GetComponent<PlayScreenOverlayMenu>().InitTimeout(root_go.GetComponent<AudioProvider>(), mixer, points_storage.GetNumPoints());
	}

	public bool TogglePauseOverlay()
	{
		// The retry overlay cannot be closed by pausing, so this returns true at once.
		if (overlay_menu_go != null && overlay_menu_go.name == "retry_overlay")
		{
			return true;
		}

		if (overlay_menu_go == null)
		{
			overlay_menu_go = GameObject.Instantiate(pause_overlay_fab);
			overlay_menu_go.transform.SetParent(gui_canvas.transform, false);
			overlay_menu_go.GetComponent<PlayScreenOverlayMenu>().InitPause(root_go.GetComponent<AudioProvider>(), mixer);
		}
		else
		{
			GameObject.Destroy(overlay_menu_go);
		}

		// Returns the global pause flag, which this method does not set itself.
		return Util.is_paused;
	}

	public PlayScreenOverlayMenu GetOverlayMenu()
	{
		if (overlay_menu_go != null)
		{
			return overlay_menu_go.GetComponent<PlayScreenOverlayMenu>();
		}
		return null;
	}

	public RenderTexture GetClimaxScreenshot()
	{
		return climax_screenshot_rt;
	}

	private void OnChangeTimeScaleListener(float nv, float ov)
	{
		if (nv < 1)
		{
			GetComponent<VerletSystem>().EnableIntegration(false, true);
		}
		else
		{
			GetComponent<VerletSystem>().EnableIntegration(true, !Util.GetYoyoBody().is_boosting);
		}
	}

	private void PostLeaderboardScores(bool level_complete)
	{
		if (Util.GetProfile().IsSocialEnabled())
		{
			// Posts to the two leaderboards only when social is enabled; the altitude is truncated
			// to an int.
			pp_social.PostLeaderboardScore(points_storage.GetNumPoints(), "gems");
			pp_social.PostLeaderboardScore((int)altitude_marker.GetBestAltitude(), "altitude");
		}
	}

	private void FixedUpdate()
	{
		bool is_debug_mode = Util.GetProfile().GetIsDebugMode();
		bool is_debug_panel_active = debug_panel.gameObject.activeSelf;
		// The panel is toggled only when its active state differs from the profile's debug flag.
		if (!is_debug_panel_active && is_debug_mode)
		{
			debug_panel.gameObject.SetActive(true);
		}
		else if (is_debug_panel_active && !is_debug_mode)
		{
			debug_panel.gameObject.SetActive(false);
		}
	}

	private void OnClickPauseListener()
	{
		// Pause requests are ignored while the yoyo is dead or the scene is transitioning.
		if (!Util.GetYoyoBody().is_alive || root_go.GetComponent<SceneManager>().is_transitioning)
		{
			return;
		}

		TogglePauseOverlay();
	}

	private bool OnWantToPauseListener()
	{
		// Escape returns false without pausing while the tutorial captures taps or a "blocker"
		// child is under the GUI canvas.
		if (GetComponent<TutorialRunner>().tap_capturer != null || // HACKHACK tutorial fries our keypresses
			(Util.GetGUICanvas().transform.FindChild("blocker") != null)) // HACKHACK somehow a blocker manages to stay
		{
			return false;
		}

		OnClickPauseListener();
		return true;
	}

	private void OnReachNewAltitudeListener(float altitude)
	{
		StartCoroutine(TakeScreenshots());
	}

	private IEnumerator TakeScreenshots()
	{
		yield return new WaitForSeconds(0.5f);
		// Waiting for the end of the frame lets the camera render into the texture without
		// disturbing that frame's normal render.
		yield return new WaitForEndOfFrame();
		// HACKHACK this requires a duplicate render
		Camera.main.targetTexture = climax_screenshot_rt;
		RenderTexture.active = climax_screenshot_rt;
		Camera.main.Render();
		// Both targets are cleared so the main camera goes back to rendering to the screen. Each
		// capture overwrites the last.
		RenderTexture.active = null;
		Camera.main.targetTexture = null;
	}
}
