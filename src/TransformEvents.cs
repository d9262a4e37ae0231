/*
 * Reports movement by polling. Each frame it compares the position with the last one seen, and if
 * it changed, it raises on_change_position with the old and new positions.
 */
using UnityEngine;

public class TransformEvents : MonoBehaviour {
	public delegate void OnChangePosition(Vector3 old_position, Vector3 new_position);

	public event OnChangePosition on_change_position;

	Vector3 last_position = new Vector3();

	// Use this for initialization
	void Start () {
		last_position = transform.position;
	}

	// Update is called once per frame
	void Update () {
		if (last_position != transform.position) {
			if (on_change_position != null) on_change_position(last_position, transform.position);
			last_position = transform.position;
		}
	}
}
