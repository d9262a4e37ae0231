/*
 * Runs the yoyo's catch: Start marks it catching, slows its spin, enables the trail, sends it
 * straight down at an altitude-dependent speed and attaches pooled slow FX; each physics step then
 * moves it by velocity alone; OnDestroy undoes these and leaves the slow FX fading under the root.
 */
using UnityEngine;
using Lean;

namespace YoyoBodyStates {
    public class Catch : State {
        YoyoBody yoyo;
        GameObject root_go;

        void Start() {
            yoyo = gameObject.GetComponentInParent< YoyoBody >();
            root_go = Util.GetRoot();

            yoyo.is_catching = true;

            yoyo.SetSpinSpeed(SpinSpeed.SLOW);
            yoyo.GetComponent< SpriteTrail >().enabled = true;

            float max_alt = 700f;
            float vel_at_zero_alt = -20f;
            float vel_at_max_alt = -50f;
            // Speed scales linearly from -20 at altitude 0 to -50 at 700 and above; e.g. altitude
            // 350 gives -20 + (-30 × 0.5) = -35.
            float catch_vel_y = vel_at_zero_alt + (vel_at_max_alt - vel_at_zero_alt) * Mathf.Min(yoyo.last_altitude_reached / max_alt, 1f);
            yoyo.velocity = new Vector2(0f, catch_vel_y);
            yoyo.fg_fx_go.GetComponent< fgFX >().FadeOutAndDisable();

            // Slow FX
            yoyo.slow_fx_go = LeanPool.Spawn(yoyo.slow_fx_prefab);
            yoyo.slow_fx_go.GetComponent<FadeSpriteIn>().Reset();
            yoyo.slow_fx_go.GetComponent<FadeAndDespawnSprite>().Reset();
            // Passing false keeps the pooled object's local transform values, now relative to the
            // yoyo.
            yoyo.slow_fx_go.transform.SetParent(yoyo.transform, false);
        }

        void FixedUpdate() {
            // No z forces!
            // No gravity!!
            yoyo.transform.localPosition += (Vector3)yoyo.velocity * Time.fixedDeltaTime * Util.time_scale;
        }

        void OnDestroy() {
            yoyo.is_catching = false;

            yoyo.UnsetAura(true);

            // Slow FX. Moves FX into root so it can stay around after the yoyo has been hidden.
            if(yoyo.slow_fx_go != null) {
                yoyo.slow_fx_go.transform.SetParent(root_go.transform);
                yoyo.slow_fx_go.GetComponent<FadeAndDespawnSprite>().StartFade();
            }

            yoyo.velocity = Vector2.zero;
            yoyo.GetComponent< SpriteTrail >().enabled = false;

            yoyo.fg_fx_go.GetComponent< fgFX >().Reset();
        }
    }
}
