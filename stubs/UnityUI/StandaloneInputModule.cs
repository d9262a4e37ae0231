// Stand-in for Unity UI's StandaloneInputModule (the engine is not here): each frame it turns the host's touches into pointer enter/down/up/click/drag/exit events as a player's taps would. Host hook: StandaloneInputModule.Click(GameObject).
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
    public class StandaloneInputModule : UIBehaviour {
        readonly Dictionary<int, PointerEventData> pointers = new Dictionary<int, PointerEventData>();
        readonly List<RaycastResult> hits = new List<RaycastResult>();

        /// <summary>
        /// Only touches are read here, and this stub runs from its own Update. Unity's module is
        /// driven by EventSystem instead, and it also reads the mouse and sends move, submit,
        /// cancel and scroll events, none of which this stub sends.
        /// </summary>
        void Update() {
            var es = EventSystem.current;
            if (es == null || es.gameObject != gameObject) return;
            for (int i = 0; i < Input.touchCount; i++) {
                Touch t = Input.GetTouch(i);
                bool pressed = t.phase == TouchPhase.Began, released = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
                if (!pointers.TryGetValue(t.fingerId, out var pe)) pointers[t.fingerId] = pe = new PointerEventData(es) { pointerId = t.fingerId };
                pe.Reset();
                if (pressed) pe.position = t.position;
                pe.delta = t.position - pe.position;
                pe.position = t.position;
                pe.button = PointerEventData.InputButton.Left;
                es.RaycastAll(pe, hits);
                pe.pointerCurrentRaycast = hits.Count > 0 ? hits[0] : default;
                var over = pe.pointerCurrentRaycast.gameObject;
                if (pressed) Press(pe, over);
                if (released) { Release(pe, over); pointers.Remove(t.fingerId); }
                else { EnterExit(pe, over); Drag(pe, es.pixelDragThreshold); }
            }
        }

        // Host hook: a tap on target as if the raycast hit it first (enter, down, up, click, exit, bubbling as a tap does).
        public static void Click(GameObject target) {
            var rt = target.transform as RectTransform;
            Vector3 w = rt != null ? rt.TransformPoint(rt.rect.center) : target.transform.position;
            var c = Canvas.Root(target.transform);
            var pe = new PointerEventData(EventSystem.current) { pointerId = -1, position = RectTransformUtility.WorldToScreenPoint(c != null ? c.eventCamera : Camera.main, w) };
            pe.pointerCurrentRaycast = new RaycastResult { gameObject = target };
            Press(pe, target);
            Release(pe, target);
        }

        /// <summary>
        /// Unity's module also sends initializePotentialDrag on a press and counts repeat clicks
        /// that come within 0.3 seconds. This press sends no initializePotentialDrag and always
        /// sets clickCount to 1.
        /// </summary>
        static void Press(PointerEventData pe, GameObject over) {
            pe.eligibleForClick = true;
            pe.delta = Vector2.zero;
            pe.dragging = false;
            pe.useDragThreshold = true;
            pe.pressPosition = pe.position;
            pe.pointerPressRaycast = pe.pointerCurrentRaycast;
            if (pe.pointerEnter != over) EnterExit(pe, over);
            var press = ExecuteEvents.ExecuteHierarchy(over, pe, ExecuteEvents.pointerDownHandler);
            if (press == null) press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            pe.clickCount = 1;
            pe.clickTime = Time.unscaledTime;
            pe.pointerPress = press;
            pe.rawPointerPress = over;
            pe.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
        }

        /// <summary>
        /// Unity's module sends a drop event to the object under the pointer when a drag ends on
        /// release; this stub sends no drop event.
        /// </summary>
        static void Release(PointerEventData pe, GameObject over) {
            ExecuteEvents.Execute(pe.pointerPress, pe, ExecuteEvents.pointerUpHandler);
            if (pe.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over) && pe.eligibleForClick)
                ExecuteEvents.Execute(pe.pointerPress, pe, ExecuteEvents.pointerClickHandler);
            pe.eligibleForClick = false;
            pe.pointerPress = pe.rawPointerPress = null;
            if (pe.pointerDrag != null && pe.dragging) ExecuteEvents.Execute(pe.pointerDrag, pe, ExecuteEvents.endDragHandler);
            pe.dragging = false;
            pe.pointerDrag = null;
            ExecuteEvents.ExecuteHierarchy(pe.pointerEnter, pe, ExecuteEvents.pointerExitHandler);
            pe.pointerEnter = null;
        }

        // Exit for the old target's chain up to the common parent, enter for the new one's.
        static void EnterExit(PointerEventData pe, GameObject target) {
            if (target == null || pe.pointerEnter == null) {
                foreach (var h in pe.hovered.ToArray()) ExecuteEvents.Execute(h, pe, ExecuteEvents.pointerExitHandler);
                pe.hovered.Clear();
                if (target == null) { pe.pointerEnter = null; return; }
            }
            if (pe.pointerEnter == target) return;
            Transform common = null;
            for (var a = pe.pointerEnter != null ? pe.pointerEnter.transform : null; a != null && common == null; a = a.parent)
                for (var b = target.transform; b != null; b = b.parent) if (a == b) { common = a; break; }
            for (var t = pe.pointerEnter != null ? pe.pointerEnter.transform : null; t != null && t != common; t = t.parent) {
                ExecuteEvents.Execute(t.gameObject, pe, ExecuteEvents.pointerExitHandler);
                pe.hovered.Remove(t.gameObject);
            }
            pe.pointerEnter = target;
            for (var t = target.transform; t != null && t != common; t = t.parent) {
                ExecuteEvents.Execute(t.gameObject, pe, ExecuteEvents.pointerEnterHandler);
                pe.hovered.Add(t.gameObject);
            }
        }

        static void Drag(PointerEventData pe, int threshold) {
            if (pe.pointerDrag == null || pe.delta.sqrMagnitude == 0) return;
            if (!pe.dragging && (!pe.useDragThreshold || (pe.pressPosition - pe.position).sqrMagnitude >= threshold * threshold)) {
                ExecuteEvents.Execute(pe.pointerDrag, pe, ExecuteEvents.beginDragHandler);
                pe.dragging = true;
            }
            if (!pe.dragging) return;
            if (pe.pointerPress != pe.pointerDrag) {
                ExecuteEvents.Execute(pe.pointerPress, pe, ExecuteEvents.pointerUpHandler);
                pe.eligibleForClick = false;
                pe.pointerPress = pe.rawPointerPress = null;
            }
            ExecuteEvents.Execute(pe.pointerDrag, pe, ExecuteEvents.dragHandler);
        }
    }
}
