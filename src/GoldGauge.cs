/*
 * Shows the player's gold and animates gold gains. Init binds it to a Profile and follows
 * OnGoldChanged until OnDestroy; Start makes the container button open or close an IAP menu
 * dialog, relayed through this gauge's own open and close events; each Animate method spawns a
 * GoldTransaction popup and pulses the container.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class GoldGauge : MonoBehaviour {
  public GameObject transaction_fab;
  public GameObject iap_menu_fab;
  public Transform container;
  public Text text;

  public event OnOpenIAPFun OnOpenIAPDialog;
  public event OnCloseIAPFun OnCloseIAPDialog;

  private IAPHandler iap_handler;
  private GameObject iap_menu_go;
  private Button container_button;
  private AudioProvider audio_provider;
  private AudioPlayer audio_player;
  private Profile profile;

  /// <summary>
  /// Placement of the IAP menu, set through Init; zero when not given.
  /// </summary>
  private Vector2 iap_dialog_offset;

  /// <summary>
  /// Gems convert at 5%: 100 gems give 5 gold, 19 gems give 0.
  /// </summary>
  static float gems_to_gold_conversion_rate = 0.05f;

  private void Start() {
    var root_go = Util.GetRoot();

    audio_provider  = root_go.GetComponent<AudioProvider>();
    audio_player    = root_go.GetComponent<AudioPlayer>();
    iap_handler     = root_go.GetComponent<IAPHandler>();
    text            = GetComponentInChildren<Text>();
    container_button = container.GetComponent<Button>();
    container_button.onClick.AddListener(() => {
      // The button toggles the menu: it opens one when none exists, and a destroyed menu counts as
      // none through Unity's object bool check; otherwise it closes the open one.
      if (!iap_menu_go) {
        audio_player.Play(audio_provider.Get("gui_click_0"), 1f, ChannelNames.gui);
          iap_menu_go = Instantiate(iap_menu_fab);
          iap_menu_go.transform.SetParent(Util.GetGUICanvas().transform, false);
          iap_menu_go.GetComponent<IAPMenu>().gold_gauge = this;
          iap_menu_go.transform.FindChild("iap_menu").GetComponent<RectTransform>().anchoredPosition = iap_dialog_offset;

          // Moves the gauge last among its siblings, which draws it over earlier siblings.
          transform.SetAsLastSibling();
          OnOpenIAPDialog.CallIfNotNull(iap_menu_go.GetComponent<Dialog>());
          iap_menu_go.GetComponent<Dialog>().OnClose += () => {
            OnCloseIAPDialog.CallIfNotNull();
          };
        } else {
          iap_menu_go.GetComponent<Dialog>().Close();
        }
    });
  }

  /// <summary>
  /// Shows the current gold and subscribes to changes; OnDestroy unsubscribes only when a profile
  /// was given.
  /// </summary>
  public void Init(Profile profile, Vector2 iap_dialog_offset) {
    this.profile = profile;
    SetValue(profile.GetGold());
    profile.OnGoldChanged += OnGoldChangedListener;
    this.iap_dialog_offset = iap_dialog_offset;
  }

  public void Init(Profile profile) {
    Init(profile, Vector2.zero);
  }

  public void SetValue(int val) {
    text.text = val.ToString();
  }

  void OnDestroy() {
    if (profile == null) {
      return;
    }
    profile.OnGoldChanged -= OnGoldChangedListener;
  }

  void OnGoldChangedListener(int nv, int ov) {
    SetValue(nv);
  }

  public void AnimateGemTransaction(int gems) {
    int gold = ConvertGemsToGold(gems);
    // Skips popup and pulse when the gems give no gold, such as under 20 gems.
    if (gold > 0) {
      SpawnUninitializedTransaction().InitForGems(gems, gold);
      PulseContainer();
    }
  }

  public void AnimateAdTransaction(int gold) {
    SpawnUninitializedTransaction().InitForAds(gold);
    PulseContainer();
  }

  public void AnimateShareTransaction(int gold) {
    SpawnUninitializedTransaction().InitForShare(gold);
    PulseContainer();
  }

  public void AnimateResurrectionTransaction(int gold) {
    SpawnUninitializedTransaction().InitForResurrection(gold);
    PulseContainer();
  }

  public void AnimateYoyoTransaction(int gold) {
    SpawnUninitializedTransaction().InitForYoyoPurchase(gold);
    PulseContainer();
  }

  public void AnimateIAPTransaction(int gold) {
    SpawnUninitializedTransaction().InitForIAP(gold);
    PulseContainer();
  }

  public void AnimateLevelTransaction(int gold) {
    SpawnUninitializedTransaction().InitForLevelPurchase(gold);
    PulseContainer();
  }

  public static int ConvertGemsToGold(float gems) {
    return Mathf.FloorToInt(gems * gems_to_gold_conversion_rate);
  }

  /// <summary>
  /// Parents the popup to the gauge first so its anchored position 8 units up is relative to the
  /// gauge, then moves it under the root canvas keeping that world position.
  /// </summary>
  GoldTransaction SpawnUninitializedTransaction() {
    var new_tx = Instantiate(transaction_fab);
    new_tx.transform.SetParent(transform, false);
    new_tx.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 8f);
    new_tx.transform.SetParent(Util.GetRootCanvas().transform);

    return new_tx.GetComponent<GoldTransaction>();
  }

  void PulseContainer() {
    // Don't let animations step on one another.
    container.DOKill();
    container.transform.localScale = Vector3.one;

    // Punches scale by 0.23 over 0.23 s with one vibration; SetUpdate(true) runs it on unscaled
    // time, so it plays even at time scale zero.
    container.DOPunchScale(new Vector3(0.23f, 0.23f, 0.23f), 0.23f, 1, 0.35f).SetUpdate(true);
  }

  public delegate void OnCloseIAPFun();
  public delegate void OnOpenIAPFun(Dialog iap_dialog);
}
