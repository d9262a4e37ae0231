/*
 * Handles the throw after the yoyo is grabbed. Dragging moves the head pin to the touch point, and
 * releasing the held touch judges the throw from the averaged velocity at the string's tail.
 * OnPointerUp only records the outcome in do_launch. The next Update then removes the head pin and
 * either moves both state machines to Fly, or shows a NO_GOOD rating and drops into Misfire and
 * Drop.
 */
using UnityEngine;
using System.Collections.Generic;

namespace YoyoLoopStates {
  public class InitialLaunch : State {
		YoyoBody yoyo;
		YoyoString yoyo_string;
    YoyoLoop loop;
    GameObject root_go;
    VerletSystem verlet;

    /// <summary>
    /// -1 while undecided, 1 for a good throw and 0 for a weak one; OnPointerUp sets it.
    /// </summary>
    int do_launch = -1;
    private void Start () {
			loop = gameObject.GetComponentInParent<YoyoLoop>();
			yoyo = loop.yoyo_body;
			yoyo_string = loop.yoyo_string;
      verlet = yoyo_string.verlet;
      root_go = Util.GetRoot();
      yoyo.has_achieved_minimum = false;
      Util.time_scale = 1;
      loop.transform.rotation = Quaternion.identity;
      if (loop.body_constraint_idx != -1) {
        verlet.RemovePinConstraint(loop.body_constraint_idx);
        loop.body_constraint_idx = -1;
      }
    }
    private void Update () {
      loop.PositionRelativeToBody();
      if (do_launch != -1) {

        if (loop.constraint_idx != -1) {
          verlet.RemovePinConstraint(loop.constraint_idx);
          loop.constraint_idx = -1;
        }
        if (do_launch==1) {
          yoyo.GetComponent<StateMachine>().SetState<YoyoBodyStates.Fly>();
          GetComponentInParent<StateMachine>().SetState<YoyoLoopStates.Fly>();
        } else {
          // FAIL
          GameObject catch_rating_go = Lean.LeanPool.Spawn(yoyo.catch_rating_spawner_fab);
          catch_rating_go.transform.SetParent(Util.GetGUICanvas().transform, false);
          Vector2 spawn_point = RectTransformUtility.WorldToScreenPoint(Camera.main, transform.position);
          catch_rating_go.GetComponent<CatchRatingSpawner>().Init(spawn_point, CatchRatingID.NO_GOOD, 0);

          // The weak-throw reminder is shown once per profile, and only after tutorial step 3 has
          // been reached.
          if (!Util.GetProfile().data.has_been_reminded_about_throw_strength && (int)Util.GetProfile().data.last_tut_step >= 3) {
            FindObjectOfType<Scientist>().Say("How you launch is up to you, but weak throws won't go anywhere.", 5f);
            yoyo.GetComponent<Blackboard>().Set<float>("clipboard_delay", 3f);
            Util.GetProfile().data.has_been_reminded_about_throw_strength = true;
            Util.GetProfile().Save();
          }

          yoyo.GetComponent<StateMachine>().SetState<YoyoBodyStates.Misfire>();
					GetComponentInParent<StateMachine>().SetState<Drop>();
        }
      }
    }
    public override void OnPointerDrag () {
      List<TKTouch> touches = PPTouchKit.GetTouches();
      if (touches.Count <= 0) return;
      Vector3 screen_world_pos = loop.main_camera.ScreenToWorldPoint(touches[0].position);
      verlet.GetPinConstraint(loop.constraint_idx).pos = screen_world_pos;
    }
    public override void OnPointerUp (TKTouch touch) {
      if (loop.touch!=touch) return;

      if (!loop.is_held) return;
      loop.is_held = false;

      // Averages the tail particle with the particles at string_indices.y minus one and minus two,
      // then divides by the root scale so the thresholds below are in unscaled units.
      Vector2 tail_vel = yoyo_string.GetTailParticle().vel +
        yoyo_string.verlet.GetParticle((int)yoyo_string.string_indices.y - 1).vel  +
        yoyo_string.verlet.GetParticle((int)loop.yoyo_string.string_indices.y - 2).vel;
      tail_vel /= 3;
      Vector2 real_vel = tail_vel / root_go.transform.lossyScale.x;

      float min_acceptable_vel = 6;

      float min_forced_vel = 11;
      float max_forced_vel = 22;

			// A throw of at least 6 upward counts. Its y is then clamped to 11..22, so 8 becomes
			// 11, 30 becomes 22 and 15 stays 15; x is kept.
			if (real_vel.y >= min_acceptable_vel) {
        real_vel = new Vector2(real_vel.x, Mathf.Max(min_forced_vel, real_vel.y));
        real_vel = new Vector2(real_vel.x, Mathf.Min(real_vel.y, max_forced_vel));
        yoyo.velocity = real_vel;
        yoyo.last_launch_vel = real_vel.y;
        // Gives rotation direction 1 when the loop is left of the yoyo and -1 otherwise; Catch
        // uses it for the relaunch direction.
        if (loop.transform.position.x < yoyo.transform.position.x) yoyo.last_launch_rot_dir = 1;
        else yoyo.last_launch_rot_dir = -1;
        do_launch = 1;
      } else do_launch = 0;
    }
  }
}
