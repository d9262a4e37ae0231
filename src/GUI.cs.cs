using UnityEngine;
using UnityEngine.UI;

public class GUICanvas : MonoBehaviour {
  void Start() {
    GetComponent<Canvas>().worldCamera = Util.GetGUICamera();
  }
}

public class GUICamera : MonoBehaviour {
  void Start() {
    GetComponent<Camera>().orthographicSize = Screen.height / 100f / 2f;
  }
}
