/*
 * Pressing the handle flips its slider between 0 and 1, so the slider acts as a two-state switch.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ToggleSliderHandle : MonoBehaviour, IPointerDownHandler {

	public Slider toggle_slider;

	public void OnPointerDown (PointerEventData evt) {
		if (toggle_slider.value > 0) toggle_slider.value=0; else toggle_slider.value=1;
	}

}
