/*
 * Idles the yoyo body: its Start mutes the audio source and freezes the animator, with no
 * per-frame behavior.
 */
using UnityEngine;

namespace YoyoBodyStates {
	public class Nothing : State {
        public const string state_name = "Nothing";
        YoyoBody yoyo;

        void Start() {
            yoyo = gameObject.GetComponentInParent< YoyoBody >();

            yoyo.GetComponent< AudioSource >().volume = 0;
            yoyo.GetComponent<Animator>().speed = 0;
        }
    }
}
