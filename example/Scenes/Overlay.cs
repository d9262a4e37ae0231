/*
 * Builds, in code, the prefabs for the play screen's pause and retry overlay and for each dialog
 * it opens. OverlayMenuFab makes the overlay tree and then calls each other builder here to fill
 * the menu's prefab fields. Every dialog goes through DialogFab, so each has the same shape: a
 * stretched root holding Dialog, a content panel, an inactive blocker, and then the dialog's own
 * component. Objects given a null parent stand alone as prefabs. Positions are offsets in points
 * from the parent's centre. ErrorDialogFab opens its own EngineHost.Assets() scope, while the
 * others rely on the caller's.
 */
using UnityEngine;
using UnityEngine.UI;

// The pause / retry overlay menu and every dialog it opens, as the editor held them. Build them
// inside EngineHost.Assets().
public static partial class Scenes {

	// PlayScreen.pause_overlay_fab: heading, play (pause) or the ad area (retry; the fact and countdown
	// while ads wait), try again, the button row, share, the gold gauge, and the blocker over all of it.
	public static GameObject OverlayMenuFab () {
		// Image requires a RectTransform, so the root becomes a UI object. The children created
		// under t below get RectTransforms too.
		var menu = Stretch(Go("overlay_menu", null, typeof(Image))).AddComponent<PlayScreenOverlayMenu>();
		var t = menu.transform;
		// Has no parent, so it stays a free-standing prefab and is not part of the menu tree.
		menu.overlay_fab = Stretch(Go("overlay", null, typeof(Image)));
		Label("main_heading", t, "", 120, 24, 0, 110);
		var row = Ui<RectTransform>("button_row", t, 160, 24, 0, -100);
		Button<PPButton>("browse_button", row, "YOYOS", 36, 20, -60);
		menu.social_button = Button<PPButton>("social_button", row, "SOCIAL", 36, 20, -20);
		menu.settings_button = Button<PPButton>("settings_button", row, "SETTINGS", 36, 20, 20);
		menu.home_button = Button<Button>("home_button", row, "HOME", 36, 20, 60);
		menu.try_again_button = Button<PPButton>("try_again_button", t, "TRY AGAIN", 100, 24, 0, -40);
		// The play button, the ad area and the ad waiting area all sit at (0, 20). The menu keeps
		// only one of them active at a time.
		menu.play_button = Button<Button>("play_button", t, "PLAY", 100, 24, 0, 20);
		menu.ad_area = Ui<RectTransform>("ad_area", t, 140, 30, 0, 20).gameObject;
		menu.ad_button = Button<Button>("ad_button", menu.ad_area.transform, "WATCH AN AD", 100, 24);
		menu.ad_waiting_area = Ui<RectTransform>("ad_waiting_area", t, 140, 50, 0, 20).gameObject;
		// The timer label sits in its own row 16 points below the centre of the waiting area. The
		// fact text sits 8 points above that centre.
		menu.ad_timer_text = Label("ad_timer_text", Ui<RectTransform>("ad_timer_row", menu.ad_waiting_area.transform, 140, 16, 0, -16), "", 140, 16);
		Tmp("fact_text", menu.ad_waiting_area.transform, "", 140, 30, 0, 8);
		menu.ad_waiting_area.SetActive(false);
		// The share button below is given this same gauge, so its reward and the menu's gold both
		// show on one gauge.
		var gauge = menu.gold_gauge = GoldGaugeUi(t, 0, 95);

		var share = Button<Button>("share_button", t, "SHARE", 60, 20, 0, 70).gameObject.AddComponent<ShareButton>();
		share.android_share_button_up = Art<Sprite>("android_share_button_up");
		share.android_share_button_down = Art<Sprite>("android_share_button_down");
		share.reward_label = Label("reward_label", share.transform, "+200", 30, 12, 40).gameObject;
		share.reward_label.SetActive(false);
		share.gold_gauge = gauge;
		menu.share_button = share.GetComponent<Button>();
		// The menu and the share button share this one Blocker. It must stay the last child
		// created under t, because later siblings render above it and would show through the
		// block.
		menu.blocker = share.blocker = Stretch(Go("blocker", t, typeof(Image))).AddComponent<Blocker>();
		menu.blocker.gameObject.SetActive(false);

		menu.retry_dialog_fab = RetryDialogFab();
		menu.settings_fab = SettingsFab();
		menu.depot_fab = DepotFab();
		menu.social_entrypoint_selector_fab = SocialEntrypointFab();
		menu.review_dialog_fab = ReviewFab();
		menu.ad_gold_buff_dialog_fab = AdGoldBuffFab();
		// Has no parent, so it is a separate prefab. Only its offset of (-65, 110) is stored with
		// it.
		var indicator = Ui<Image>("ad_buff_indicator", null, 40, 44, -65, 110).gameObject.AddComponent<AdBuffIndicator>();
		indicator.color_mask = Ui<Image>("color_mask", indicator.transform, 36, 40).rectTransform;
		menu.ad_buff_indicator_fab = indicator.gameObject;
		return menu.gameObject;
	}

	// A dialog: the stretched root with Dialog and T, its content panel and the inactive blocker.
	static T DialogFab<T> (string name, string content, float w, float h) where T : Component {
		// Dialog's fields are filled here before T is added, so T finds them already set.
		var dialog = Stretch(Go(name, null, typeof(Dialog))).GetComponent<Dialog>();
		dialog.content = Ui<Image>(content, dialog.transform, w, h).rectTransform;
		// Created after the content panel, so when it is active it draws over the content panel.
		dialog.blocker_go = Stretch(Go("blocker", dialog.transform, typeof(Image)));
		dialog.blocker_go.SetActive(false);
		return dialog.gameObject.AddComponent<T>();
	}

	static void ExitButton (Dialog dialog, float x, float y) {
		// Takes its position from the centre of the content panel. The CloseButton is wired to the
		// dialog it closes.
		Button<Button>("exit_button", dialog.content, "X", 16, 16, x, y).gameObject.AddComponent<CloseButton>().dialog = dialog;
	}

	static OutlinedText Outlined (string name, Transform parent, float w, float h, float x = 0, float y = 0) {
		var text = Ui<OutlinedText>(name, parent, w, h, x, y);
		Label("outline", text.transform, "", w, h);
		// Both layers have the same size. The fill is created second, so it draws on top of the
		// outline.
		Label("fill", text.transform, "", w, h);
		return text;
	}

	// Retry from the beginning or (for gold) from the highest active checkpoint.
	static GameObject RetryDialogFab () {
		var retry = DialogFab<RetryDialog>("retry_dialog", "content", 140, 100);
		var content = retry.GetComponent<Dialog>().content;
		retry.beginning_button = Button<PPButton>("beginning_button", content, "BEGINNING", 100, 20, 0, 20);
		retry.resurrect_button = Button<PPButton>("resurrect_button", content, "CHECKPOINT", 100, 20, 0, -10);
		// Placed 30 points right of the button's centre, so the price sits inside the checkpoint
		// button.
		Outlined("price_text", retry.resurrect_button.transform, 40, 16, 30);
		return retry.gameObject;
	}

	// Music and sound switches (sliders flipped by their handle), the contact links and the close button.
	static GameObject SettingsFab () {
		var settings = DialogFab<SettingsMenu>("settings", "content", 150, 200);
		var dialog = settings.GetComponent<Dialog>();
		ExitButton(dialog, 65, 90);
		Slider Switch (string name, float y) {
			// Passing null text gives the slider only an image and no text child.
			var slider = Button<Slider>(name, dialog.content, null, 32, 16, 40, y);
			// Whole numbers make the slider snap to integer values, which lets it work as a
			// two-state switch.
			slider.wholeNumbers = true;
			// The handle covers the whole slider, so a tap anywhere on the switch reaches
			// ToggleSliderHandle.
			Stretch(Go("handle", slider.transform, typeof(Image))).AddComponent<ToggleSliderHandle>().toggle_slider = slider;
			return slider;
		}
		settings.music_toggle = Switch("music_toggle", 50);
		settings.sfx_toggle = Switch("sfx_toggle", 25);
		settings.support_button = Button<Button>("support_button", dialog.content, "SUPPORT", 100, 16, 0, -10);
		settings.homepage_button = Button<Button>("homepage_button", dialog.content, "HOMEPAGE", 100, 16, 0, -30);
		settings.twitter_button = Button<Button>("twitter_button", dialog.content, "TWITTER", 100, 16, 0, -50);
		// Has no text, so this button is only an icon.
		settings.obvalor_icon_button = Button<Button>("obvalor_icon_button", dialog.content, null, 24, 24, 0, -78);
		return settings.gameObject;
	}

	// The yoyo depot: "dialog_bg" with the carousel (one item per def, 72 points apart, the centred
	// one selected), its cursor, equip and buy buttons (the buy button shows the price) and exit.
	static GameObject DepotFab () {
		var browser = DialogFab<YoyoBrowser>("depot", "dialog_bg", 170, 220);
		var dialog = browser.GetComponent<Dialog>();
		var bg = dialog.content;
		ExitButton(dialog, 75, 80);
		browser.container = Ui<HorizontalLayoutGroup>("container", bg, 72, 120, 0, 20).GetComponent<RectTransform>();
		// With the pivot at the left edge, the container's position is measured from its left
		// side. MiddleLeft alignment then lays the items out from that side.
		browser.container.pivot = new Vector2(0, 0.5f);
		browser.container.GetComponent<HorizontalLayoutGroup>().childAlignment = TextAnchor.MiddleLeft;
		// The cursor is 76 x 124, which is 2 points larger on every side than a 72 x 120 item.
		browser.cursor = Ui<Image>("cursor", bg, 76, 124, 0, 20);
		// Turning off raycasts on the cursor lets taps pass through it to the items underneath.
		browser.cursor.raycastTarget = false;
		browser.cursor_sprite = Art<Sprite>("cursor");
		browser.cursor_selected_sprite = Art<Sprite>("cursor_selected");
		browser.scroll_curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		browser.equip_button = Button<PPButton>("equip_button", bg, "EQUIP", 80, 20, 0, -70);
		// Shares its spot at (0, -70) with the equip button. It starts inactive, so the equip
		// button shows first.
		browser.unlock_button = Button<PPButton>("unlock_button", bg, "BUY", 80, 20, 0, -70);
		browser.price_text = Label("price_text", browser.unlock_button.transform, "", 30, 16, 20);
		browser.price_text.gameObject.AddComponent<LayoutElement>();
		browser.price_text.gameObject.AddComponent<ForceEvenWidth>();
		browser.unlock_button.gameObject.SetActive(false);

		// The item prefab has no parent. Its status indicator sits in the top-right corner, at
		// (24, 40).
		var item = Ui<YoyoScrollerItem>("scroller_item", null, 72, 120);
		Ui<Image>("image", item.transform, 48, 48, 0, 10);
		Label("label", item.transform, "", 72, 16, 0, -45);
		Ui<Image>("status_indicator", item.transform, 16, 16, 24, 40);
		item.equipped_indicator_sprite = Art<Sprite>("equipped_indicator");
		item.locked_indicator_sprite = Art<Sprite>("locked_indicator");
		browser.scroller_item_fab = item.gameObject;
		return browser.gameObject;
	}

	// The social chooser: leaderboards or achievements.
	static GameObject SocialEntrypointFab () {
		var selector = DialogFab<SocialEntrypointSelector>("social_entrypoint_selector", "content", 140, 90);
		var content = selector.GetComponent<Dialog>().content;
		selector.heading = Outlined("heading", content, 120, 20, 0, 30);
		selector.leaderboards_button = Button<PPButton>("leaderboards_button", content, "LEADERBOARDS", 110, 20, 0, 0);
		selector.achievements_button = Button<PPButton>("achievements_button", content, "ACHIEVEMENTS", 110, 20, 0, -28);
		return selector.gameObject;
	}

	// The review plea: step 1 (enjoying it?) and step 2 (rate it?), each with yes and no.
	static GameObject ReviewFab () {
		var review = DialogFab<ReviewDialog>("review_dialog", "contents", 140, 80);
		var contents = review.GetComponent<Dialog>().content;
		RectTransform Step (string name) {
			// Both steps take the full size of the content panel and have the same yes and no
			// buttons. Only which step is active tells them apart.
			var step = Ui<RectTransform>(name, contents, 140, 80);
			Button<PPButton>("yes_button", step, "YES", 50, 20, 30, -20);
			Button<PPButton>("no_button", step, "NO", 50, 20, -30, -20);
			return step;
		}
		review.step_1 = Step("step_1");
		review.step_2 = Step("step_2");
		// Only step 1 shows when the dialog opens.
		review.step_2.gameObject.SetActive(false);
		return review.gameObject;
	}

	// The offer made on returning to the app: watch an ad for the gold buff.
	static GameObject AdGoldBuffFab () {
		var offer = DialogFab<AdGoldBuffDialog>("ad_gold_buff_dialog", "container", 140, 80);
		// Unlike the other builders, this one stores the Dialog reference on the component itself.
		offer.dialog = offer.GetComponent<Dialog>();
		offer.yes_button = Button<PPButton>("yes_button", offer.dialog.content, "YES", 50, 20, 30, -20);
		offer.no_button = Button<PPButton>("no_button", offer.dialog.content, "NO", 50, 20, -30, -20);
		return offer.gameObject;
	}

	// PrefabProvider "error_dialog" (ErrorDialog.Create puts it on the root canvas).
	static GameObject ErrorDialogFab () {
		// This dialog is built outside OverlayMenuFab, so it opens its own assets scope.
		using (EngineHost.Assets()) {
			var error = DialogFab<ErrorDialog>("error_dialog", "content", 140, 80);
			var dialog = error.GetComponent<Dialog>();
			error.copy = Label("copy", dialog.content, "", 130, 40, 0, 10);
			ExitButton(dialog, 60, 30);
			return error.gameObject;
		}
	}
}
