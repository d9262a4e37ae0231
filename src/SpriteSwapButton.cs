using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Gives a button a pressed look. Each press and each release toggles the child image between its
/// starting sprite and alt_sprite. It also nudges the children down by one unit, or back up by one
/// unit.
/// </summary>
public class SpriteSwapButton : MonoBehaviour {

	public Image child_image;
	public Sprite alt_sprite;
	Sprite og_sprite;
	bool is_toggled;

	void Start () {
		og_sprite = child_image.sprite;
		GetComponent<PPButton>().onPressed.AddListener(OnPressedListener);
		GetComponent<PPButton>().onUnPressed.AddListener(OnPressedListener);
	}

	public void Toggle () {
		if (is_toggled) {
			UIHelper.OffsetChildren(gameObject, new Vector2(0, 1));
			child_image.sprite = og_sprite;
			is_toggled = false;
		} else {
			UIHelper.OffsetChildren(gameObject, new Vector2(0, -1));
			child_image.sprite = alt_sprite;
			is_toggled = true;
		}
	}

	void OnPressedListener () {
		Toggle();
	}

}
