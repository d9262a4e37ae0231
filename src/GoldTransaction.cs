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
