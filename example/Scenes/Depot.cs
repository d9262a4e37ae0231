using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {

	// The yoyo_depot scene: YoyoDepotScreen on "gui_canvas" (where the gold store opens) with the
	// back button and the gold gauge, whose button is gold_button.
	public static void BuildDepot () {
		var top = Top("yoyo_depot", "scene_root", Util.GetRoot().transform);
		var screen = top.AddComponent<YoyoDepotScreen>();
		var canvas = CanvasGo("gui_canvas", top.transform, Util.GetGUICamera(), typeof(CanvasController));
		screen.back_button = Button<Button>("back_button", canvas.transform, "BACK", 50, 18, -60, 140);
		screen.gold_button = GoldGaugeUi(canvas.transform, 50, 140).container.GetComponent<Button>();
		top.SetActive(true);
	}

	// A gold gauge: "gold_gauge" > "gold_button" (its container, with the amount as text), the
	// transaction popup and the gold store it opens.
	public static GoldGauge GoldGaugeUi (Transform parent, float x, float y) {
		var gauge = Ui<GoldGauge>("gold_gauge", parent, 60, 16, x, y);
		var button = Button<Button>("gold_button", gauge.transform, "0", 60, 16);
		gauge.container = button.transform;
		gauge.text = button.GetComponentInChildren<Text>(true);
		using (EngineHost.Assets()) {
			var tx = Ui<CanvasGroup>("gold_transaction", null, 60, 16).gameObject.AddComponent<GoldTransaction>();
			tx.credit_clip = new AudioClip { name = "gold_credit" };
			tx.debit_clip = new AudioClip { name = "gold_debit" };
			tx.gold_text = Label("gold_text", tx.transform, "", 30, 16, 15);
			tx.tx_text = Label("tx_text", tx.transform, "", 20, 16, -20);
			tx.tx_icon_image = Ui<Image>("tx_icon_image", tx.transform, 10, 10, -5);
			tx.tx_icon_image.gameObject.AddComponent<LayoutElement>();
			foreach (var n in "gem ad android_share ios_share iap level resurrection yoyo".Split(' '))
				typeof(GoldTransaction).GetField(n + "_icon").SetValue(tx, new Sprite { name = n + "_icon" });
			gauge.transaction_fab = tx.gameObject;
			gauge.iap_menu_fab = IAPMenuFab();
		}
		return gauge;
	}

	// prefabs: the gold store dialog, "iap_menu" with the exit button and one button a product.
	static GameObject IAPMenuFab () {
		var menu = Stretch(Go("iap_menu_dialog", null, typeof(Dialog))).AddComponent<IAPMenu>();
		var dialog = menu.GetComponent<Dialog>();
		dialog.content = Ui<Image>("iap_menu", menu.transform, 140, 110).rectTransform;
		Button<Button>("exit_button", dialog.content, "X", 16, 16, 60, 45).gameObject.AddComponent<CloseButton>().dialog = dialog;
		menu.gold_small_button = Button<Button>("gold_small_button", dialog.content, "", 100, 20, 0, 20);
		menu.gold_medium_button = Button<Button>("gold_medium_button", dialog.content, "", 100, 20, 0, -5);
		menu.gold_large_button = Button<Button>("gold_large_button", dialog.content, "", 100, 20, 0, -30);
		dialog.blocker_go = Stretch(Go("blocker", menu.transform, typeof(Image)));
		dialog.blocker_go.SetActive(false);
		return menu.gameObject;
	}
}
