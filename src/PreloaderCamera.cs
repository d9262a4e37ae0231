/*
 * Points a camera at a private 32x32 render texture and renders single views of given objects.
 * PreloadGO places the camera 0.5 units above the object, looking down at it, and OnDestroy
 * releases the texture.
 */
using UnityEngine;

public class PreloaderCamera : MonoBehaviour {
  public Camera activeCamera;
  private RenderTexture _rt;
  
  void Awake() {
    _rt = new RenderTexture(32, 32, 24);
    _rt.Create();
    activeCamera.targetTexture = _rt;
  }
  void OnDestroy() {
    _rt.Release();
  }
  public void PreloadGO(GameObject obj) {
    Vector3 pos = obj.transform.position;
    pos.y += 0.5f;
    activeCamera.transform.position = pos;
    activeCamera.transform.LookAt(obj.transform.position);
    activeCamera.Render();
  }
}
