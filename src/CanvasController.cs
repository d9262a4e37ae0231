/*
 * Turns this GUI canvas into a world-space canvas sized to the screen divided by the root's scale,
 * then scales it by its camera's world units per pixel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasController : MonoBehaviour {
  void Start() {
    Rescale();
  }
  public void Rescale() { 
    GameObject root = GameObject.FindGameObjectWithTag("root");
    GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
    GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width / root.transform.lossyScale.x, Screen.height / root.transform.lossyScale.x);
    // An orthographic size of 9.6 on a 1920-pixel-tall screen gives 0.01 world units per pixel.
    float scale = GetComponent<Canvas>().worldCamera.orthographicSize * 2 / Screen.height;
    GetComponent<RectTransform>().localScale = new Vector3(scale, scale, scale);
    GetComponent<CanvasScaler>().dynamicPixelsPerUnit = 8f;
  }
}
