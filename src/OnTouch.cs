/*
 * Turns each touch into pointer messages on the 2D collider under it, casting the ray through this
 * object's camera. The object hit when a touch begins is remembered, so that OnPointerUpAsButton
 * is sent only when the touch ends on that same object.
 */
using UnityEngine;

class OnTouch : MonoBehaviour {
	private GameObject lastHitObject;
	private Vector3 last_mouse_pos;

	void Start() {
	}

	void Update() {
	  for (int i = 0; i < Input.touchCount; i++) {
		Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.GetTouch (i).position);
		RaycastHit2D hit = Physics2D.GetRayIntersection(ray);
		if (hit) {
			GameObject thisHitObject = hit.transform.gameObject;
			if (Input.GetTouch(i).phase == TouchPhase.Began) {
			    lastHitObject = thisHitObject;
			    thisHitObject.SendMessage("OnPointerDown");
			}
			
			if (Input.GetTouch(i).phase == TouchPhase.Ended) {
			    if (lastHitObject == thisHitObject) {
					thisHitObject.SendMessage("OnPointerUpAsButton");
			    }
			    thisHitObject.SendMessage("OnPointerUp");
				lastHitObject = null;
			}
		} else if (Input.GetTouch(i).phase == TouchPhase.Ended) {
			// A touch that ends off every collider ends its press too.
			lastHitObject = null;
		}
	  }
	}
 
}
