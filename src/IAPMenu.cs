using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gold store dialog opened from the gold gauge: one button for each gold product, with its
/// price. While it is open, IAPHandler shows bought gold through it.
/// </summary>
public class IAPMenu : MonoBehaviour {

	public GoldGauge gold_gauge;
	public Button gold_small_button;
	public Button gold_medium_button;
	public Button gold_large_button;

	IAPHandler iap_handler;
	Dialog dialog;

	void Start () {
		GameObject root_go = Util.GetRoot();
		iap_handler = root_go.GetComponent<IAPHandler>();
		iap_handler.iap_menu = this;
		dialog = GetComponent<Dialog>();

		SetupBuyButton(gold_small_button, IAPHandler.product_id_gold_small);
		SetupBuyButton(gold_medium_button, IAPHandler.product_id_gold_medium);
		SetupBuyButton(gold_large_button, IAPHandler.product_id_gold_large);
	}

	void OnDestroy () {
		if (iap_handler != null && iap_handler.iap_menu == this) {
			iap_handler.iap_menu = null;
		}
	}

	/// <summary>
	/// The price shows once the store has initialized. The dialog blocks input until the purchase
	/// answers.
	/// </summary>
	void SetupBuyButton (Button button, string product_id) {
		if (iap_handler.IsInitialized()) {
			button.GetComponentInChildren<Text>().text = iap_handler.GetLocalizedPrice(product_id);
		}
		button.onClick.AddListener(() => {
			GameObject root_go = Util.GetRoot();
			root_go.GetComponent<AudioPlayer>().Play(root_go.GetComponent<AudioProvider>().Get("gui_click_0"), 1, ChannelNames.gui);
			dialog.SetBlocking(true);
			iap_handler.BuyProductID(product_id, (bool success) => {
				if (this != null) {
					dialog.SetBlocking(false);
				}
			});
		});
	}

	public void TriggerGoldPopup (int gold) {
		gold_gauge.AnimateIAPTransaction(gold);
	}
}
