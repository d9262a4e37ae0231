/*
 * Each frame, moves this object toward to_follow on the enabled axes, stepping by the target's
 * offset in this object's own space with each axis capped at max_vel. With max_vel 0.5 and the
 * target 2 units to the right, it moves 0.5 that frame. The step is not scaled by frame time.
 */
using UnityEngine;

public class RealFollower : MonoBehaviour {

    public Transform to_follow;
    public float max_vel;
    public bool x_follow;
    public bool y_follow;

    private void Update () {
        Vector3 to_follow_local = transform.InverseTransformPoint(to_follow.position);
        if (x_follow == true) {
            transform.localPosition = transform.localPosition + new Vector3(Mathf.Clamp(to_follow_local.x, -max_vel, max_vel), 0);
        }
        if (y_follow == true) {
            transform.localPosition = transform.localPosition + new Vector3(0, Mathf.Clamp(to_follow_local.y, -max_vel, max_vel));
        }
    }
}
