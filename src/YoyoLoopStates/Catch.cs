/*
 * Runs the catch phase of the yoyo loop. It holds the yoyo in view until the camera settles on the
 * current checkpoint's home position, then shows a shrinking circle, slows time and waits for a
 * tap. A tap only sets a flag, and Update performs the catch on the next frame: it pins the string
 * head, scores the catch by the yoyo's distance from the nearest checkpoint and switches the body
 * to Relaunch. Releasing the same touch either misfires into Drop or relaunches into Fly,
 * restoring normal time. OnDestroy loosens the string and undoes the length limit set in Start.
 */
using UnityEngine;
using System.Collections.Generic;

namespace YoyoLoopStates {
  public class Catch : State {
    YoyoBody yoyo;
    YoyoLoop loop;
    bool is_caught = false;
		bool try_to_catch = false;
    bool is_camera_in_position = false;
    GameObject diminishing_circle_go;
    GameObject root_go;
    VerletSystem verlet;
		Dictionary<float, CatchRating> catch_ratings = new Dictionary<float, CatchRating>();
    CatchRating this_catch_rating;
    private void Start () {
      root_go = Util.GetRoot();
      loop = gameObject.GetComponentInParent<YoyoLoop>();
      yoyo = loop.yoyo_body;
      verlet = loop.yoyo_string.verlet;
      verlet.OnAfterStep += AfterStepListener;

      // Only the three closest ratings carry a relaunch multiplier above the default 1, and
      // OnPointerUp applies it to the relaunch velocity.
      catch_ratings[1.5f] = new CatchRating(CatchRatingID.CATCH_RATING_0, "Ok", 100);
      catch_ratings[1f] = new CatchRating(CatchRatingID.CATCH_RATING_1, "Wow", 200);
			catch_ratings[0.5f] = new CatchRating(CatchRatingID.CATCH_RATING_2, "Cool", 300, 1.05f);
      catch_ratings[0.35f] = new CatchRating(CatchRatingID.CATCH_RATING_3, "Awesome", 500, 1.10f);
			catch_ratings[0.25f] = new CatchRating(CatchRatingID.CATCH_RATING_4, "Godlike", 800, 1.20f);
      yoyo.yoyo_string.verlet.EnableIntegration(false, false);
			// Limits the string to 98% of its length during the catch; OnDestroy widens the limit
			// to 125%.
			yoyo.yoyo_string.GetLengthLimiter().distance = yoyo.yoyo_string.GetLength()*0.98f;
		}
    private void MakeCatchable() {
      diminishing_circle_go = Instantiate(loop.diminishing_circle_fab);
      diminishing_circle_go.transform.SetParent(loop.transform, false);
      diminishing_circle_go.GetComponent<DiminishingCircle>().on_pointer_down += (TKTouch touch) => {
        OnPointerDown(touch);
      };
      yoyo.yoyo_string.MakeRigid();
      // Slow motion while the player aims the tap; OnPointerUp sets the scale back to 1 on both
      // outcomes.
      Util.time_scale = 0.05f;
    }
    private void Update () {
      if (!is_camera_in_position) {
        // Waits until the camera is at, or within 0.01 units above, the checkpoint's home height;
        // until then nothing else in Update runs.
        if (Camera.main.GetComponentInParent<CameraController>().GetHomePosForCurrentCheckpoint().y >= Camera.main.GetComponentInParent<CameraController>().transform.position.y - 0.01f) {
          is_camera_in_position = true;
          MakeCatchable();
        } else return;
      }

			if (try_to_catch) {
        // try_to_catch stays set, so a tap made while the yoyo is not alive is retried on each
        // later frame.
        if (!yoyo.is_alive) return;
				try_to_catch = false;
				// Adds a head pin only if none exists, so OnPointerUp has exactly one pin to
				// remove.
				if (loop.constraint_idx == -1) {
					loop.constraint_idx = verlet.AddConstraint(new PinConstraint(loop.yoyo_string.GetHeadParticle(), loop.yoyo_string.GetHeadParticle().pos));
				}
        TriggerCatchFX();
        yoyo.times_caught++;
				is_caught = true;
				yoyo.GetComponent<StateMachine>().SetState<YoyoBodyStates.Relaunch>();
			}
    }
    private void LateUpdate() {
      if (is_caught) return;
      if (is_camera_in_position) SetAppropriateRadius();
    }
    private void SetAppropriateRadius() {
      World world = yoyo.world;
      WorldObject checkpoint = world.FindNearestCheckpoint(yoyo.transform.localPosition);
      if (checkpoint == null) return;
      float checkpoint_y = checkpoint.go.transform.position.y;
      float intended_catch_y = yoyo.catch_height * root_go.transform.localScale.x;
      // Radius is the height above the checkpoint relative to the intended catch height: 0.4 at
      // exactly that height, 0.2 at half of it, and 0 at the checkpoint.
      diminishing_circle_go.GetComponent<DiminishingCircle>().SetRadius(0.4f*Mathf.Abs(yoyo.transform.position.y - checkpoint_y)/intended_catch_y);
    }
    private void FixedUpdate() {
      float cam_height = Screen.height/100f;
      // Lowest y the yoyo may reach before the camera arrives: home y plus half of
      // Screen.height/100, minus the string length and a small margin scaled by the root.
      float allowed_y = Camera.main.GetComponentInParent<CameraController>().GetHomePosForCurrentCheckpoint().y + cam_height*0.5f - yoyo.yoyo_string.GetLength() - 0.25f * Util.GetRootScale();
      if (yoyo.transform.position.y <= allowed_y && !is_camera_in_position) {
        // Applies only while the camera is still moving, and lifts y up to allowed_y.
        yoyo.transform.position = new Vector3(yoyo.transform.position.x, Mathf.Max(yoyo.transform.position.y, allowed_y), yoyo.transform.position.z);
      }
      if (loop.body_constraint_idx != -1) verlet.GetPinConstraint(loop.body_constraint_idx).pos = yoyo.transform.position;
			loop.yoyo_string.StepRigidity();
    }
    private void AfterStepListener() {
      loop.PositionRelativeToBody();
    }
    void TriggerCatchFX () {
      World world = yoyo.world;
      WorldObject checkpoint = world.FindNearestCheckpoint(yoyo.transform.localPosition);
      Vector3 localised_checkpoint_pos = yoyo.transform.InverseTransformPoint(checkpoint.go.transform.position);
      float distance_from_ground = Mathf.Abs(localised_checkpoint_pos.y);
      var keys = new List<float>(catch_ratings.Keys);
      // When the keys enumerate in the order they were added (largest first), FindLast yields the
      // smallest threshold above the distance. For example, a distance of 0.4 matches 1.5, 1 and
      // 0.5, giving 0.5 (Cool). No match returns 0, which means a distance of 1.5 or more and
      // falls back to Ok.
      float matched_key = keys.FindLast(key => distance_from_ground < key);
      if (matched_key==0) matched_key = 1.5f;
      this_catch_rating = catch_ratings[matched_key];
      AudioClip rating_sound;
      // 1.5 gets sound 0, 1 and 0.5 get sound 1, and 0.35 and 0.25 get sound 2.
      if (matched_key>=1.25f) rating_sound = loop.catch_sound_0;
			else if (matched_key>=0.5f) rating_sound = loop.catch_sound_1;
			else rating_sound = loop.catch_sound_2;
      root_go.GetComponent<AudioPlayer>().Play(loop.catch_sound, 1, ChannelNames.unaffected);
      root_go.GetComponent<AudioPlayer>().Play(rating_sound, 1, ChannelNames.unaffected);
			// Points scale with the last altitude up to 200, then stay at full value: Cool (300)
			// at altitude 100 gives 150. Altitude 0 gives 0, which the next line raises to 1.
			int value = (int)(catch_ratings[matched_key].value*Mathf.Min(yoyo.last_altitude_reached/200f, 1));
      value = Mathf.Max(1, value);
      GameObject catch_rating_go = Lean.LeanPool.Spawn(yoyo.catch_rating_spawner_fab);
      catch_rating_go.transform.SetParent(Util.GetGUICanvas().transform, false);
      Vector2 spawn_point = RectTransformUtility.WorldToScreenPoint(Camera.main, transform.position);
      catch_rating_go.GetComponent<CatchRatingSpawner>().Init(spawn_point, this_catch_rating, value);
      GameObject.FindGameObjectWithTag("scene_root").GetComponent<PointsStorage>().AddPoints(value);

      diminishing_circle_go.transform.SetParent(root_go.transform, true);
      diminishing_circle_go.GetComponent<DiminishingCircle>().PrettyDestroy();
      yoyo.Squirt(false, yoyo.last_launch_rot_dir*Vector2.right);
		}
    /// <summary>
    /// Only records the touch and flags the attempt; Update performs the catch.
    /// </summary>
    public override void OnPointerDown (TKTouch touch) {
      if (is_caught) return;
      if (!is_camera_in_position) return;
      loop.touch = touch;
      try_to_catch = true;
    }
    public override void OnPointerUp (TKTouch touch) {
      if (loop.touch!=touch) return;
      if (!is_caught) return;

      if (loop.constraint_idx != -1) {
        verlet.RemovePinConstraint(loop.constraint_idx);
        loop.constraint_idx = -1;
      }
			yoyo.last_launch_quality = yoyo.GetProjectedLaunchQuality();
      // A quality below 0.58 drops the yoyo instead of relaunching it.
      if (yoyo.last_launch_quality < 0.58f) {
        yoyo.GetComponent<StateMachine>().SetState<YoyoBodyStates.Misfire>();
				GetComponentInParent<StateMachine>().SetState<Drop>();
      } else {
				Vector3 relativePos = yoyo.transform.position - new Vector3(loop.transform.position.x, loop.transform.position.y, 0);

				// The angle from +x to the loop-to-yoyo offset is normalised to 0..360 and then
				// turned 90 degrees, so the launch is perpendicular to that offset. For a yoyo
				// straight to the right of the loop, angle_2 is 90, and with last_launch_rot_dir 1
				// the launch points up.
				float angle_1 = Util.AngleSigned(new Vector3(1, 0, 0), relativePos, Vector3.forward);
				if (angle_1 < 0) angle_1 = 360 + angle_1;
				float angle_2 = (angle_1+90);
				if (angle_2 > 360) {
					angle_2 %= 360;
				}

        float max_progressive_launch_vel = 37; // How much the next launch will be allowed to go
        float gravity = yoyo.gravity.y;
        float desired_altitude = yoyo.last_altitude_reached*1.35f * yoyo.last_launch_quality;
				// Speed whose ballistic rise against the negative gravity.y reaches
				// desired_altitude, from v squared = 2|g|h.
				float gross_vel = Mathf.Sqrt(-2*gravity*desired_altitude); // Needed vel at release
        float chosen_vel = Mathf.Min(max_progressive_launch_vel, gross_vel);

        // When the cap of 37 cuts the speed, propulsion equal to the gravity's magnitude makes up
        // the shortfall. With gravity.y -10 and a desired altitude of 100: gross is about 44.7,
        // chosen is 37, the capped rise is 68.45 m over 3.7 s, and the remaining 31.55 m gives
        // about 0.85 s of propulsion.
        if (chosen_vel < gross_vel) {
          float propulsion_for_time = -chosen_vel/yoyo.gravity.y;
          float travelled_dis_from_propulsion_dur = (chosen_vel*propulsion_for_time + 0.5f*yoyo.gravity.y*propulsion_for_time*propulsion_for_time) ;
          float remaining_dis = desired_altitude - travelled_dis_from_propulsion_dur;
          float remaining_dur = remaining_dis / chosen_vel;
					yoyo.propulsion = -yoyo.gravity.y;
					yoyo.remaining_propulsion_time = remaining_dur;
				}
        Vector3 launch_vel = Quaternion.AngleAxis(angle_2, Vector3.forward) * (Vector3)new Vector2(yoyo.last_launch_rot_dir * chosen_vel, 0);
        yoyo.velocity = launch_vel;
				// The rating multiplier changes only the velocity; last_launch_vel below keeps the
				// unmultiplied launch y.
				yoyo.velocity *= this_catch_rating.relaunch_multi;
				float cap = 3;
        // Horizontal speed is clamped to 3 in either direction; vertical speed is not.
        yoyo.velocity = new Vector2(Mathf.Clamp(yoyo.velocity.x, -cap, cap), yoyo.velocity.y);
				yoyo.last_launch_vel = launch_vel.y;
        if (yoyo.last_launch_quality > 0.9f) yoyo.turbo = new Vector2(0, 10);
        yoyo.SetSpinSpeed(SpinSpeed.FAST);
        // The analytics label is cp_ plus the nearest checkpoint's idx on EARTH, and cp_void
        // elsewhere.
        string checkpoint_label = "cp_";
        if (yoyo.world.world_id == WorldID.EARTH) {
          WorldObject checkpoint = yoyo.world.FindNearestCheckpoint(yoyo.transform.localPosition);
          checkpoint_label += ((CheckpointData)checkpoint.data).idx;
        } else {
          checkpoint_label += "void";
        }
        BRARELORAnalytics.Relaunch(checkpoint_label);
        GetComponentInParent<StateMachine>().SetState<YoyoLoopStates.Fly>();
        yoyo.GetComponent<StateMachine>().SetState<YoyoBodyStates.Fly>();
			}
      Util.time_scale = 1;
      yoyo.is_catching = false;
    }
    private void OnDestroy() {
      if (diminishing_circle_go != null) Destroy(diminishing_circle_go);
      // Undoes the rigid string and the 98% limit: the string goes limp and the limit becomes 125%
      // of its length.
      loop.yoyo_string.MakeLimp();
      loop.yoyo_string.GetLengthLimiter().distance = loop.yoyo_string.GetLength()*1.25f;
      if (verlet != null) verlet.OnAfterStep -= AfterStepListener;
    }
  }
}
