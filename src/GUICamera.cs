/*
 * Makes one world unit span 100 pixels: a 1080-pixel-high screen gives 5.4.
 */
using UnityEngine;

public class GUICamera : MonoBehaviour {
  void Start() {
    GetComponent<Camera>().orthographicSize = Screen.height / 100f / 2f;
  }
}
