/*
 * Keeps the gameplay root scaled to the largest whole multiple of a 160×240 point world that fits
 * the screen, and sizes the orthographic camera so one world unit spans 100 screen pixels. It also
 * shakes the child camera by moving its local position, either as a fading burst or continuously
 * until stopped. Helpers convert the view and the bottom GUI panel into root-local measures used
 * to place the view on checkpoints. RescaleRoot runs at Start and again whenever the screen size
 * changes.
 */
using System.Collections;
using UnityEngine;

/**
 * A component attached to the camera object to control it.
 */
public class CameraController : MonoBehaviour {

  /**
   * The Base width of the world in 'points'
   */
  int base_width = 160;

  /**
   * The base height of the world in 'points'
   */
  int base_height = 240;

  /* the current width of the ortho cam */
  int current_width;
  
  /* the current height of the ortho cam */
  int current_height;
  
  /* the highest factor of base_width/base_height that fits the screen */
  int current_scale;

  /* the camera object */
  public Camera cam;

  /* the four corners of the bottom panel GUI */
  Vector3[] bottom_panel_corners = new Vector3[4];

  void Start() {
    cam = gameObject.GetComponentInChildren<Camera>();
    RescaleRoot();
  }

  void Update() {
    // A window resize or rotation changes Screen size and triggers a rescale on the next frame.
    if (current_height != Screen.height || current_width != Screen.width) {
      RescaleRoot();
    }
  }

  bool is_shaking = false;
  bool is_shaking_continuous = false;

  public void StartShake() {
    is_shaking_continuous = true;
    StartCoroutine("DoShakeContinuous");
  }

  public void StopShake() {
    is_shaking_continuous = false;
  }

  public void Shake(float duration = 0.5f) {
    // A momentary shake is ignored while any shake runs, because the momentary and continuous
    // coroutines both set is_shaking.
    if (is_shaking) return;
    StartCoroutine("DoShakeMomentary", duration);
  }

  IEnumerator DoShakeMomentary(float duration) {

    is_shaking = true;

    float shake_start_time = Time.unscaledTime;
    float max_intensity = 0.35f;
    // Unscaled time and unscaled waits keep the shake at full speed while Unity's time scale is
    // lowered. The offset updates about every 2/60 s.
    while (Time.unscaledTime - shake_start_time < duration) {
      float t = (Time.unscaledTime - shake_start_time) / duration;
      // Intensity eases from 0.35 down to 0 over the duration. Halfway through, SmoothStep gives
      // 0.175.
      float intensity = Mathf.SmoothStep(max_intensity, 0f, t);
      Vector2 offset = intensity * Random.insideUnitCircle;
      // Horizontal jitter is scaled by 0.75 and vertical jitter by 0.5. The z value comes from
      // this controller's own transform, not the camera's.
      cam.transform.localPosition = new Vector3(offset.x * 0.75f, offset.y * 0.5f, transform.localPosition.z);
      yield return Util.WaitForUnscaledSeconds(2f / 60f);
    }

    // Recentres the camera and clears the flag so later shakes can start.
    cam.transform.localPosition = Vector3.zero;
    is_shaking = false;
  }

  IEnumerator DoShakeContinuous() {
    is_shaking = true;

    float max_intensity = 0.125f;
    while (is_shaking_continuous) {
      // While paused the camera stays centred, but the loop keeps running until StopShake clears
      // is_shaking_continuous.
      if (Util.is_paused) { 
        cam.transform.localPosition = Vector3.zero;
      } else { 
        Vector2 offset = max_intensity * Random.insideUnitCircle;
        cam.transform.localPosition = new Vector3(offset.x * 0.75f, offset.y * 0.5f, transform.localPosition.z);
      }
      yield return Util.WaitForUnscaledSeconds(2f/60f);
    }

    cam.transform.localPosition = Vector3.zero;
    is_shaking = false;
  }

  public Vector2 GetWorldDimensions() {
    float height = cam.orthographicSize * 2f;
    float width = height * cam.aspect;
    return new Vector2(width, height);
  }

  /**
   * returns the bottom-most world y coordinate available for gameplay.
   */
  public float GetUsableViewBottom() { 
    GameObject root_go = Util.GetRoot();
    float scale = root_go.transform.lossyScale.x;
    Util.GetGUICanvas().transform.FindChild("bottom_panel").GetComponent<RectTransform>().GetWorldCorners(bottom_panel_corners);
    // World height of the bottom panel, taken from its lower-left (index 0) and upper-right (index
    // 2) corners.
    float raw_height = bottom_panel_corners[2].y - bottom_panel_corners[0].y;
    // Measured from the view centre in root-local units: go down half the usable height, then back
    // up half the panel height. For example, a view of 19.2, a panel of 2 and a root scale of 6
    // give -1.433 + 0.167 ≈ -1.27.
    return -GetUsableViewHeight() * 0.5f + raw_height * 0.5f / scale;
  }

  public float GetUsableViewHeight() { 
    GameObject root_go = Util.GetRoot();
    float scale = root_go.transform.lossyScale.x;
    float top = cam.ViewportToWorldPoint(new Vector3(0, 1, 0)).y;
    float bot = cam.ViewportToWorldPoint(new Vector3(0, 0, 0)).y;
    float raw_height = top - bot;
    Util.GetGUICanvas().transform.FindChild("bottom_panel").GetComponent<RectTransform>().GetWorldCorners(bottom_panel_corners);
    float gui_height = bottom_panel_corners[2].y - bottom_panel_corners[0].y;
    // Dividing by the root's scale turns the world-unit difference into the root's local units.
    return (raw_height - gui_height) / scale;
  }

  public Vector3 GetHomePosForCurrentCheckpoint() { 
    float usable_bottom = GetUsableViewBottom();

    World world = Util.GetYoyoBody().world;
    // Uses the checkpoint nearest the yoyo's local position. With none found, the home position
    // stays at y = 0.
    WorldObject wo = world.FindNearestCheckpoint((Vector2) Util.GetYoyoBody().transform.localPosition, 0, true);
    float ypos = 0f;
    if (wo != null) {
      // The checkpoint's height above the usable bottom is mapped from its layer to layer 0, then
      // multiplied by the root scale to get world units.
      ypos = World.LayerToLayerTransform(wo.layer, 0, wo.position.y - usable_bottom) * Util.GetRootScale();
    }
    return new Vector3(0f, ypos);
  }

  public void VisitCheckpoint(int checkpoint_idx) { 
    // Stores the target checkpoint on this object's Blackboard before switching its StateMachine
    // to the VisitCheckpoint state.
    GetComponent<Blackboard>().Set("checkpoint_to_visit", Util.GetYoyoBody().world.GetCheckpoint(checkpoint_idx));
    GetComponent<StateMachine>().SetState<CameraStates.VisitCheckpoint>();
  }

  void RescaleRoot() { 
    current_width = Screen.width;
    current_height = Screen.height;

    // Integer division picks the largest whole factor that fits both axes. For example, 1080×1920
    // gives min(6, 8) = 6, and a screen under 160 or 240 pixels on either axis gives 0.
    current_scale = Mathf.Min(
      Mathf.FloorToInt(Screen.width / base_width),
      Mathf.FloorToInt(Screen.height / base_height)
    );

    GameObject root_go = Util.GetRoot();
    root_go.transform.localScale = new Vector3(current_scale, current_scale, current_scale);
    // The view is Screen.height / 100 world units tall, so 1920 pixels give an orthographic size
    // of 9.6.
    cam.orthographicSize = current_height / 100f / 2;
  }
}
