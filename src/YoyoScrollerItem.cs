/*
 * Drives the status badge and the dimming of one item in the yoyo browser. SetEquipped and
 * SetLocked both write the same status_indicator image, so whichever runs last decides the badge;
 * hiding it clears the sprite and makes it transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class YoyoScrollerItem : MonoBehaviour {

    /// <summary>
    /// Set by the browser when it spawns the item.
    /// </summary>
    public YoyoID yoyo_id;
    public YoyoBrowser browser;
    public Sprite equipped_indicator_sprite;
    public Sprite locked_indicator_sprite;

    void Start() {}

    public void SetEquipped(bool do_equip = true) {
        Image equip_indicator = transform.FindChild("status_indicator").GetComponent<Image>();
        if (do_equip) {
            equip_indicator.sprite = equipped_indicator_sprite;
            equip_indicator.SetNativeSize();
            equip_indicator.color = Color.white;
        } else {
            equip_indicator.sprite = null;
            equip_indicator.color = Color.clear;
        }
    }

    /// <summary>
    /// Locking also dims the yoyo image to half alpha, and unlocking restores full opacity.
    /// </summary>
    public void SetLocked(bool do_lock = true) {
        Image indicator_image = transform.FindChild("status_indicator").GetComponent<Image>();
        Image yoyo_image = transform.FindChild("image").GetComponent<Image>();
        if (do_lock) {
            indicator_image.sprite = locked_indicator_sprite;
            indicator_image.SetNativeSize();
            indicator_image.color = Color.white;

            yoyo_image.color = new Color(1f, 1f, 1f, 0.5f);
        } else {
            indicator_image.sprite = null;
            indicator_image.color = Color.clear;

            yoyo_image.color = new Color(1f, 1f, 1f, 1f);
        }
    }
    
}
