/*
 * Yoyo state that moves the parent yoyo body by its velocity plus turbo on each physics step. It
 * turns an aura and a camera shake on or off depending on whether turbo points upward.
 */
using UnityEngine;

namespace YoyoBodyStates {

    public class Uncontrolled : State {

        private YoyoBody yoyo;
        private bool is_recentering = false;
        private Vector3 recenter_start_pos;
        private GameObject root_go;
        private bool is_finale = false;
        private float steer_start_time = -1;

        void Start() {
            root_go = Util.GetRoot();
            yoyo = base.gameObject.GetComponentInParent<YoyoBody>();
        }

        void Update() {
            if (Time.timeScale == 0) {
                return;
            }
        }

        void FixedUpdate() {
            // Skipping at a zero or negative game time scale freezes the yoyo in place.
            if (Util.time_scale <= 0) {
                return;
            }
            // For example, velocity plus turbo of (0,4) with a 0.02 s step and scale 1 moves the
            // body 0.08 units up.
            yoyo.transform.localPosition += (Vector3)(yoyo.velocity + yoyo.turbo) * Time.fixedDeltaTime * Util.time_scale;
            
            // Both branches check the current aura state, so the aura and shake change only on
            // transitions rather than every step.
            if (!yoyo.HasAura() && yoyo.turbo.y > 0) {
                yoyo.SetAura();
                Camera.main.GetComponentInParent<CameraController>().StartShake();
            } else if (yoyo.HasAura() && yoyo.turbo.y <= 0) {
                yoyo.UnsetAura(false);
                Camera.main.GetComponentInParent<CameraController>().StopShake();
            }
        }

        void OnDestroy() { }
    }
}
