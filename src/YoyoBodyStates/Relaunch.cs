/*
 * Swings the yoyo around the loop for a relaunch. Start flags it launching, enables the trail,
 * pushes it out to a minimum distance from the loop and spawns a relaunch indicator on the GUI
 * canvas; each physics step rotates it at an altitude-dependent speed and retunes trail frequency
 * and audio pitch; OnDestroy despawns the indicator with the launch quality and restores the
 * trail.
 */
using UnityEngine;
using Lean;

namespace YoyoBodyStates {
    public class Relaunch : State {
        public const string state_name = "Relaunch";
        YoyoBody yoyo;
        YoyoLoop loop;
        
        int body_constraint_idx;

        GameObject root_go;
        GameObject relaunch_indicator_go;

        void Start() {
			root_go = Util.GetRoot();
            yoyo = gameObject.GetComponentInParent< YoyoBody >();
            loop = yoyo.yoyo_loop.GetComponent< YoyoLoop >();
            yoyo.is_launching = true;

            yoyo.GetComponent<SpriteTrail>().enabled = true;


            Vector3 dist_vector = loop.transform.position - yoyo.transform.position;
            Vector3 dist_norm = dist_vector.normalized;
            float dist = dist_vector.magnitude;
            float root_scale = root_go.transform.lossyScale.x;
            float min_dist = 0.675f * root_scale;

            // Will jump ahead only if the yoyo gets stuck behind.
            if(dist < min_dist) {
                // dist_norm points at the loop, so subtracting moves the yoyo away; e.g. root
                // scale 2 gives a minimum of 1.35, and dist 1.0 moves it 0.35 world, 0.175 local
                // units.
                yoyo.transform.localPosition -= dist_norm * ((min_dist - dist) / root_scale);
            }

            // Relaunch indicator FX
            relaunch_indicator_go = LeanPool.Spawn(yoyo.relaunch_indicator_fab);
            relaunch_indicator_go.transform.SetParent(Util.GetGUICanvas().transform, false);
            relaunch_indicator_go.GetComponent<RelaunchIndicator>().Init(yoyo.last_launch_rot_dir);
        }

        void FixedUpdate() {
            float max_alt = 700f;
            // Degrees per second, from 300 at altitude 0 to 700 at altitude 700 and above.
            float rot_vel = 300 + 400 * Mathf.Min(yoyo.last_altitude_reached / max_alt, 1f);
            yoyo.transform.RotateAround(loop.transform.position, Vector3.forward, yoyo.last_launch_rot_dir * rot_vel * Time.deltaTime);
            
            // Transform rotation overrides RotateAround; One needs to be set to zero!
            yoyo.transform.localRotation = Quaternion.identity;

            float fx = (rot_vel - 300f) / 600f;
            // fx spans 0 to 2/3, so frequency runs from 20 to about 36.7.
            yoyo.GetComponent<SpriteTrail>().frequency = 20 + 25 * fx;
            yoyo.GetComponent<AudioSource>().pitch = 0.8f + 0.2f * Mathf.Min(1f, Vector2.Angle(Vector2.left * (-yoyo.last_launch_rot_dir), loop.transform.position - yoyo.transform.position) / 180);
        }

        void OnDestroy() {
            yoyo.is_launching = false;
            relaunch_indicator_go.GetComponent<RelaunchIndicator>().PrettyDespawn(yoyo.last_launch_quality);

            yoyo.GetComponent<SpriteTrail>().enabled = false;
            yoyo.GetComponent<SpriteTrail>().frequency = 30;
        }
    }
}
