/*
 * Plays the yoyo's explosion and then lets the hidden body coast to rest. Start hides the sprite,
 * spawns and initializes a pooled explosion effect, kicks the string and notifies OnExplode
 * listeners; Update bleeds off turbo, FixedUpdate damps both velocity axes toward zero and moves
 * the body; OnDestroy clears the dropped flag.
 */
using UnityEngine;
using Lean;

namespace YoyoBodyStates {
    public class Explode : State {
        public const string state_name = "Explode";
        YoyoBody yoyo;

        void Start() {
            yoyo = gameObject.GetComponentInParent< YoyoBody >();

            yoyo.is_dropped = true;
            yoyo.GetComponent< AudioSource >().Stop();

            // Create yoyeffect
            yoyo.explosion_go = LeanPool.Spawn(yoyo.yoplosion_prefab);
            yoyo.explosion_go.transform.SetParent(transform.parent, false);
            yoyo.GetComponent<SpriteRenderer>().color = Color.clear;

            float intensity_x = 0f;
            ExplosionType explosion_type = GetComponentInParent< Blackboard >().Get("requested_explosion_type", ExplosionType.NONE_SPECIFIED);
            // && binds tighter than ||: intensity 1 for a normal explosion, or an unspecified one
            // below altitude 100; anything else gets 2.
            if(explosion_type == ExplosionType.NORMAL_EXPLOSION || explosion_type == ExplosionType.NONE_SPECIFIED && yoyo.last_altitude_reached < 100f)
                intensity_x = 1;
            else
                intensity_x = 2;

            yoyo.UnsetAura(false);

            yoyo.explosion_go.GetComponent<Yoplosion>().Init(
                GetComponentInParent<SpriteRenderer>().sprite, Util.GetGUICanvas(), intensity_x);

            // Random kick up and sideways: x in [-0.8, 0.8], y in [0.7, 1].
            yoyo.yoyo_string.ApplyImpulse(new Vector2(Random.Range(-0.8f, 0.8f), Random.Range(0.7f, 1f)));

            // Notify onlookers
            Util.CallIfNotNull(yoyo.OnExplode);
        }
        
        void Update() {
            if(yoyo.turbo.y > 0)
                yoyo.turbo = new Vector2(0, Mathf.Max(0, yoyo.turbo.y - 2 * Time.deltaTime * Util.time_scale));
        }

        void FixedUpdate() {
            // Gravity - Quick initially
            if(!Mathf.Approximately(Mathf.Abs(yoyo.velocity.y), 0f)) {
                // Step is the smaller of |vy| and |gravity| per scaled tick: with gravity -8 and a
                // 0.02 tick, vy 20 loses 0.16 while vy 5 loses 0.1, so slow speeds decay in
                // proportion.
                float dy = Mathf.Min(Mathf.Abs(yoyo.velocity.y) * Time.fixedDeltaTime * Util.time_scale, Mathf.Abs(yoyo.gravity.y) * Time.fixedDeltaTime * Util.time_scale);
                yoyo.velocity = yoyo.velocity + new Vector2(yoyo.gravity.x, Mathf.Sign(-yoyo.velocity.y) * dy);
            }

            // Velocity.x - Slow X off movement in case of impact
            if(!Mathf.Approximately(yoyo.velocity.x, 0f)) {
                // Horizontal speed decays toward zero by up to 8 / 1.25 per scaled second, without
                // crossing zero.
                float dx = Mathf.Min(Mathf.Abs(yoyo.velocity.x), 8f * Time.fixedDeltaTime * Util.time_scale / 1.25f);
                yoyo.velocity = new Vector2(yoyo.velocity.x - Mathf.Sign(yoyo.velocity.x) * dx, yoyo.velocity.y);
            }

            // Displacement runs at 85% of velocity plus turbo.
            yoyo.transform.localPosition += (Vector3)(yoyo.velocity + yoyo.turbo) * Time.fixedDeltaTime * Util.time_scale * 0.85f;
        }

        void OnDestroy() {
            yoyo.is_dropped = false;
        }
    }
}
