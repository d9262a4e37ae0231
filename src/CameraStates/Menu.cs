/*
 * Resets the camera boom to x and y zero, keeping its z, and centers the child camera on it.
 */
using UnityEngine;

namespace CameraStates {
	public class Menu : MonoBehaviour {
		// HM: Boom
		private GameObject boom_go;

		private void Start() {
			boom_go = gameObject.transform.parent.gameObject;
			boom_go.transform.position = new Vector3(0f, 0, boom_go.transform.position.z);
			boom_go.GetComponentInChildren<Camera>().transform.localPosition = new Vector3(0f, 0f, 0f);
		}
	}
}
