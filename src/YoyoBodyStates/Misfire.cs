using UnityEngine;
using Lean;

namespace YoyoBodyStates {
    public class Misfire : State {
        YoyoBody yoyo;
        YoyoLoop loop;
        VerletSystem verlet;

        void Start() {
            yoyo = gameObject.GetComponentInParent< YoyoBody >();
            loop = yoyo.yoyo_loop.GetComponent< YoyoLoop >();
            verlet = loop.yoyo_string.verlet;

            // Play clipboard audio
            Util.GetRoot().GetComponent< AudioPlayer >().Play(loop.audio_provider.Get("failed_launch"), 1f, ChannelNames.unaffected, false, false);

            // Remove constraint
            if(loop.body_constraint_idx != -1) {
                verlet.RemovePinConstraint(loop.body_constraint_idx);
                loop.body_constraint_idx = -1; // Informs, and cues changing to Drop state.
            }

            verlet.OnAfterStep += AfterStepListener;

            // Wait a delay, then launch the retry overlay
            PlayScreen play_screen = GameObject.Find("play_root").GetComponent< PlayScreen >();
            // Retry is delayed 1 s plus any stored clipboard_delay. It only runs if the body is
            // still alive, and the delay is then cleared.
            play_screen.GetComponent< FunctionScheduler >().CallDelayed(delegate() {
                // Retry
                if(yoyo.is_alive) {
                    Util.SetPause(true);
                    play_screen.LaunchRetryOverlay();
                    yoyo.GetComponent<Blackboard>().Set("clipboard_delay", 0f);
                }
            }, 1f + yoyo.GetComponent<Blackboard>().Get("clipboard_delay", 0f));
        }

        void Update() {
			// HM: This could bypass checkpoint rectifications, as set by the truncation step. The end goal here is:
			// Drop when CG touches the ground.
            WorldObject ground_checkpoint = yoyo.world.FindNearestCheckpoint(yoyo.transform.localPosition, 0, true);

            if(yoyo.transform.position.y <= ground_checkpoint.go.transform.position.y + yoyo.yoyo_radius) {
                Drop();
            }
        }

        void AfterStepListener() {
            // After each verlet step, the body follows the string's tail particle.
            yoyo.transform.position = yoyo.yoyo_string.GetTailParticle().pos;
        }

        void Drop() {
            yoyo.GetComponent< StateMachine >().SetState< Drop >();
        }

        void OnDestroy() {
            // The listener is detached so the verlet system stops calling a destroyed state.
            if(verlet != null) {
                verlet.OnAfterStep -= AfterStepListener;
            }
        }
    }
}
