/*
 * Sells three consumable gold packs through Unity IAP and credits them to the profile. Start
 * begins initialization while no store controller is stored, and OnInitialized stores the
 * controller in static fields shared by all instances. BuyProductID starts a store purchase only
 * when none is pending and keeps its callback until ProcessPurchase or OnPurchaseFailed reports
 * back; DoPurchase maps the product id to a gold amount, adds it and shows a popup.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;

public class IAPHandler : MonoBehaviour, IStoreListener {
  public static string product_id_gold_small = "gold_small";
  public static string product_id_gold_medium = "gold_medium";
  public static string product_id_gold_large = "gold_large";

  public static int product_amount_gold_small = 6000;
  public static int product_amount_gold_medium = 14000;
  public static int product_amount_gold_large = 30000;

  public bool debug_mode = false;

  /// <summary>
  /// Static, so a later instance reuses a store that an earlier one initialized.
  /// </summary>
  private static IStoreController store_controller = null;
  private static IExtensionProvider store_extension_provider = null;

  /// <summary>
  /// Callback of the purchase in flight; while non-null, new purchases are refused until a store
  /// callback clears it.
  /// </summary>
  private Action<bool> on_complete_buy_product_id;
  /// <summary>
  /// Per instance, so it only blocks repeat calls on this component while the asynchronous init
  /// runs.
  /// </summary>
  private bool is_initializing = false;

  public IAPMenu iap_menu;

  private void Start() {
    if (store_controller == null) {
      InitializePurchasing();
    }
  }

  public void InitializePurchasing() {
    if (IsInitialized() || is_initializing) {
      return;
    }

    is_initializing = true;

    var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
    builder.AddProduct(product_id_gold_small,  ProductType.Consumable);
    builder.AddProduct(product_id_gold_medium, ProductType.Consumable);
    builder.AddProduct(product_id_gold_large,  ProductType.Consumable);
    UnityPurchasing.Initialize(this, builder);
  }


  public bool IsInitialized() {
    return (store_controller != null && store_extension_provider != null);
  }

  /// <summary>
  /// A call made while one is pending fails at once with false and leaves the pending callback in
  /// place.
  /// </summary>
  public void BuyProductID(string product_id, Action<bool> on_complete = null) {
    if (on_complete_buy_product_id != null) {
      on_complete.CallIfNotNull(false);
      Debug.LogWarning("IAPHandler BuyProductID FAIL. Call outstanding.");
      return;
    }

    if (IsInitialized()) {
      Product product = store_controller.products.WithID(product_id);

      // Debug mode credits gold directly without the store, but still needs initialization.
      if (debug_mode) {
        DoPurchase(product);
        on_complete.CallIfNotNull(true);
      }
      else if (product != null && product.availableToPurchase) {
        Debug.Log(string.Format("IAPHandler Purchasing product asychronously: '{0}'", product.definition.id));
        // Kept for ProcessPurchase or OnPurchaseFailed, which report the result later.
        on_complete_buy_product_id = on_complete;
        store_controller.InitiatePurchase(product);
      }
      else {
        on_complete.CallIfNotNull(false);
        Debug.LogWarning("IAPHandler BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
      }
    }
    else {
      on_complete.CallIfNotNull(false);
      Debug.LogWarning("IAPHandler BuyProductID FAIL. Not initialized.");
    }
  }

  /// <summary>
  /// Needs the store initialized and a known product id.
  /// </summary>
  public string GetLocalizedPrice(string product_id) {
    return store_controller.products.WithID(product_id).metadata.localizedPriceString;
  }

  public string GetCurrencyCode(string product_id) {
    return store_controller.products.WithID(product_id).metadata.isoCurrencyCode;
  }

  public void RestorePurchases() {
    if (!IsInitialized()) {
      Debug.LogWarning("IAPHandler RestorePurchases FAIL. Not initialized.");
      return;
    }
    // Restoring runs only through the Apple extension on iOS and macOS; other platforms log and
    // return.
    if (Application.platform == RuntimePlatform.IPhonePlayer ||
        Application.platform == RuntimePlatform.OSXPlayer) {
      var apple = store_extension_provider.GetExtension<IAppleExtensions>();
      apple.RestoreTransactions((bool result) => {
        Debug.Log("IAPHandler RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
      });
    }
    else {
      Debug.LogWarning("IAPHandler RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
    }
  }

  // Initialization is complete
  public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
    Debug.Log("IAPHandler Initialized.");
    store_controller         = controller;
    store_extension_provider = extensions;
    is_initializing = false;
  }

  /// <summary>
  /// Clearing the flag lets a later InitializePurchasing call retry.
  /// </summary>
  public void OnInitializeFailed(InitializationFailureReason error) {
    Debug.LogWarning("IAPHandler Initialize Failed. Reason:" + error);
    is_initializing = false;
  }


  /// <summary>
  /// Credits the product, reports success to any pending buyer and returns Complete so the store
  /// treats the consumable as delivered; with no pending callback the gold is still added.
  /// </summary>
  public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
    DoPurchase(args.purchasedProduct);
    on_complete_buy_product_id.CallIfNotNull(true);
    on_complete_buy_product_id = null;
    return PurchaseProcessingResult.Complete;
  }

  /// <summary>
  /// Matches ids by ordinal comparison; gold_medium adds 14000 gold and shows a 14000 popup. An
  /// unknown id only logs, yet BRARELORAnalytics.IAP is called for every id.
  /// </summary>
  void DoPurchase(Product product) {
    string product_id = product.definition.id;
    if (String.Equals(product_id, product_id_gold_small, StringComparison.Ordinal)) {
      Debug.Log(string.Format("DoPurchase Product: '{0}'", product_id));
      Util.GetProfile().AddGold(product_amount_gold_small);
      iap_menu.TriggerGoldPopup(product_amount_gold_small);
    }
    else if (String.Equals(product_id, product_id_gold_medium, StringComparison.Ordinal)) {
      Debug.Log(string.Format("DoPurchase: PASS. Product: '{0}'", product_id));
      Util.GetProfile().AddGold(product_amount_gold_medium);
      iap_menu.TriggerGoldPopup(product_amount_gold_medium);
    }
    else if (String.Equals(product_id, product_id_gold_large, StringComparison.Ordinal)) {
      Debug.Log(string.Format("DoPurchase: PASS. Product: '{0}'", product_id));
      Util.GetProfile().AddGold(product_amount_gold_large);
      iap_menu.TriggerGoldPopup(product_amount_gold_large);
    }
    else {
      Debug.LogWarning(string.Format("IAPHandler ProcessPurchase: FAIL. Unrecognized product: '{0}'", product_id));
    }
    BRARELORAnalytics.IAP(product_id);
  }

  /// <summary>
  /// Reports failure to any pending buyer and clears it so the next BuyProductID can proceed.
  /// </summary>
  public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
    on_complete_buy_product_id.CallIfNotNull(false);
    on_complete_buy_product_id = null;
    Debug.LogWarning(string.Format("IAPHandler OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
  }
}
