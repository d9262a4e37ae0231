// Stand-in for UnityEngine's UI module (Canvas, CanvasGroup, RenderMode, RectTransformUtility; the engine is not here): nothing is drawn, screen-space canvases are laid over the screen as Unity drives them.
namespace UnityEngine {
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour {
        [SerializeField] RenderMode m_RenderMode;
        [SerializeField] Camera m_Camera;
        public RenderMode renderMode { get => m_RenderMode; set { m_RenderMode = value; Drive(); } }
        public Camera worldCamera { get => m_Camera; set { m_Camera = value; Drive(); } }
        [field: SerializeField] public int sortingOrder { get; set; }
        [field: SerializeField] public float planeDistance { get; set; } = 100;

        // The camera that sees this canvas: none (screen pixels) for overlay.
        internal Camera eventCamera => renderMode == RenderMode.ScreenSpaceOverlay || (renderMode == RenderMode.ScreenSpaceCamera && m_Camera == null) ? null
            : m_Camera != null ? m_Camera : Camera.main;

        internal static Canvas Root(Transform t) {
            Canvas r = null;
            for (; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null && c.isActiveAndEnabled) r = c; }
            return r;
        }
        internal static Canvas Nearest(Transform t) {
            for (; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null && c.isActiveAndEnabled) return c; }
            return null;
        }

        void OnEnable() => Drive();
        void LateUpdate() => Drive();

        // A root screen-space canvas covers the screen: overlay in pixels, camera mode planeDistance in front of the camera.
        void Drive() {
            var rt = transform as RectTransform;
            if (rt == null || renderMode == RenderMode.WorldSpace || Root(transform.parent) != null) return;
            var cam = eventCamera;
            // The scale uses orthographicSize for every camera, perspective ones too. Unity sizes
            // a camera-mode canvas to the camera's view at planeDistance, so a perspective camera
            // gives a different size here than in Unity.
            float s = cam == null ? 1 : cam.orthographicSize * 2 / Screen.height;
            Vector3 p = transform.parent != null ? transform.parent.lossyScale : Vector3.one;
            rt.localScale = new Vector3(s / p.x, s / p.y, s / p.z);
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            var at = new Vector3(Screen.width * rt.pivot.x, Screen.height * rt.pivot.y, cam == null ? 0 : planeDistance);
            rt.position = cam == null ? at : cam.ScreenToWorldPoint(at);
        }
    }

    public sealed class CanvasGroup : Behaviour {
        [field: SerializeField] public float alpha { get; set; } = 1;
        [field: SerializeField] public bool interactable { get; set; } = true;
        [field: SerializeField] public bool blocksRaycasts { get; set; } = true;
        [field: SerializeField] public bool ignoreParentGroups { get; set; }
    }

    public static class RectTransformUtility {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }

        // The screen point's ray (straight into the screen when cam is null) meets the rectangle's plane.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint) {
            worldPoint = Vector3.zero;
            Ray ray = cam == null ? new Ray(new Vector3(screenPoint.x, screenPoint.y, -100), Vector3.forward) : cam.ScreenPointToRay(screenPoint);
            Vector3 n = rect.rotation * Vector3.back;
            float d = Vector3.Dot(ray.direction, n);
            if (Mathf.Abs(d) < 1e-6f) return false;
            worldPoint = ray.origin + ray.direction * (Vector3.Dot(rect.position - ray.origin, n) / d);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 w)) return false;
            Vector3 l = rect.InverseTransformPoint(w);
            localPoint = new Vector2(l.x, l.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 p) && rect.rect.Contains(p);
    }
}
