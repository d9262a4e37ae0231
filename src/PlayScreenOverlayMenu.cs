/*
 * Runs the in-play overlay menu for a pause (InitPause) or a finished throw (InitTimeout). One of
 * them must be called after instantiation, and both start with InitCommon. InitCommon slides the
 * panel in, soft-mutes SFX, switches the mixer to the "pause" snapshot, adds a dim overlay behind
 * the panel and a transparent full-screen fade overlay, and wires the buttons and gold-gauge
 * events. Sub-dialogs set the shared blocker when they open and clear it from their callbacks. In
 * timeout mode Update refreshes the ad area each frame. Close unpauses and schedules destruction,
 * and OnDestroy undoes the audio, listener and overlay setup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Advertisements;

public class PlayScreenOverlayMenu : MonoBehaviour {
  public GameObject overlay_fab;
  public Button play_button;
  public Button ad_button;
  public Button share_button;
  public Button home_button;
  public PPButton social_button;
  public GameObject social_entrypoint_selector_fab;
  public PPButton settings_button;
  public PPButton try_again_button;
  public Text ad_timer_text;
  public GoldGauge gold_gauge;
  public GameObject retry_dialog_fab;
  public GameObject settings_fab;
  public GameObject depot_fab;
  public GameObject ad_buff_indicator_fab;
  public GameObject ad_area;
  public GameObject ad_waiting_area;
  public GameObject ad_gold_buff_dialog_fab;
  public GameObject review_dialog_fab;

  public Blocker blocker;

  /// <summary>
  /// Starts true, so Update leaves the ad area alone until InitTimeout sets it false; InitPause
  /// keeps it true.
  /// </summary>
  bool is_pause = true;

  /// <summary>
  /// Follows the gold gauge's IAP open and close events, so the gold-buff offer is not shown over
  /// an IAP dialog.
  /// </summary>
  bool is_iap_dialog_open = false;

  /// <summary>
  /// Dim overlay placed just behind this panel and destroyed in OnDestroy.
  /// </summary>
  GameObject overlay_go;
  /// <summary>
  /// Full-screen overlay kept as fully transparent white at sibling index 2. It is faded to opaque
  /// to hide a world reset on retry, and OnDestroy fades it back out if it is still visible.
  /// </summary>
  GameObject res_overlay_go;

  Profile profile;
  PPSocial pp_social;

  GameObject depot_go = null;
  GameObject settings_go = null;
  AudioProvider audio_provider;
  AdHandler ad_handler;

  /// <summary>
  /// True while a rewarded ad is playing, so Update stops rebuilding the ad area until the ad's
  /// result callback clears it.
  /// </summary>
  bool dont_update_ad_area = false;

  AudioMixer mixer;

  /// <summary>
  /// -1 means "not yet evaluated", so the first UpdateAdArea always applies a layout, since
  /// can_show_ad is only ever 0 or 1.
  /// </summary>
  int could_show_ad = -1;
  bool is_retrying = false;

  float pre_pause_volume;
  float unaffected_pre_pause_volume;

  /// <summary>
  /// -1 means this menu has not made the gold-buff offer yet; otherwise it holds the
  /// realtimeSinceStartup of the last offer.
  /// </summary>
  float last_ad_buff_ask_time = -1.0f;
  GameObject watch_ad_dialog_go = null;
  GameObject ad_buff_indicator_go = null;
  /// <summary>
  /// Set when a gold-buff offer is scheduled and cleared by the dialog's callbacks, so a second app
  /// resume cannot stack another offer.
  /// </summary>
  bool is_ad_buff_watch_outstanding = false;

  /// <summary>
  /// Translated once, when this component is constructed; GetNextFunFact cycles through them in
  /// this order.
  /// </summary>
  List<string> fun_facts = new List<string>{
    Lean.LeanLocalization.GetTranslationText("napoleon_fact"),
    Lean.LeanLocalization.GetTranslationText("wwii_fact"),
    Lean.LeanLocalization.GetTranslationText("louis_xvii_fact"),
    Lean.LeanLocalization.GetTranslationText("pedro_flores_fact"),
    Lean.LeanLocalization.GetTranslationText("phillipines_fact"),
    Lean.LeanLocalization.GetTranslationText("avg_dimensions_fact"),
    Lean.LeanLocalization.GetTranslationText("more_yoyos_than_children_fact"),
    Lean.LeanLocalization.GetTranslationText("toy_of_the_century_fact"),
    Lean.LeanLocalization.GetTranslationText("glass_and_ivory_fact"),
    Lean.LeanLocalization.GetTranslationText("athenian_fact")
  };

  /// <summary>
  /// Static, so the rotation continues across menu instances instead of restarting at the first
  /// fact.
  /// </summary>
  public static int last_fun_fact_idx = 0;

  void InitCommon(AudioProvider audio_provider, AudioMixer mixer) {
    GameObject root_go = Util.GetRoot();
    this.audio_provider = audio_provider;
    this.mixer = mixer;

    AudioPlayer audio_player = root_go.GetComponent<AudioPlayer>();
    pp_social = root_go.GetComponent<PPSocial>();

    profile = Util.GetProfile();
    ad_handler = root_go.GetComponent<AdHandler>();

    // Tweens the panel in from half a screen height below its placed position, with screen pixels
    // divided by the root scale. SetUpdate(true) runs the tween on unscaled time, so it still
    // animates while the game is paused.
    GetComponent<RectTransform>().DOAnchorPos(new Vector2(0.0f, -((Screen.height / Util.GetRootScale()) / 2.0f)), 0.25f, false).From().SetEase(Ease.OutBack).SetUpdate(true);
    audio_player.Play(audio_provider.Get("clipboard_appear"), 1.0f, ChannelNames.gui);

    // The soft mute and the "pause" snapshot are both reversed in OnDestroy.
    Util.GetRoot().GetComponent<SFX>().SoftMute(true);
    Util.TransitionToNamedSnapshot(mixer, "pause");

    overlay_go = Instantiate(overlay_fab);
    // Taking this panel's sibling index pushes the panel up one slot, so the overlay renders
    // behind it.
    overlay_go.transform.SetParent(transform.parent, false);
    overlay_go.transform.SetSiblingIndex(transform.GetSiblingIndex());
    Image overlay_image = overlay_go.GetComponent<Image>();
    overlay_image.DOFade(0.0f, 0.125f).From().SetUpdate(true);

    res_overlay_go = Instantiate(overlay_fab);
    res_overlay_go.transform.SetParent(transform.parent, false);
    res_overlay_go.transform.SetSiblingIndex(2);
    res_overlay_go.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

    // If a gold buff is already running, its indicator is shown at once; OnPauseAppAdBuffListener
    // adds one when a new buff is granted.
    if (Util.GetProfile().IsAdGoldBuffActive()) {
      ad_buff_indicator_go = Instantiate(ad_buff_indicator_fab);
      ad_buff_indicator_go.transform.SetParent(transform.parent, false);
    }

    Transform button_row = transform.FindChild("button_row");

    // The depot and settings dialogs are kept in depot_go and settings_go so the gold-buff
    // listener can tell whether one is open. Unity's implicit bool treats a destroyed object as
    // absent.
    button_row.FindChild("browse_button").GetComponent<PPButton>().onClick.AddListener(() => {
      blocker.SetBlocking(true);
      audio_player.Play(audio_provider.Get("gui_click_0"));
      depot_go = Instantiate(depot_fab);
      depot_go.transform.SetParent(transform.parent, false);
      Transform dialog_bg = depot_go.transform.Find("dialog_bg");
      dialog_bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 18.0f);
      Dialog.AddDialogAppearanceTween(depot_go.GetComponent<Dialog>().content);
      depot_go.GetComponent<YoyoBrowser>().Init(gold_gauge);
      depot_go.GetComponent<Dialog>().OnClose += () => {
        blocker.SetBlocking(false);
      };
    });

    UIHelper.RegisterSocialEntrypointButtonClick(social_button, blocker, audio_provider, () => {
      GameObject social_entrypoint_go = Instantiate(social_entrypoint_selector_fab);
      social_entrypoint_go.transform.SetParent(Util.GetGUICanvas().transform, false);
      Dialog.AddDialogAppearanceTween(social_entrypoint_go.GetComponent<Dialog>().content);
    });

    settings_button.onClick.AddListener(() => {
      blocker.SetBlocking(true);
      audio_player.Play(audio_provider.Get("gui_click_0"), 1.0f, ChannelNames.gui, false, false);

      settings_go = Instantiate(settings_fab);
      settings_go.transform.SetParent(transform.parent, false);
      Dialog.AddDialogAppearanceTween(settings_go.GetComponent<Dialog>().content);
      settings_go.GetComponent<Dialog>().OnClose += () => {
        blocker.SetBlocking(false);
      };
    });

    // The highest active checkpoint is looked up once, when the menu opens, and captured by the
    // try-again handler.
    WorldObject highest_active_cp = Util.GetYoyoBody().world.FindHighestActiveCheckpoint();
    CheckpointData highest_active_cp_data = (CheckpointData)highest_active_cp.data;

    try_again_button.onClick.AddListener(() => {
      blocker.SetBlocking(true);
      audio_player.Play(audio_provider.Get("gui_click_0"));

      // Checkpoint index 0 leaves nothing to resume from: the screen fades to white, the world is
      // regenerated, the yoyo resets to 0 and the menu closes. Any other checkpoint opens
      // RetryDialog, which is handed the fade overlay for its own transition.
      if (highest_active_cp_data.idx == 0) {
        res_overlay_go.GetComponent<Image>().DOFade(1.0f, 0.25f).SetUpdate(true).OnComplete(() => {
          Util.GetYoyoBody().world.Generate();
          Util.GetYoyoBody().GetComponentInParent<Yoyo>().Reset(0, () => {
            Close();
          });
        });
      } else {
        GameObject retry_go = Instantiate(retry_dialog_fab);
        retry_go.GetComponent<RetryDialog>().Init(gold_gauge, highest_active_cp, res_overlay_go);
        retry_go.transform.SetParent(transform.parent, false);
        Dialog.AddDialogAppearanceTween(retry_go.GetComponent<Dialog>().content);
        // is_retrying is set before Close so the dialog's OnClose keeps the blocker on during the
        // retry. The blocker is null-checked because the menu may already be destroyed when
        // OnClose runs.
        retry_go.GetComponent<RetryDialog>().OnRetry += () => {
          is_retrying = true;
          Close();
        };
        retry_go.GetComponent<Dialog>().OnClose += () => {
          if (blocker != null && !is_retrying) {
            blocker.SetBlocking(false);
          }
        };
      }
    });

    home_button.onClick.AddListener(() => {
      blocker.SetBlocking(true);
      audio_player.Play(audio_provider.Get("gui_click_0"));
      // Leaves the blocker set, so no other button can be pressed while the scene changes.
      root_go.GetComponent<SceneManager>().ChangeScene(
        "main_menu",
        SceneTransition.VERTICAL_SHUTTER_TRANSITION,
        () => {
          Util.time_scale = 1.0f;
          Util.SetPause(false);
        }
      );
    });

    play_button.onClick.AddListener(() => {
      audio_player.Play(audio_provider.Get("gui_click_0"));
      Close();
    });

    ad_button.onClick.AddListener(() => {
      blocker.SetBlocking(true);
      // Stops Update from redrawing the ad area while the ad is up. The first callback below
      // restores it and receives whether the ad was watched to the end; the second receives the
      // reward amount.
      dont_update_ad_area = true;
      audio_player.Play(audio_provider.Get("gui_click_0"));
      ad_handler.ShowRewardedAd(
        (bool did_finish) => {
          // The menu may be destroyed while the ad plays; Unity's null check on the blocker then
          // ends the callback.
          if (blocker == null) {
            return;
          }
          blocker.SetBlocking(false);
          dont_update_ad_area = false;
          if (!did_finish && profile != null) {
            profile.AdSkipped();
          }
        },
        (int reward_amount) => {
          if (profile == null) {
            return;
          }
          // Analytics logs profile.GetAdReward() before profile.AdReward() is applied. The gauge
          // animation uses the amount passed by the handler and starts 0.25 s later.
          BRARELORAnalytics.EarnGold(profile.GetAdReward(), "ad");
          profile.AdReward();
          Util.GetRoot().GetComponent<FunctionScheduler>().CallDelayed(() => {
            if (gold_gauge != null) {
              gold_gauge.AnimateAdTransaction(reward_amount);
            }
          }, 0.25f);
        }
      );
    });

    gold_gauge.Init(Util.GetProfile(), new Vector2(0.0f, 27.0f));
    gold_gauge.OnOpenIAPDialog += (Dialog iap_dialog) => {
      blocker.SetBlocking(true);
      Dialog.AddDialogAppearanceTween(iap_dialog.content);
      is_iap_dialog_open = true;
    };
    gold_gauge.OnCloseIAPDialog += () => {
      blocker.SetBlocking(false);
      is_iap_dialog_open = false;
    };

    // Registered here and removed in OnDestroy, together with the app-pause listener below.
    root_go.GetComponent<KeyEvents>().AddListener(KeyCode.Escape, OnWantToExitListener);

    Util.GetRoot().GetComponent<RootController>().on_pause += OnPauseAppAdBuffListener;
  }

  public void InitPause(AudioProvider audio_provider, AudioMixer mixer) {
    InitCommon(audio_provider, mixer);
    // Only the pause variant calls Util.SetPause(true), while Close calls Util.SetPause(false) for
    // both variants.
    Util.SetPause(true);
    is_pause = true;

    Text main_heading = transform.FindChild("main_heading").GetComponent<Text>();
    main_heading.text = "Paused";

    // Pause mode shows the play button with no ad area, and the share button is hidden.
    SetupPostIt(false);
    share_button.gameObject.SetActive(false);
  }

  public void InitTimeout(AudioProvider audio_provider, AudioMixer mixer, int gems) {
    InitCommon(audio_provider, mixer);
    is_pause = false;

    Text main_heading = transform.FindChild("main_heading").GetComponent<Text>();
    main_heading.text = (Util.GetYoyoBody().world.world_id == WorldID.VOID) ? "Nice Throw!" : "Oops!";

    SetupPostIt(true);

    UnityEngine.RenderTexture climax_screenshot = GameObject.Find("play_root").GetComponent<PlayScreen>().GetClimaxScreenshot();
    // The share button stays only when the climax screenshot texture exists and the yoyo reached
    // an altitude above 0.
    if (!(climax_screenshot.IsCreated() && (Util.GetYoyoBody().last_altitude_reached > 0.0f))) {
      share_button.gameObject.SetActive(false);
    }

    // Gold is credited 0.85 s after the menu opens, as the gauge's gem animation starts.
    Util.GetRoot().GetComponent<FunctionScheduler>().CallDelayed(() => {
      if (gold_gauge != null) {
        gold_gauge.AnimateGemTransaction(gems);
      }

      int gold = GoldGauge.ConvertGemsToGold(gems);
      profile.AddGold(gold);

      // The buff adds half the gold, truncated. For example, 7 gold gives a bonus of (int)3.5 = 3.
      // The gold >= 2 check skips the case where the bonus would truncate to 0.
      if (Util.GetYoyoBody().is_gold_buffed && gold >= 2) {
        int gold_bonus = (int)(gold * 0.5f);
        profile.AddGold(gold_bonus);

        Util.GetRoot().GetComponent<FunctionScheduler>().CallDelayed(() => {
          if (gold_gauge != null) {
            gold_gauge.AnimateAdTransaction(gold_bonus);
          }
        }, 0.75f);

        BRARELORAnalytics.EarnGold(gold_bonus, "play_buff");
      }

      BRARELORAnalytics.EarnGold(gold, "play");

      // The review prompt appears only after a VOID-world throw, if the profile has not been asked
      // yet, 0.45 s after the gold is credited. The flag is saved at once, and the this == null
      // check covers a menu destroyed during the delay.
      if (Util.GetYoyoBody().world.world_id == WorldID.VOID && !profile.HasBeenAskedToReview()) {
        Util.GetRoot().GetComponent<FunctionScheduler>().CallDelayed(() => {
          if (this == null) {
            return;
          }

          GameObject review_go = Instantiate(review_dialog_fab);
          review_go.transform.SetParent(Util.GetGUICanvas().transform, false);
          Dialog.AddDialogAppearanceTween(review_go.transform.FindChild("contents").GetComponent<RectTransform>());
          profile.data.has_been_asked_to_review = true;
          profile.Save();
        }, 0.45f);
      }
    }, 0.85f);
  }

  /// <summary>
  /// Unpauses at once but destroys the menu four frames later at the target frame rate, e.g. 4/60 ≈
  /// 0.067 s at 60 fps. The null check covers destruction by other means in between.
  /// </summary>
  public void Close() {
    Util.SetPause(false);

    Util.GetRoot().GetComponent<FunctionScheduler>().CallDelayed(() => {
      if (this == null) {
        return;
      }
      Destroy(this.gameObject);
    }, 4 * (1.0f / Application.targetFrameRate));
  }

  void OnDestroy() {
    Profile profile = Util.GetProfile();
    // SFX is unmuted only when the profile has it enabled, so an SFX-off setting survives closing
    // the menu.
    if (profile != null && profile.IsSFXEnabled()) {
      Util.GetRoot().GetComponent<SFX>().SoftMute(false);
    }
    Util.TransitionToNamedSnapshot(mixer, "normal", 0.25f);

    Util.GetRoot().GetComponent<KeyEvents>().RemoveListener(KeyCode.Escape, OnWantToExitListener);
    Util.GetRoot().GetComponent<RootController>().on_pause -= OnPauseAppAdBuffListener;

    if (ad_buff_indicator_go != null) {
      Destroy(ad_buff_indicator_go);
    }

    Destroy(overlay_go);
    // After a retry transition the fade overlay is still opaque, so it is faded out over 0.25 s
    // before removal; otherwise it is destroyed at once.
    if (res_overlay_go.GetComponent<Image>().color.a != 0.0f) {
      res_overlay_go.GetComponent<Image>().DOFade(0.0f, 0.25f).OnComplete(() => {
        Destroy(res_overlay_go);
      });
    } else {
      Destroy(res_overlay_go);
    }
  }

  void Update() {
    // Only timeout mode refreshes the ad area, and not while a rewarded ad is showing.
    if (is_pause || dont_update_ad_area) {
      return;
    }

    UpdateAdArea();
  }

  void SetupPostIt(bool timeout) {
    // Timeout mode hides play and fills the ad area at once, so it is correct before the first
    // Update. Pause mode shows play and hides both ad elements.
    if (timeout) {
      play_button.gameObject.SetActive(false);
      UpdateAdArea();
    } else {
      play_button.gameObject.SetActive(true);
      ad_area.SetActive(false);
      ad_button.gameObject.SetActive(false);
    }
  }

  void UpdateAdArea() {
    bool is_ad_available = ad_handler.IsAdAvailable();
    // 1 only when the profile allows an ad and the handler has one ready; 0 otherwise.
    int can_show_ad = (profile.CanShowAd() && is_ad_available ? 1 : 0);

    GameObject time_row = ad_waiting_area.transform.FindChild("ad_timer_row").gameObject;
    // The layout is switched only when the value changes. Switching to 0 picks the next fun fact
    // and shows the timer row only when the profile itself blocks ads, not when an ad is merely
    // unavailable.
    if (can_show_ad != could_show_ad) {
      if (can_show_ad == 1 && is_ad_available) {
        ad_area.SetActive(true);
        ad_waiting_area.SetActive(false);
      } else if (can_show_ad == 0) {
        ad_area.SetActive(false);
        ad_waiting_area.SetActive(true);

        ad_waiting_area.transform.FindChild("fact_text").GetComponent<TMPro.TextMeshProUGUI>().text = GetNextFunFact();
        time_row.SetActive(!profile.CanShowAd());
      }
    }

    // The countdown text is refreshed on every call while ads cannot be shown.
    if (can_show_ad == 0) {
      ad_timer_text.text = profile.GetAdCountdown();
    }

    // Example: the profile's countdown ends while no ad is loaded. can_show_ad stays 0, so the
    // layout is not rebuilt, and this step hides the timer row. Once an ad loads, can_show_ad
    // becomes 1 and the ad area replaces the waiting area.
    if (can_show_ad == 0 && profile.CanShowAd() && time_row.gameObject.activeSelf) {
      time_row.SetActive(false);
    }

    could_show_ad = can_show_ad;
  }

  string GetNextFunFact() {
    // Post-increments the shared index and passes it to Util.Wrap with bounds 0 and Count-1 to
    // pick the fact.
    return fun_facts[Util.Wrap(last_fun_fact_idx++, 0, fun_facts.Count - 1)];
  }

  /// <summary>
  /// Returns false for every Escape press it receives while the menu exists.
  /// </summary>
  bool OnWantToExitListener() {
    return false;
  }

  /// <summary>
  /// Called by RootController on each app pause change. On resume, it offers the gold-buff ad only
  /// when no watch-ad, IAP, settings or depot dialog is open, an ad is ready, the profile is
  /// eligible and no offer is outstanding.
  /// </summary>
  void OnPauseAppAdBuffListener(bool is_paused) {
    AdHandler ad_handler = Util.GetRoot().GetComponent<AdHandler>();
    if (!is_paused && watch_ad_dialog_go == null && !is_iap_dialog_open && !settings_go && !depot_go &&
      ad_handler.IsAdAvailable() && Util.GetProfile().IsEligibleForAdGoldBuff() && !is_ad_buff_watch_outstanding) {
      // Allows at most one offer per 60 s of real time; the -1 sentinel lets the first offer
      // through at once.
      if (Time.realtimeSinceStartup > last_ad_buff_ask_time + 60.0f || last_ad_buff_ask_time == -1.0f) {
        // The blocker and the outstanding flag are set now, before the delayed dialog exists, so
        // taps and repeated resumes during the four-fixed-step delay are held off.
        blocker.SetBlocking(true);
        is_ad_buff_watch_outstanding = true;
        last_ad_buff_ask_time = Time.realtimeSinceStartup;
        Util.GetRoot().GetComponent<FunctionScheduler>().CallDelayed(() => {
          watch_ad_dialog_go = Instantiate(ad_gold_buff_dialog_fab);
          watch_ad_dialog_go.transform.SetParent(Util.GetGUICanvas().transform, false);
          // The first callback saves the buff time to the profile even if the menu is gone. If the
          // menu still exists, it then shows the buff indicator and releases the blocker. The
          // second callback only clears the outstanding flag and the blocker.
          watch_ad_dialog_go.GetComponent<AdGoldBuffDialog>().Init(() => {
            Profile profile = Util.GetProfile();
            if (profile != null) {
              Util.GetProfile().data.last_ad_gold_buff_time = Util.ToUnixEpoch(DateTime.Now);
              Util.GetProfile().Save();
            }
            if (this == null || blocker == null) {
              return;
            }
            ad_buff_indicator_go = Instantiate(ad_buff_indicator_fab);
            ad_buff_indicator_go.transform.SetParent(transform.parent, false);
            is_ad_buff_watch_outstanding = false;
            blocker.SetBlocking(false);
          }, () => {
            if (this == null || blocker == null) {
              return;
            }
            is_ad_buff_watch_outstanding = false;
            blocker.SetBlocking(false);
          });
          Dialog.AddDialogAppearanceTween(watch_ad_dialog_go.transform.FindChild("container").GetComponent<RectTransform>());
        }, Time.fixedDeltaTime*4.0f);
      }
    }
  }
}
