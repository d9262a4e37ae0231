// Stand-in for Unity UI's layout components (UnityEngine.UI LayoutElement, ContentSizeFitter, HorizontalLayoutGroup, CanvasScaler; the engine is not here): plain layout applied each LateUpdate, as Unity rebuilds layout before drawing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public class LayoutElement : UIBehaviour, ILayoutElement {
        [field: SerializeField] public virtual float preferredWidth { get; set; } = -1;
        [field: SerializeField] public virtual float preferredHeight { get; set; } = -1;
    }

    public class ContentSizeFitter : UIBehaviour {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        [field: SerializeField] public FitMode horizontalFit { get; set; }
        [field: SerializeField] public FitMode verticalFit { get; set; }

        public virtual void SetLayoutHorizontal() => Fit(RectTransform.Axis.Horizontal, horizontalFit);
        public virtual void SetLayoutVertical() => Fit(RectTransform.Axis.Vertical, verticalFit);
        void LateUpdate() { SetLayoutHorizontal(); SetLayoutVertical(); }

        // Min sizes are 0 here (texts and images have none).
        void Fit(RectTransform.Axis axis, FitMode mode) {
            if (mode != FitMode.Unconstrained && transform is RectTransform rt)
                rt.SetSizeWithCurrentAnchors(axis, mode == FitMode.PreferredSize ? Preferred(rt, axis == RectTransform.Axis.Horizontal) : 0);
        }

        // An enabled LayoutElement's set value wins, else the largest of the other layout sources.
        static float Preferred(RectTransform rt, bool horizontal) {
            float best = 0;
            bool fromElement = false;
            foreach (var e in rt.GetComponents<ILayoutElement>()) {
                if (e is Behaviour b && !b.isActiveAndEnabled) continue;
                float v = horizontal ? e.preferredWidth : e.preferredHeight;
                bool isElement = e is LayoutElement;
                if (v < 0 || (fromElement && !isElement)) continue;
                best = isElement && !fromElement ? v : Mathf.Max(best, v);
                fromElement |= isElement;
            }
            return best;
        }
    }

    // Active children side by side from the left, at their own sizes, placed by padding, spacing and childAlignment.
    public class HorizontalLayoutGroup : UIBehaviour {
        [field: SerializeField] public RectOffset padding { get; set; } = new RectOffset();
        [field: SerializeField] public float spacing { get; set; }
        [field: SerializeField] public TextAnchor childAlignment { get; set; }

        /// <summary>
        /// Unity's group can also resize or stretch its children (childControlWidth,
        /// childForceExpandWidth and their height twins), while this stub has neither option and
        /// never changes a child's size.
        /// </summary>
        void LateUpdate() {
            if (!(transform is RectTransform rt)) return;
            Rect r = rt.rect;
            float total = -spacing;
            for (int i = 0; i < rt.childCount; i++)
                if (rt.GetChild(i) is RectTransform c && c.gameObject.activeSelf) total += c.rect.width + spacing;
            float ax = (int)childAlignment % 3 * 0.5f, ay = (int)childAlignment / 3 * 0.5f;
            float x = padding.left + (r.width - padding.horizontal - total) * ax;
            for (int i = 0; i < rt.childCount; i++) {
                if (!(rt.GetChild(i) is RectTransform c) || !c.gameObject.activeSelf) continue;
                Vector2 size = c.rect.size;
                float y = padding.top + (r.height - padding.vertical - size.y) * ay;
                c.anchorMin = c.anchorMax = new Vector2(0, 1);
                c.sizeDelta = size;
                c.anchoredPosition = new Vector2(x + size.x * c.pivot.x, -(y + size.y * (1 - c.pivot.y)));
                x += size.x + spacing;
            }
        }
    }

    public class CanvasScaler : UIBehaviour {
        /// <summary>
        /// Only dynamicPixelsPerUnit is kept, and nothing here reads it; Unity's CanvasScaler also
        /// scales the canvas to the screen by its scale mode, which this stub never does.
        /// </summary>
        [field: SerializeField] public float dynamicPixelsPerUnit { get; set; } = 1;
    }
}
