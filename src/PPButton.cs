using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[AddComponentMenu("PP/PPButton", 30)]
public class PPButton :
	Selectable,
	IPointerClickHandler,
	ISubmitHandler {

	[Serializable]
	public class ButtonClickedEvent :
		UnityEvent {
	}
	
	/// <summary>
	/// These hold the last reported state, so each event fires only on a change and not on every
	/// transition.
	/// </summary>
	private bool is_disabled;
	private bool is_pressed;
	
	[SerializeField]
	private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
	public UnityEvent m_OnPressed = new UnityEvent();
	public UnityEvent m_OnUnPressed = new UnityEvent();
	public UnityEvent m_OnDisabled = new UnityEvent();
	public UnityEvent m_OnEnabled = new UnityEvent();
	
	protected PPButton() { }

	/// <summary>
	/// UnityEvent that is triggered when the PPButton is clicked.
	/// </summary>
	public ButtonClickedEvent onClick
    {
        get { return m_OnClick; }
        set { m_OnClick = value; }
    }
	
	public UnityEvent onPressed {
		get { return m_OnPressed; }
		set { m_OnPressed = value; }
	}
	
	public UnityEvent onUnPressed {
		get { return m_OnUnPressed; }
		set { m_OnUnPressed = value; }
	}
	
	protected override void Awake() {
		base.Awake();
		// Seeding from the current interactability stops a spurious OnEnabled or OnDisabled on the
		// first transition.
		this.is_disabled = !this.IsInteractable();
	}
	
	/// <summary>
    /// Call all registered OnClick events.
    /// </summary>
    private void Press() {
        if (!IsActive() || !IsInteractable()) {
            return;
        }

        m_OnClick.Invoke();
    }

    /// <summary>
    /// Handler for IPointerClickHandler, on click we should call Press.
    /// IPointerClickHandlers happen after mouse up, and should reflect the
    /// same thing that Select does.
    /// </summary>
    /// <param name="eventData">在目标RawImage上点击/点击时提供的按钮信息。</param>
    public virtual void OnPointerClick(PointerEventData eventData) {
        if (eventData.button != PointerEventData.InputButton.Left) {
            return;
        }

        Press();
    }
	
	/// <summary>
	/// This exposes Selectable's protected IsPressed to other scripts.
	/// </summary>
	public bool IsPressed() {
		return base.IsPressed();
	}

	/// <summary>
    /// What state should the PPButton go to?
    /// </summary>
    /// <param name="state">状态更改此按钮应转换到的目标状态。</param>
    /// <param name="instant">如果动画过渡各种颜色变化之间的控制依据仅仅基于颜色配置块。如果这是真的，那么过渡是即时执行的，否则它被动画。</param>
    protected override void DoStateTransition(
		SelectionState state, 
		bool instant ) {
		if ( ! this.is_disabled && state == SelectionState.Disabled ) {
			this.m_OnDisabled.Invoke();
			this.is_disabled = true;
		} else if ( this.is_disabled && state != SelectionState.Disabled ) {
			this.m_OnEnabled.Invoke();
			this.is_disabled = false;
		}

		if ( ! this.is_pressed && state == SelectionState.Pressed ) {
			this.m_OnPressed.Invoke();
			this.is_pressed = true;
		} else if ( this.is_pressed && state != SelectionState.Pressed ) {
			this.m_OnUnPressed.Invoke();
			this.is_pressed = false;
		}
		
        // The listeners run before the base applies the visual transition.
        base.DoStateTransition(state, instant);
    }

    /// <summary>
    /// Handler for ISubmitHandler, on submit we should call Press and then
    /// if available the button should do its pressed animation.
    /// </summary>
    /// <param name="eventData">按下键盘/日提供的按钮信息。</param>
    public virtual void OnSubmit(BaseEventData eventData)
    {
        // Press checks active and interactable itself. The check below covers a click listener
        // that disables the button.
        Press();

        // if we get set disabled during the press
        // don't run the coroutine.
        if (!IsActive() || !IsInteractable())
            return;

        DoStateTransition(SelectionState.Pressed, false);
        StartCoroutine(OnFinishSubmit());
    }
	
	/// <summary>
	/// The pressed look is held for the colour block's fade duration in unscaled time, so it also
	/// ends when timeScale is 0. Returning to the current state then raises OnUnPressed.
	/// </summary>
	private IEnumerator OnFinishSubmit() {
		
		var fadeTime = colors.fadeDuration;
		var elapsedTime = 0f;

		while (elapsedTime < fadeTime)
		{
			elapsedTime += Time.unscaledDeltaTime;
			yield return null;
		}

		DoStateTransition(currentSelectionState, false);
    }
}
