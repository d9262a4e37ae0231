/*
 * Resets the yoyo body before a launch: Start zeroes motion and propulsion, restores gravity to
 * -8, moves it level to its home position, and clears aura, camera shake, explosion, trail, slow
 * and foreground FX before stopping the spin.
 */
using UnityEngine;
using Lean;

namespace YoyoBodyStates {
    public class PreSpin : State {
        public const string state_name = "PreSpin";
        // I am the pivot for the string to spin.
        YoyoBody yoyo;

        void Start() {
            yoyo = gameObject.GetComponentInParent< YoyoBody >();
            
            yoyo.is_launching = true;

            yoyo.velocity = Vector2.zero;
            yoyo.turbo = Vector2.zero;
            yoyo.gravity = new Vector2(0, -8f);
            yoyo.last_altitude_reached = 0f;
            yoyo.remaining_propulsion_time = 0f;

            yoyo.is_gold_buffed = false;

            yoyo.transform.position = yoyo.GetHomePos(); // home position
            yoyo.transform.rotation = Quaternion.Euler(0f, 0f, 0f); // Make sure yoyo is horizontal.

            yoyo.UnsetAura(true);
            Camera.main.GetComponentInParent< CameraController >().StopShake();
			yoyo.ClearExplosion();
            
            yoyo.GetComponent< SpriteTrail >().Clear();
            yoyo.GetComponent< SpriteTrail >().enabled = false;

            // The pooled slow FX is despawned only while it is still active; Catch's OnDestroy may
            // already have set it fading under the root.
            if(yoyo.slow_fx_go != null && yoyo.slow_fx_go.activeInHierarchy) {
                LeanPool.Despawn(yoyo.slow_fx_go, 0f);
            }

            // End FX
            yoyo.fg_fx_go.GetComponent< fgFX >().Reset();

            yoyo.SetSpinSpeed(SpinSpeed.STOP);
        }
    }
}
