using UnityEngine;
using Lean;

namespace YoyoBodyStates {
    // Shakes the screen while diving.
    public class Dive : State {
        YoyoBody yoyo;
        float dive_vel = -35f;

		// For Recenter
		bool is_recentering = false;
		bool has_recentered = false;
		Vector3 recenter_start_pos;

		GameObject root_go;

		// For explicit has-exited indicator.
		bool is_exit_scheduled;

        /// <summary>
        /// Entering a dive restores normal time scale and fast spin.
        /// </summary>
        void Start() {
			root_go = Util.GetRoot();
            yoyo = gameObject.GetComponentInParent< YoyoBody >();

            Util.time_scale = 1f;
            yoyo.SetSpinSpeed(SpinSpeed.FAST);
        }

		void Update() {
			// HM: A recentering step that shifts the body in a way that feels prettier.
			// It is designed in order to avoid an abrupt shift, but also to take place early on the catch.
			// In the old version, the recentering was done over the Y axis. Now it is done over the X axis, which feels more appropriate.
			if(!has_recentered) {
				Vector3 pos = yoyo.transform.position;

				// This runs on the first frame only. Any leftover turbo is folded into velocity so
				// the dive keeps that speed, and turbo is cleared.
				if(!is_recentering) {
					is_recentering = true;
					recenter_start_pos = pos;

					yoyo.velocity = new Vector2(0f, yoyo.velocity.y + yoyo.turbo.y);
					yoyo.turbo = Vector2.zero;
				}

				// d grows as the body falls below its start. After 1.5 units of drop, d reaches 1
				// and x has slid to 0. Lerp clamps d, so x never overshoots.
				float d = (recenter_start_pos.y - pos.y) / 1.5f;
				yoyo.transform.position = new Vector3(Mathf.Lerp(recenter_start_pos.x, 0f, d), yoyo.transform.position.y, yoyo.transform.position.z);

				has_recentered = (d >= 1f);
			}
		}

        void FixedUpdate() {
            // Buff and shake screen at high speed
            if(!yoyo.HasAura() && yoyo.velocity.y < dive_vel + 10f) {
                yoyo.SetAura();
                Camera.main.GetComponentInParent< CameraController >().StartShake();
            }

            // Horizontal speed is dropped and vertical speed eases toward -35 at about half the
            // gap per second.
            yoyo.velocity = Vector2.Lerp(new Vector2(0f, yoyo.velocity.y), new Vector2(0f, dive_vel), Time.fixedDeltaTime / 2f);

            yoyo.transform.localPosition += (Vector3)yoyo.velocity * Time.fixedDeltaTime * Util.time_scale;

            // Am I returning? Is root's positioning affected?
            float root_scale = root_go.transform.lossyScale.x;
            World world = yoyo.world;
            WorldObject checkpoint = world.FindNearestCheckpoint(yoyo.transform.localPosition, -1, true);
            if(checkpoint != null) {
                // (abs) Good approx meters to end
                float ground_y = Camera.main.GetComponentInParent< CameraController >().GetHomePosForCurrentCheckpoint().y;
                float cam_height_above_ground = Mathf.Abs(Camera.main.transform.position.y - (ground_y + 0.01f * root_scale));
                // This is the estimated time until the camera reaches the ground, used to pull the
                // head's x to 0 at a steady rate. A zero vertical speed makes it infinite, and
                // then the pull is zero.
                float remaining_ttr = cam_height_above_ground / (Mathf.Abs(yoyo.velocity.y) * root_scale);

                // (cata) Catapulting the head toward center, meaning the catch should take place near center.
                Vector2 head_pos = yoyo.yoyo_string.GetHeadParticle().pos;
                float df = head_pos.x / remaining_ttr;
                yoyo.yoyo_string.GetHeadParticle().pos = new Vector2(
                    head_pos.x - (df * Time.deltaTime), yoyo.yoyo_string.GetHeadParticle().pos.y);

                // (esc) Is it time yet? Is yoyo about to escape?
                float frame_dist = Mathf.Abs(yoyo.velocity.y * root_scale * Time.fixedDeltaTime);
                // The exit fires when the camera is within two frames of travel above the ground.
                // It only fires while the verlet integration is running.
                if(Camera.main.transform.position.y <= ground_y + 2f * frame_dist && yoyo.yoyo_string.verlet.is_integration_enabled)
                    // Must be done in late update!
                    is_exit_scheduled = true; 
            }
        }

		/// <summary>
		/// State swaps happen in LateUpdate, after this frame's physics. The camera goes Home
		/// first, then the body and loop switch to Catch.
		/// </summary>
		void LateUpdate() {
			if(is_exit_scheduled) {
				Camera.main.GetComponentInParent< StateMachine >().SetState< CameraStates.Home >();
				yoyo.GetComponent< StateMachine >().SetState< YoyoBodyStates.Catch >();
				yoyo.yoyo_loop.GetComponent< StateMachine >().SetState< YoyoLoopStates.Catch >();
			}
		}

        void OnDestroy() {
            // During scene teardown Camera.main may already be gone.
            if(Camera.main == null)
                return;
                
            CameraController camera_controller = Camera.main.GetComponentInParent< CameraController >();
            camera_controller.StopShake();

            // The head's x is put back to centre, undoing the catapult pull.
            yoyo.yoyo_string.GetHeadParticle().pos = new Vector2( 0f, yoyo.yoyo_string.GetHeadParticle().pos.y );
        }
    }
}
