/*
 * Puts the yoyo into the dropped condition: Start flags it dropped, silences its audio, stops its
 * spin and triggers an explosion through the parent Yoyo; OnDestroy clears the flag when the body
 * still exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lean;


namespace YoyoBodyStates {
    public class Drop : State {
        YoyoBody yoyo;

        void Start() {
            yoyo = gameObject.GetComponentInParent< YoyoBody >();

            yoyo.is_dropped = true;
            yoyo.GetComponent< AudioSource >().Stop();

            yoyo.SetSpinSpeed(SpinSpeed.STOP);

            // Explosion in place
            yoyo.GetComponentInParent< Yoyo >().Explode(ExplosionType.NONE_SPECIFIED);
        }

        IEnumerator WaitAndReset(){
            yield return new WaitForSeconds(3f);
            yoyo.transform.parent.GetComponent< Yoyo >().Reset(0);
        }

        void OnDestroy() {
            if(yoyo != null)
                yoyo.is_dropped = false;
        }
    }
}
