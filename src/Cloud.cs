/*
 * Moves a cloud at constant velocity each physics step. When x leaves -1.9 to 1.9, it is wrapped
 * back into range and its height re-randomised within 0.225 of the starting y.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {
  public Vector2 velocity;
  Vector3 start_pos;

  void Start() {
    start_pos = transform.localPosition;
  }

  void FixedUpdate() {
    transform.localPosition += (Vector3) velocity * Time.fixedDeltaTime;
    if (!Util.IsInRange(transform.localPosition.x, -1.9f, 1.9f)) { 
      // z is reset to 0 on every wrap.
      transform.localPosition = new Vector3(Util.Wrap(transform.localPosition.x, -1.9f, 1.9f), start_pos.y + Random.Range(-0.225f, 0.225f), 0);
    }
  }
}
