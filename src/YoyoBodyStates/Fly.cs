using UnityEngine;
using Lean;

namespace YoyoBodyStates {
    public class Fly : State {
		// Yoyo
		YoyoBody yoyo;
		float steer_start_time = -1f;

		// For clean Recenter
		bool is_recentering = false;
		Vector3 recenter_start_pos;

		GameObject root_go;

		// States: (i) Turbo (ii) Normal (iii) Out of root (elevator)
		bool is_finale;

        void Start() {
			root_go = Util.GetRoot();
			yoyo = gameObject.GetComponentInParent<YoyoBody>();
            
            yoyo.is_flying = true;
			// Both subscriptions made here are removed in OnDestroy.
			yoyo.OnEnterZone += EnterZone;

			yoyo.transform.localRotation = Quaternion.identity;

            yoyo.GetComponent<AudioSource>().volume = 0.1f;
            yoyo.GetComponent<Animator>().speed = 1;

            Util.OnChangeTimeScale += ChangeTimeScaleListener;
        }

        void StartDive() {
            WorldObject checkpoint = yoyo.world.FindNearestCheckpoint(yoyo.transform.localPosition, -1, true);
            // Altitude is measured from the nearest checkpoint below, converted to layer 0. A null
            // checkpoint here would throw.
            yoyo.last_altitude_reached = yoyo.transform.localPosition.y - World.LayerToLayerTransform(checkpoint.layer, 0, checkpoint.position.y);
            yoyo.abs_last_altitude_reached = yoyo.GetAbsoluteAltitude();
            FindObjectOfType<AltitudeMarker>().SetAltitude(yoyo.abs_last_altitude_reached, yoyo.times_caught);
                
            // Setting the state destroys this component, so nothing should follow this call.
            yoyo.GetComponent<StateMachine>().SetState<YoyoBodyStates.Dive>();
        }

        public void EnterZone(int zone_id, int prior_zone_id) { }

        void Update() {
			// Only happen while not paused.
			if(Time.timeScale == 0)
				return;

            // Control hangar
			if(PPTouchKit.GetTouches().Count > 0 && !is_recentering && Util.time_scale == 1) {
                // Steering only runs with a touch, while not recentering, and at normal time
                // scale.
                float touch_x = Camera.main.ScreenToWorldPoint(PPTouchKit.GetTouches()[0].position).x;

                // The yoyo recenters to match the touch. This is verified here.
				// But note that it won't work consistently with a mouse.
                if(!Mathf.Approximately(yoyo.transform.position.x, touch_x)) {
                    float xvel_base = 1.75f;
                    // For a time_scale of 0.8 or above, the divisor is capped at 1, so xvel stays
                    // 1.75.
                    float xvel = xvel_base / Mathf.Min(1f, Util.time_scale * 1.25f); // slows steer on turbo
                    float lerp_time = 0.125f;
					if(steer_start_time == -1f) {
						steer_start_time = Time.time;
						yoyo.is_steering = true;
					}
                    // Steer speed ramps from 0 to full over 0.125 s after the touch begins.
                    xvel *= Mathf.Min((Time.time - steer_start_time)/lerp_time, 1f);

                    // 0.125f screenwidths is the distance where the yoyo perfectly meets the touch coordinates.
                    if(Mathf.Abs(touch_x - yoyo.transform.position.x) / Util.GetRootScale() < 0.125f) {
                        // Inside 0.125 root-scaled units, speed falls off linearly. At 0.0625 it
                        // drops by 0.875, and at 0 by the full 1.75.
                        xvel -= xvel_base * (1f - Mathf.Abs(touch_x - yoyo.transform.position.x) / Util.GetRootScale() / 0.125f);
                    }

                    int direction = (yoyo.transform.position.x < touch_x) ? 1 : -1;

					// HM: (eb) Allows contra-steer immediately after bump.
                    if(Time.time - yoyo.last_bump_time > 0.25f || direction == yoyo.last_bump_direction) {
                        if(direction == 1) {
                            yoyo.velocity = new Vector2(xvel, yoyo.velocity.y);
                        }
                        else {
                            yoyo.velocity = new Vector2(-xvel, yoyo.velocity.y);
                        }
                    }
                }
            }
            else {
				// Releasing the touch ends steering, restores a 0.04 slow-motion time scale to 1,
				// and caps drift at ±1.75.
				steer_start_time = -1;
				if(Util.time_scale == 0.04f) {
                    Util.time_scale = 1f;
                }

				yoyo.is_steering = false;
            	yoyo.velocity = new Vector2(Mathf.Clamp(yoyo.velocity.x, -1.75f, 1.75f), yoyo.velocity.y);
            }

            // Turbo deceleration
            if(yoyo.turbo.y > 0)
                yoyo.turbo = new Vector2(0, Mathf.Max(0, yoyo.turbo.y - 11 * Time.deltaTime * Util.time_scale));
        }

        void FixedUpdate() {
            // HM: When game is paused, don't calculate inter-frame physics. This prevents some interpolation artifacts from showing up, like the head tracking off yoyo position.
            if(Util.time_scale <= 0) {
                return;
            }

            // The slowdown checks the x velocity from before this step's gravity.
            Vector2 prev_v = yoyo.velocity;

            // Fall
            // Downwards acceleration. Gravity doesn't act when recording/exploding against a turbo frame.
            if(!Input.GetKey("b") && Mathf.Approximately(yoyo.turbo.y, 0) && !is_finale)
                // Gravity doesn't scale with root, but it does scale with time scale.
                yoyo.velocity = yoyo.velocity + yoyo.gravity * Time.fixedDeltaTime * Util.time_scale;

            // Body propulsion
            if(yoyo.remaining_propulsion_time > 0) {
                // Don't propel while boosting from bloc.
                if(Mathf.Approximately(yoyo.turbo.y, 0))
                    yoyo.velocity += new Vector2(0f, yoyo.propulsion * Time.fixedDeltaTime * Util.time_scale);
                // Propulsion time runs out even while turbo blocks the thrust.
                yoyo.remaining_propulsion_time -= Time.fixedDeltaTime * Util.time_scale;
            }

            // Velocity.x slowdown
			if(!Mathf.Approximately(Mathf.Abs(prev_v.x), 0f)) {
                // Horizontal drift decays by up to 8 / (time_scale × 1.25) per second, without
                // crossing zero.
                float dx = Mathf.Min(Mathf.Abs(yoyo.velocity.x), (8f ) * Time.fixedDeltaTime / (Util.time_scale * 1.25f));
                yoyo.velocity = new Vector2(yoyo.velocity.x - Mathf.Sign(yoyo.velocity.x) * dx, yoyo.velocity.y);
            }

            if(!yoyo.has_achieved_minimum) {
                if(transform.position.y > yoyo.catch_height)
                    yoyo.has_achieved_minimum = true;
            }

            // Set in position
			yoyo.transform.localPosition += (Vector3)(yoyo.velocity + yoyo.turbo) * Time.fixedDeltaTime * Util.time_scale;

            // Start dive when speed returns (if not finale)
            if(yoyo.velocity.y + yoyo.turbo.y < 0 && !is_finale) {
                StartDive();
            }

            // Buff turbo boosts
            if(!yoyo.HasAura() && yoyo.turbo.y > 0) {
                yoyo.SetAura();
                Camera.main.GetComponentInParent< CameraController >().StartShake();
            }
            else if(yoyo.HasAura() && yoyo.turbo.y <= 0) {
                yoyo.UnsetAura(false);
                Camera.main.GetComponentInParent< CameraController >().StopShake();
            }
        }

        private void ChangeTimeScaleListener(float nv, float ov) {
            // Slow motion below 1 means a slow spin. A time scale of 1 or more means a fast spin.
            if(nv < 1f) {
                yoyo.SetSpinSpeed(SpinSpeed.SLOW);
            }
            else {
                yoyo.SetSpinSpeed(SpinSpeed.FAST);
            }
        }

        void OnDestroy() {
            if(yoyo != null) {
                yoyo.is_flying = false;
                yoyo.OnEnterZone -= EnterZone;
            }

            // Camera.main can be null during teardown.
            if(Camera.main != null) {
                Camera.main.GetComponentInParent< CameraController >().StopShake();
			}

            Util.OnChangeTimeScale -= ChangeTimeScaleListener;
        }
    }
}
