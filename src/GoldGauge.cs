using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class GoldTransaction : MonoBehaviour {
  public AudioClip credit_clip;
  public AudioClip debit_clip;
  public Text gold_text;
  public Text tx_text;
  public Image tx_icon_image;
  public Sprite gem_icon;
  public Sprite ad_icon;
  public Sprite android_share_icon;
  public Sprite ios_share_icon;
  public Sprite iap_icon;
  public Sprite level_icon;
  public Sprite resurrection_icon;
  public Sprite yoyo_icon;

  private void InitCommon(int gold) {
    AudioClip clip = gold >= 0 ? credit_clip : debit_clip;
    Util.GetRoot().GetComponent<AudioPlayer>().PlayRaw(clip, 0.75f);

    GetComponent<CanvasGroup>().DOFade(1, 0.35f).SetUpdate(true);
    GetComponent<RectTransform>().DOAnchorPosY(GetComponent<RectTransform>().anchoredPosition.y + 25, 1.5f)
      .SetEase(Ease.OutBack).SetUpdate(true);
    GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetDelay(1).SetUpdate(true)
      .OnComplete(() => {
        Destroy(gameObject);
      });
  }

  public void InitForGems(int gems, int gold) {
    InitCommon(gold);
    tx_icon_image.sprite = gem_icon;
    tx_icon_image.SetNativeSize();
    tx_text.text = FormatNumberText(gems);
    tx_icon_image.GetComponent<LayoutElement>().enabled = false;
    gold_text.text = FormatGoldText(gold);
  }

  void InitForIconographicTX(Sprite icon, int gold) {
    InitCommon(gold);
    tx_text.gameObject.SetActive(false);
    tx_icon_image.sprite = icon;
    tx_icon_image.SetNativeSize();
    if(icon != ad_icon) {
      tx_icon_image.GetComponent<LayoutElement>().preferredWidth = icon.rect.width / 2f;
      tx_icon_image.GetComponent<LayoutElement>().preferredHeight = icon.rect.height / 2f;
    }
    else {
      tx_icon_image.GetComponent<LayoutElement>().enabled = false;
    }
    gold_text.text = FormatGoldText(gold);
  }

  public void InitForAds(int gold) {
    InitForIconographicTX(ad_icon, gold);
  }

  public void InitForShare(int gold) {
    Sprite share_icon = android_share_icon;
  #if UNITY_IOS
    share_icon = ios_share_icon;
  #endif

    InitForIconographicTX(share_icon, gold);
  }

  public void InitForIAP(int gold) {
    InitForIconographicTX(iap_icon, gold);
  }

  public void InitForLevelPurchase(int gold) {
    InitForIconographicTX(level_icon, gold);
  }

  public void InitForYoyoPurchase(int gold) {
    InitForIconographicTX(yoyo_icon, gold);
  }

  public void InitForResurrection(int gold) {
    InitForIconographicTX(resurrection_icon, gold);
  }

  string FormatNumberText(int num) {
    if (Mathf.Abs(num) > 999999) {
      return (num/1000000f).ToString("N1") + "M";
    }
    else if (Mathf.Abs(num) > 999) {
      return (num/1000f).ToString("N1") + "K";
    }

    return num.ToString();
  }

  string FormatGoldText(int num) {
    string prefix = num >= 0 ? "+" : string.Empty;
    return prefix + FormatNumberText(num);
  }
}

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

  private Vector2 iap_dialog_offset;

  static float gems_to_gold_conversion_rate = 0.05f;

  private void Start() {
    var root_go = Util.GetRoot();

    audio_provider  = root_go.GetComponent<AudioProvider>();
    audio_player    = root_go.GetComponent<AudioPlayer>();
    iap_handler     = root_go.GetComponent<IAPHandler>();
    text            = GetComponentInChildren<Text>();
    container_button = container.GetComponent<Button>();
    container_button.onClick.AddListener(() => {
      if (!iap_menu_go) {
        audio_player.Play(audio_provider.Get("gui_click_0"), 1f, ChannelNames.gui);
          iap_menu_go = Instantiate(iap_menu_fab);
          iap_menu_go.transform.SetParent(Util.GetGUICanvas().transform, false);
          iap_menu_go.GetComponent<IAPMenu>().gold_gauge = this;
          iap_menu_go.transform.FindChild("iap_menu").GetComponent<RectTransform>().anchoredPosition = iap_dialog_offset;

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

    container.DOPunchScale(new Vector3(0.23f, 0.23f, 0.23f), 0.23f, 1, 0.35f).SetUpdate(true);
  }

  public delegate void OnCloseIAPFun();
  public delegate void OnOpenIAPFun(Dialog iap_dialog);
}
