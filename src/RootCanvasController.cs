/*
 * Makes the root canvas a world-space canvas sized to the screen in root-scaled units, and scales
 * it so one canvas unit matches the camera's pixels times the root scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class RootCanvasController : MonoBehaviour {
    
    void Start () {
        Rescale();
    }

    public void Rescale() {
        GameObject root_go = GameObject.FindGameObjectWithTag("root");
        GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        float root_scale = root_go.transform.lossyScale.x;
        GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width / root_scale, Screen.height / root_scale);
        // World height over screen pixels, times the root scale. With root scale 2, orthographic
        // size 5 and a 1000-pixel-high screen, the scale is 2 × 10 / 1000 = 0.02.
        float canvas_scale = root_go.transform.lossyScale.x * (GetComponent<Canvas>().worldCamera.orthographicSize * 2) / Screen.height;
        GetComponent<RectTransform>().localScale = new Vector3(canvas_scale, canvas_scale, canvas_scale);
        GetComponent<CanvasScaler>().dynamicPixelsPerUnit = 8f;
    }
}
