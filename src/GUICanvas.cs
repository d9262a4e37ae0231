/*
 * Points its Canvas at the GUI camera from Util when it starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUICanvas : MonoBehaviour {
  void Start() {
    GetComponent<Canvas>().worldCamera = Util.GetGUICamera();
  }
}
