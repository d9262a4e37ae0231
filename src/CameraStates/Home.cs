/*
 * Moves the camera boom vertically with the yoyo, never below the current checkpoint's home
 * height, and hands the camera to Chase once the yoyo's state machine enters "Fly". The
 * state-change listener added in Awake is removed in OnDestroy.
 */
using UnityEngine;

namespace CameraStates {
	// After the initial cut, land sets this as cam's state. On bless, reset() sets this as the cam's state.
	public class Home : MonoBehaviour {
		GameObject boom_go;
		YoyoBody yoyo;
		Vector3 boom_start_pos;
		GameObject root_go;
		float target_y;
		
		void Awake() {
			boom_go = gameObject.transform.parent.gameObject;
			GetComponentInParent<Follower>().to_follow = Util.GetYoyoBody().gameObject;

			yoyo = Util.GetYoyoBody();
			root_go = Util.GetRoot();

			boom_go.GetComponent<InferredVelocity>().enabled = true;
			boom_start_pos = boom_go.transform.position;

			// Read once, so this floor does not follow later checkpoint changes.
			target_y = Camera.main.GetComponentInParent<CameraController>().GetHomePosForCurrentCheckpoint().y;

			yoyo.GetComponent<StateMachine>().OnChangeState += OnChangeStateListener;
		}

		void FixedUpdate() {
			if (yoyo == null)
				return;

			float vy_sign = Mathf.Sign(yoyo.velocity.y);
			float abs_vy = Mathf.Abs(yoyo.velocity.y);

			// Sign times magnitude is just velocity.y; e.g. vy 10, root scale 2, time scale 1 and
			// a 0.02 step move the boom up 0.4 units.
			boom_go.transform.localPosition += new Vector3(0, vy_sign * abs_vy, 0) * root_go.transform.lossyScale.x * Util.time_scale * Time.fixedDeltaTime;

			// Do not let camera go below home position.
			boom_go.transform.position = new Vector3(boom_go.transform.position.x, Mathf.Max(target_y, boom_go.transform.position.y), boom_go.transform.position.z);
		}

		void OnDestroy() {
			if (yoyo == null)
				return;

			yoyo.GetComponent<StateMachine>().OnChangeState -= OnChangeStateListener;
		}

		private void OnChangeStateListener(string nv, string ov) {
			if (nv == "Fly") {
				GetComponentInParent<StateMachine>().SetState< Chase >();
			}
		}
	}
}
