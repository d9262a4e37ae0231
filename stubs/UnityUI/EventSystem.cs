// Stand-in for Unity UI's event system (UnityEngine.EventSystems: UIBehaviour, EventSystem, event data, RaycastResult; the engine is not here): RaycastAll hit-tests the UI rectangles and 2D colliders under a screen point, nearest first.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
    public abstract class UIBehaviour : MonoBehaviour {
        protected virtual void Awake() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData {
        protected EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public bool used { get; private set; }
        public void Use() => used = true;
        public void Reset() => used = false;
    }

    public class PointerEventData : BaseEventData {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public List<GameObject> hovered = new List<GameObject>();
        public GameObject pointerEnter, pointerPress, rawPointerPress, pointerDrag;
        public RaycastResult pointerCurrentRaycast, pointerPressRaycast;
        public bool eligibleForClick, dragging, useDragThreshold = true;
        public int pointerId, clickCount;
        public float clickTime;
        public Vector2 position, delta, pressPosition;
        public InputButton button;
    }

    // distance is the rank along the view (0 = nearest), so sorting by it keeps RaycastAll's order.
    public struct RaycastResult {
        public GameObject gameObject;
        public float distance;
        public int index;
        public bool isValid => gameObject != null;
    }

    public class EventSystem : UIBehaviour {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static EventSystem() { EngineHost.resetting += systems.Clear; }
        public static EventSystem current => systems.Count > 0 ? systems[0] : null;
        [field: SerializeField] public int pixelDragThreshold { get; set; } = 5;

        void OnEnable() => systems.Add(this);
        void OnDisable() => systems.Remove(this);

        struct Hit { public GameObject go; public Canvas canvas; public Camera cam; public int depth; public float z; }

        // UI first (overlay, then higher camera depth, higher sortingOrder, later in the hierarchy), then colliders seen by Camera.main, nearest first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
            raycastResults.Clear();
            Vector2 sp = eventData.position;
            var ui = new List<Hit>();
            foreach (var go in EngineHost.SceneObjects)
                if (go != null && go.transform.parent == null) Walk(go.transform, null, sp, ui);
            ui.Sort((a, b) => {
                float ka = a.cam == null ? float.MaxValue : a.cam.depth, kb = b.cam == null ? float.MaxValue : b.cam.depth;
                if (ka != kb) return kb.CompareTo(ka);
                if (a.canvas.sortingOrder != b.canvas.sortingOrder) return b.canvas.sortingOrder.CompareTo(a.canvas.sortingOrder);
                return b.depth.CompareTo(a.depth);
            });
            var cols = new List<Hit>();
            Camera main = Camera.main;
            // Colliders are hit-tested from Camera.main without any raycaster component. In Unity,
            // 2D colliders are only hit when the camera has a Physics2DRaycaster.
            if (main != null) {
                Vector3 w = main.ScreenToWorldPoint(new Vector3(sp.x, sp.y, 0));
                foreach (var c in Object.FindObjectsOfType<Collider2D>())
                    if (c.enabled && (main.cullingMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(new Vector2(w.x, w.y)))
                        cols.Add(new Hit { go = c.gameObject, depth = cols.Count, z = c.transform.position.z - main.transform.position.z });
                cols.Sort((a, b) => a.z != b.z ? a.z.CompareTo(b.z) : a.depth.CompareTo(b.depth));
            }
            ui.AddRange(cols);
            for (int i = 0; i < ui.Count; i++) raycastResults.Add(new RaycastResult { gameObject = ui[i].go, distance = i, index = i });
        }

        static void Walk(Transform t, Canvas canvas, Vector2 sp, List<Hit> hits) {
            if (!t.gameObject.activeSelf) return;
            // Any enabled canvas is hit-tested here. Unity hits a canvas's graphics only through a
            // GraphicRaycaster component on that canvas.
            if (canvas == null) { var c = t.GetComponent<Canvas>(); if (c != null && c.enabled) canvas = c; }
            if (canvas != null)
                foreach (var g in t.GetComponents<UI.Graphic>()) {
                    var rt = g.rectTransform;
                    var cam = canvas.eventCamera;
                    if (g.enabled && g.raycastTarget && rt != null && RectTransformUtility.RectangleContainsScreenPoint(rt, sp, cam) && !Blocked(t))
                        hits.Add(new Hit { go = g.gameObject, canvas = canvas, cam = cam, depth = hits.Count });
                }
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), canvas, sp, hits);
        }

        static bool Blocked(Transform t) {
            for (; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>()) {
                    if (!g.enabled) continue;
                    if (!g.blocksRaycasts) return true;
                    if (g.ignoreParentGroups) return false;
                }
            return false;
        }
    }
}
