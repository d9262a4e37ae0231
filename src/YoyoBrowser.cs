/*
 * Builds a horizontal, swipe-driven picker of yoyos in which each yoyo is one item under
 * container, and the item under the cursor is the current selection. Init must run first. It reads
 * the yoyo table and the profile, spawns items named by their numeric YoyoID, and borrows the gold
 * gauge. It also wires the equip and unlock buttons, the gold listener, the swipe recognizer and
 * the dialog close hook. Each swipe tweens the container one notch, and when the tween ends the
 * selection and buttons are rebuilt from the profile.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using DG.Tweening;

public class YoyoBrowser : MonoBehaviour {

    public delegate void OnChangeSelectionFun();
    public event OnChangeSelectionFun OnChangeSelection;

    public RectTransform container;
    public GameObject scroller_item_fab;
    public PPButton equip_button;
    public PPButton unlock_button;
    public Image cursor;
    public Text price_text;
    public Sprite cursor_sprite;
    public Sprite cursor_selected_sprite;
    public AnimationCurve scroll_curve;

    TKSwipeRecognizer swipe_recognizer;
    /// <summary>
    /// Set while a scroll tween runs, so further swipes are ignored until the tween's OnKill
    /// callback clears it.
    /// </summary>
    bool is_swipe_active;
    /// <summary>
    /// Width of one notch in container units; notch positions and the container width are multiples
    /// of it.
    /// </summary>
    float item_width = 72f;
    /// <summary>
    /// Yoyo under the cursor; it changes only when a scroll tween ends, not when the swipe starts.
    /// </summary>
    YoyoID selected_yoyo_id;
    Profile profile;
    AudioProvider audio_provider;
    AudioPlayer audio_player;
    GoldGauge gold_gauge;
    /// <summary>
    /// Parent the gold gauge had before Init moved it, restored when the dialog closes.
    /// </summary>
    Transform og_gold_gauge_parent;
    YoyoDefProvider yoyo_def_provider;
    Dialog dialog;

    public void Init(GoldGauge gold_gauge) {
        GameObject root_go = Util.GetRoot();

        audio_player = root_go.GetComponent<AudioPlayer>();
        audio_provider = root_go.GetComponent<AudioProvider>();
        yoyo_def_provider = root_go.GetComponent<YoyoDefProvider>();
        profile = Util.GetProfile();
        dialog = GetComponent<Dialog>();

        Dictionary<YoyoID, YoyoDef> defs = root_go.GetComponent<YoyoDefProvider>().GetAll();

        // With nothing equipped the browser starts on the BASIC yoyo.
        YoyoID equipped_yoyo_id = profile.GetEquippedYoyoID();
        if (equipped_yoyo_id == YoyoID.NONE) {
            selected_yoyo_id = YoyoID.BASIC;
        } else {
            selected_yoyo_id = equipped_yoyo_id;
        }

        equip_button.gameObject.SetActive(false);

        // The unlock button is made active before SyncUnlockButton is called, because
        // SyncUnlockButton does nothing while the button is inactive.
        if (profile.GetIsYoyoLocked(selected_yoyo_id)) {
            unlock_button.gameObject.SetActive(true);
            price_text.text = "" + yoyo_def_provider.Get(selected_yoyo_id).gold_price;

            SyncUnlockButton(selected_yoyo_id);
        }

        // Init gold gauge.
        this.gold_gauge = gold_gauge;
        // The gauge sits under this browser at sibling index 1 while the dialog is open, and
        // OnCloseListener uses the saved parent to put it back.
        og_gold_gauge_parent = gold_gauge.transform.parent;
        
        gold_gauge.transform.SetParent(transform);
        gold_gauge.transform.SetSiblingIndex(1);

        // Set size of scroller to fit all the items,
        container.GetComponent<RectTransform>().sizeDelta = new Vector2(item_width * defs.Count, 120f);
        // With the width set above at one notch per yoyo (e.g. 72 * 10 = 720 for ten yoyos), the
        // negative left padding shifts the whole row left by half a notch, -36.
        container.GetComponent<HorizontalLayoutGroup>().padding = new RectOffset(-(int) (item_width * 0.5f), 0, 0, 0);

        foreach (KeyValuePair<YoyoID, YoyoDef> pair in defs) {
            YoyoDef def = pair.Value;

            GameObject item_go = GameObject.Instantiate(scroller_item_fab);
            // The sprite key is the enum name in lower case.
            item_go.transform.FindChild("image").GetComponent<Image>().sprite = root_go.GetComponent<SpriteProvider>().Get(pair.Key.ToString().ToLower());
            item_go.transform.FindChild("image").GetComponent<Image>().SetNativeSize();

            Text label = item_go.transform.FindChild("label").GetComponent<Text>();
            // The label shows the upper-cased display name, or the enum name when that is empty;
            // only the selected item's label starts visible, and swipes toggle labels one at a
            // time.
            label.text = def.fun_name != string.Empty ? def.fun_name.ToUpper() : pair.Key.ToString();
            if (selected_yoyo_id != pair.Key) {
                label.enabled = false;
            }

            item_go.GetComponent<YoyoScrollerItem>().yoyo_id = pair.Key;
            item_go.GetComponent<YoyoScrollerItem>().browser = this;
            
            item_go.transform.SetParent(container, false);

            // Every later FindChild lookup and the int.Parse after a swipe rely on this name;
            // items are added in dictionary enumeration order, so sibling index equals notch
            // index.
            item_go.name = ((int) pair.Key).ToString();

            // Locked items get the lock badge and a half-alpha image.
            if (!profile.GetIsYoyoLocked(pair.Key)) {
                item_go.GetComponent<YoyoScrollerItem>().SetLocked(false);
            } else {
                item_go.GetComponent<YoyoScrollerItem>().SetLocked(true);
            }
        }

        // Move to equipped (or first yoyo.
        int notch_idx = GetNotchIdxOfYoyoID(selected_yoyo_id);
        // Snaps without animation so the selected item sits at its notch.
        container.GetComponent<RectTransform>().anchoredPosition = new Vector2(GetNotchPosition(notch_idx), container.GetComponent<RectTransform>().anchoredPosition.y);
        cursor.sprite = cursor_selected_sprite;

        // Moves the equipped badge from the old item to the selected one, then stores the choice
        // in the profile.
        equip_button.onClick.AddListener(delegate {
            YoyoID old_yoyo_id = profile.GetEquippedYoyoID();
            Transform old_go = container.FindChild(((int) old_yoyo_id).ToString());
            if (old_go != null) {
                old_go.GetComponent<YoyoScrollerItem>().SetEquipped(false);
            }

            Transform equipped_go = container.FindChild(((int) selected_yoyo_id).ToString());
            equipped_go.GetComponent<YoyoScrollerItem>().SetEquipped(true);

            cursor.sprite = cursor_selected_sprite;
            profile.EquipYoyo(selected_yoyo_id);
            equip_button.gameObject.SetActive(false); // ! Also here, since this equip button can only be clicked on already owned yoyo's.

            audio_player.Play(audio_provider.Get("gui_click_0"), 1f, ChannelNames.gui, false, false);
        });

        profile.OnGoldChanged += OnGoldChangedListener;

        // Tries to buy the selected yoyo; if BuyYoyo returns false nothing changes on screen.
        unlock_button.onClick.AddListener(delegate {
            Transform new_go = container.FindChild(((int) selected_yoyo_id).ToString());
            YoyoScrollerItem selected_yoyo_scroller_item = new_go.GetComponent<YoyoScrollerItem>();

            audio_player.Play(audio_provider.Get("gui_click_0"), 1f, ChannelNames.gui, false, false);

            YoyoID old_yoyo_id = profile.GetEquippedYoyoID();
            Transform old_go = container.FindChild(((int) old_yoyo_id).ToString());

            if (profile.BuyYoyo(selected_yoyo_scroller_item.yoyo_id)) {
                // Restores full alpha, undoing the half-alpha dimming from SetLocked.
                Image image = new_go.Find("image").GetComponent<Image>();
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);

                // The old item's equipped badge is cleared and the bought item is marked as
                // equipped.
                if (old_go != null) {
                    old_go.GetComponent<YoyoScrollerItem>().SetEquipped(false);
                }
                selected_yoyo_scroller_item.SetEquipped(true);

                unlock_button.gameObject.SetActive(false);
                // The gauge spend animation starts 0.25 seconds later and is skipped if the gauge
                // is null by then.
                Util.GetRoot().GetComponent<FunctionScheduler>().CallDelayed(delegate {
                    if (gold_gauge != null) {
                        int yoyo_cost = yoyo_def_provider.Get(selected_yoyo_scroller_item.yoyo_id).gold_price;
                        gold_gauge.AnimateYoyoTransaction(-yoyo_cost);
                    }
                }, 0.25f);
            }
        });

        // The horizontal swipe area is a screen-wide band as tall as the container, scaled by the
        // root's world scale and centred at the container's height on screen.
        swipe_recognizer = new TKSwipeRecognizer(TKSwipeDirection.Horizontal, 1f, 1.5f);
        Rect container_rect = container.GetComponent<RectTransform>().rect;
        float root_scale = root_go.transform.lossyScale.x;
        swipe_recognizer.boundaryFrame = new TKRect(Screen.width, container_rect.height * root_scale, new Vector3(Screen.width * 0.5f, container.transform.position.y + Screen.height * 0.5f, 0f));
        swipe_recognizer.gestureRecognizedEvent += SwipeListener;
        TouchKit.addGestureRecognizer(swipe_recognizer);

        dialog.OnClose += OnCloseListener;

        BRARELORAnalytics.View("yoyo_depot");
    }

    /// <summary>
    /// Moves the selection one notch per recognized swipe: a left swipe goes to the next item, and
    /// any other direction goes to the previous one.
    /// </summary>
    void SwipeListener(TKSwipeRecognizer recognizer) {

        if (is_swipe_active) return;

        float container_x_pos = container.anchoredPosition.x;
        // The current notch is read back from the container position, e.g. x = -150 gives
        // round(150 / 72) = 2, clamped to the child range.
        int current_notch_idx = Mathf.Clamp(Mathf.RoundToInt(-container_x_pos / item_width), 0, container.childCount - 1);

        int target_notch_idx = current_notch_idx;
        if (recognizer.completedSwipeDirection == TKSwipeDirection.Left) {
            target_notch_idx++;
        } else {
            target_notch_idx--;
        }
        target_notch_idx = Mathf.Clamp(target_notch_idx, 0, container.childCount - 1);

        // At either end the clamped target equals the current notch, so the swipe does nothing.
        if (target_notch_idx != current_notch_idx) {
            is_swipe_active = true;

            // While the tween runs, both buttons are hidden, the cursor uses its plain sprite and
            // the old label is hidden.
            equip_button.gameObject.SetActive(false);
            unlock_button.gameObject.SetActive(false);
            cursor.sprite = cursor_sprite;
            container.GetChild(current_notch_idx).FindChild("label").GetComponent<Text>().enabled = false;

            // SetUpdate(true) runs the tween on unscaled time, so it still moves when
            // Time.timeScale is 0.
            container.GetComponent<RectTransform>()
                .DOAnchorPosX(GetNotchPosition(target_notch_idx), 0.15f)
                .SetEase(scroll_curve)
                .SetUpdate(true)
                .OnKill(delegate {
                // Once the tween is killed, the id is parsed from the target item's name. The
                // equipped yoyo shows no button, an owned one shows equip, and a locked one shows
                // unlock with its price.
                YoyoID new_yoyo_id = (YoyoID) int.Parse(container.GetChild(target_notch_idx).name);
                if (new_yoyo_id == profile.GetEquippedYoyoID()) {
                    equip_button.gameObject.SetActive(false);
                    unlock_button.gameObject.SetActive(false);
                    cursor.sprite = cursor_selected_sprite;
                } else {
                    if (!profile.GetIsYoyoLocked(new_yoyo_id)) {
                        equip_button.gameObject.SetActive(true);
                        unlock_button.gameObject.SetActive(false);
                    } else {
                        equip_button.gameObject.SetActive(false);
                        unlock_button.gameObject.SetActive(true);
                        price_text.text = "" + yoyo_def_provider.Get(new_yoyo_id).gold_price;
                        price_text.GetComponent<ForceEvenWidth>().Sync();

                        SyncUnlockButton(new_yoyo_id);
                    }
                    cursor.sprite = cursor_sprite;
                }
                container.GetChild(target_notch_idx).FindChild("label").GetComponent<Text>().enabled = true;
                selected_yoyo_id = new_yoyo_id;

                // Clearing the flag only here is what keeps tweens from overlapping.
                is_swipe_active = false;
            });

            audio_player.Play(audio_provider.Get("panel_swoosh"), 1f, ChannelNames.gui, false, false);
        }
    }

    /// <summary>
    /// A gold change can make the shown yoyo affordable or not, so the unlock button is
    /// re-evaluated; both gold values are ignored.
    /// </summary>
    void OnGoldChangedListener(int nv, int ov) {
        SyncUnlockButton(selected_yoyo_id);
    }

    /// <summary>
    /// Enables the unlock button only when the profile can buy the yoyo; while the button is
    /// inactive this does nothing.
    /// </summary>
    void SyncUnlockButton(YoyoID yoyo_id) {
        if (!unlock_button.IsActive()) return;

        if (profile.CanBuyYoyo(yoyo_id)) {
            unlock_button.interactable = true;
        } else {
            unlock_button.interactable = false;
        }
    }

    /// <summary>
    /// Hands the borrowed gold gauge back to the parent saved in Init.
    /// </summary>
    void OnCloseListener() {
        gold_gauge.transform.SetParent(og_gold_gauge_parent);
    }

    /// <summary>
    /// Container x that places a notch under the cursor, e.g. notch 3 gives -216; SwipeListener
    /// inverts this formula.
    /// </summary>
    float GetNotchPosition(int notch_idx) {
        return -notch_idx * item_width;
    }

    /// <summary>
    /// Maps an id to its item's sibling index, using the first item when no child has that id's
    /// name.
    /// </summary>
    int GetNotchIdxOfYoyoID(YoyoID yoyo_id) {
        Transform item_go = container.FindChild(((int) yoyo_id).ToString());
        if (item_go == null) { // ! This would happen if we picked a yoyo from injected save data (hence, we need to validate the YoyoID's).
            item_go = container.GetChild(0);
        }
        return item_go.GetSiblingIndex();
    }

    /// <summary>
    /// Undoes the TouchKit and profile registrations made in Init; the profile lookup is
    /// null-checked before unsubscribing.
    /// </summary>
    void OnDestroy() {
        TouchKit.removeGestureRecognizer(swipe_recognizer);

        if (Util.GetProfile() != null) {
            Util.GetProfile().OnGoldChanged -= OnGoldChangedListener;
        }
    }

}
