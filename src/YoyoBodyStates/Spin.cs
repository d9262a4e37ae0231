/*
 * Yoyo state that flags a launch in progress on the parent yoyo body and sets it spinning fast.
 * After each verlet step, it moves the body to the string's tail particle. Destroying the state
 * clears the flag and removes the listener.
 */
using UnityEngine;

namespace YoyoBodyStates {

    public class Spin : State {
        public const string state_name = "Spin";

        private YoyoBody yoyo;

        // Use this for initialization
        private void Start() {
            yoyo = base.gameObject.GetComponentInParent<YoyoBody>();
            yoyo.is_launching = true;
            yoyo.launch_idx++;
            // Lowers the audio volume 0.15 seconds later, but only if the yoyo is still alive by
            // then.
            Util.GetRoot().GetComponent<FunctionScheduler>().CallDelayed(() => { if (yoyo.is_alive) { yoyo.GetComponent<AudioSource>().volume = 0.1f; } }, 0.15f);

            yoyo.SetSpinSpeed(SpinSpeed.FAST);
            yoyo.yoyo_string.verlet.OnAfterStep += AfterStepListener;
            // The launch time is recorded only while the highest active checkpoint has index 0.
            if (((CheckpointData)yoyo.world.FindHighestActiveCheckpoint().data).idx == 0) {
                yoyo.initial_launch_time = Time.unscaledTime;
            }

            if ((Util.GetProfile().IsAdGoldBuffActive())) {
                yoyo.is_gold_buffed = true;
            }
        }

        private void AfterStepListener() {
            yoyo.transform.position = yoyo.yoyo_string.GetTailParticle().pos;
        }

        private void OnDestroy() {
            yoyo.is_launching = false;
            // Unsubscribing stops the verlet event from calling into this destroyed state.
            yoyo.yoyo_string.verlet.OnAfterStep -= AfterStepListener;
        }
    }

}
