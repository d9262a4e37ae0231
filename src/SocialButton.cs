/*
 * Sets up a social button's icon on Awake. It puts the normal sprite on the child named icon,
 * raises the icon more for shadowed buttons, and gives the sprite-swap button its pressed sprite
 * before that button's Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialButton : MonoBehaviour {

	public bool is_shadowed_button;
	public Sprite google_play_icon;
	public Sprite google_play_icon_down;
	public Sprite game_center_icon;
	public Sprite game_center_icon_down;

	void Awake () {
		var icon = transform.FindChild("icon").GetComponent<RectTransform>();
		icon.GetComponent<Image>().sprite = google_play_icon;
		icon.anchoredPosition = new Vector2(0, is_shadowed_button ? 4.5f : 3.5f);
		GetComponent<SpriteSwapButton>().alt_sprite = google_play_icon_down;
		icon.GetComponent<Image>().SetNativeSize();
	}
}
