using UnityEngine;

/// <summary>
/// Velocity worked out from the change of position between frames, for objects moved by setting
/// their transform. Disabling it drops the history, so a jump while off is not read as motion.
/// </summary>
public class InferredVelocity : MonoBehaviour {

	Vector3 last_pos;
	bool has_last_pos;
	Vector2 velocity;

	void OnEnable () {
		has_last_pos = false;
		velocity = Vector2.zero;
	}

	void LateUpdate () {
		// A paused frame (no time passed) keeps the last estimate.
		if (has_last_pos && Time.deltaTime > 0) {
			velocity = (Vector2)(transform.position - last_pos) / Time.deltaTime;
		}
		last_pos = transform.position;
		has_last_pos = true;
	}

	public Vector2 GetInferredVelocity () {
		return velocity;
	}
}
