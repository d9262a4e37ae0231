// Stand-in for Unity UI's selectables (UnityEngine.UI Selectable, Button, Toggle, Slider, Dropdown, InputField; the engine is not here): pointer events move the selection states and raise the events; only a sprite-swap transition has an effect, nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    [Serializable] public struct ColorBlock { public float fadeDuration; }
    [Serializable] public struct SpriteState { public Sprite highlightedSprite, pressedSprite, disabledSprite; }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {
        public enum Transition { None, ColorTint, SpriteSwap }
        /// <summary>
        /// There is no Selected state, because this stub tracks no selection. In Unity, Selectable
        /// also has a Selected state for the currently selected object.
        /// </summary>
        protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

        [field: SerializeField] public Transition transition { get; set; } = Transition.ColorTint;
        [field: SerializeField] public ColorBlock colors { get; set; } = new ColorBlock { fadeDuration = 0.1f };
        [field: SerializeField] public SpriteState spriteState { get; set; }
        [field: SerializeField] public Graphic targetGraphic { get; set; }
        [SerializeField] bool m_Interactable = true;
        bool isPointerInside, isPointerDown;
        SelectionState m_CurrentSelectionState;
        protected SelectionState currentSelectionState => m_CurrentSelectionState;

        public bool interactable {
            get => m_Interactable;
            set { if (m_Interactable == value) return; m_Interactable = value; Apply(false); }
        }

        protected override void Awake() { if (targetGraphic == null) targetGraphic = GetComponent<Graphic>(); }
        void OnEnable() { m_CurrentSelectionState = SelectionState.Normal; Apply(true); }
        void OnDisable() {
            isPointerInside = isPointerDown = false;
            if (transition == Transition.SpriteSwap && targetGraphic is Image i) i.overrideSprite = null;
        }

        // Interactable unless it or an enabled CanvasGroup above it (up to one that ignores parent groups) says not.
        public virtual bool IsInteractable() {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>()) {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }

        protected bool IsPressed() => IsActive() && isPointerInside && isPointerDown;

        void Apply(bool instant) => DoStateTransition(IsActive() && !IsInteractable() ? SelectionState.Disabled : m_CurrentSelectionState, instant);

        void Evaluate(PointerEventData e) {
            if (!IsActive()) return;
            var press = e.pointerPress;
            m_CurrentSelectionState = IsPressed() ? SelectionState.Pressed
                : (isPointerDown && !isPointerInside && press == gameObject) || (!isPointerDown && isPointerInside && (press == gameObject || press == null)) ? SelectionState.Highlighted
                : SelectionState.Normal;
            Apply(false);
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant) {
            if (transition == Transition.SpriteSwap && targetGraphic is Image i && gameObject.activeInHierarchy)
                i.overrideSprite = state == SelectionState.Highlighted ? spriteState.highlightedSprite
                    : state == SelectionState.Pressed ? spriteState.pressedSprite
                    : state == SelectionState.Disabled ? spriteState.disabledSprite : null;
        }

        public virtual void OnPointerDown(PointerEventData eventData) {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            // Unity also makes the pressed object the EventSystem's selected object at this point.
            // This stub selects nothing.
            isPointerDown = true;
            Evaluate(eventData);
        }
        public virtual void OnPointerUp(PointerEventData eventData) {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
            Evaluate(eventData);
        }
        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; Evaluate(eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; Evaluate(eventData); }

        protected bool Usable(PointerEventData e) => e.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable();
    }

    /// <summary>
    /// Unlike Unity's Button, this one does not implement ISubmitHandler, so submit events do not
    /// click it.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (Usable(eventData)) m_OnClick.Invoke(); }
    }

    /// <summary>
    /// Unlike Unity's Toggle, this one does not implement ISubmitHandler and has no ToggleGroup.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        public bool isOn { get => m_IsOn; set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
        public virtual void OnPointerClick(PointerEventData eventData) { if (Usable(eventData)) isOn = !isOn; }
    }

    // Left to right; a press or drag sets the value from the pointer's place across the slider's rectangle.
    public class Slider : Selectable, IDragHandler {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        [field: SerializeField] public float minValue { get; set; }
        [field: SerializeField] public float maxValue { get; set; } = 1;
        [field: SerializeField] public bool wholeNumbers { get; set; }
        [SerializeField] float m_Value;
        public float value {
            get => wholeNumbers ? Mathf.Round(m_Value) : m_Value;
            set {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (m_Value == v) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        public override void OnPointerDown(PointerEventData eventData) {
            if (!Usable(eventData)) return;
            base.OnPointerDown(eventData);
            UpdateDrag(eventData);
        }
        public virtual void OnDrag(PointerEventData eventData) { if (Usable(eventData)) UpdateDrag(eventData); }

        void UpdateDrag(PointerEventData e) {
            var rt = transform as RectTransform;
            var c = Canvas.Root(transform);
            // The camera comes from the root canvas here. Unity's slider uses the event data's
            // pressEventCamera instead.
            if (rt == null || rt.rect.width <= 0 || !RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, e.position, c != null ? c.eventCamera : null, out Vector2 p)) return;
            value = Mathf.Lerp(minValue, maxValue, Mathf.Clamp01((p.x - rt.rect.xMin) / rt.rect.width));
        }
    }

    public class Dropdown : Selectable {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        [SerializeField] int m_Value;
        /// <summary>
        /// Any int is accepted, and no options are kept. Unity's Dropdown clamps the value to the
        /// range of its options.
        /// </summary>
        public int value { get => m_Value; set { if (m_Value == value) return; m_Value = value; m_OnValueChanged.Invoke(value); } }
    }

    // Typing is the host's: it sets text, then raises onEndEdit as the closing keyboard would.
    public class InputField : Selectable {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public string text { get => m_Text; set { value = value ?? ""; if (m_Text == value) return; m_Text = value; onValueChanged.Invoke(value); } }
    }
}
