/*
 * Shows the dialog offered after a failed run, with two ways back: start over from the beginning,
 * or pay gold to resurrect at the highest active checkpoint. Init sets the price and keeps the
 * resurrect button enabled only while the profile's gold covers it, listening to OnGoldChanged.
 * Each button blocks the dialog, fades in an overlay, rebuilds the world, resets the yoyo and
 * raises OnRetry before closing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RetryDialog : MonoBehaviour {

    public delegate void OnRetryFun();
    public OnRetryFun OnRetry;

    public PPButton beginning_button;
    public PPButton resurrect_button;

    private Dialog dialog;
    private int resurrect_price;
    private int cp_idx;

    private void Start() {
        dialog = GetComponent<Dialog>();
        // Back does not close this dialog; only the two buttons do.
        dialog.close_on_back = false;
    }

    private void OnDestroy() {
        Util.GetProfile().OnGoldChanged -= OnGoldChangedListener;
    }

    public void Init(GoldGauge gold_gauge, WorldObject highest_active_cp, GameObject res_overlay_go) {
        GameObject root_go = Util.GetRoot();
        Profile profile = Util.GetProfile();
        AudioPlayer audio_player = root_go.GetComponent<AudioPlayer>();
        AudioProvider audio_provider = root_go.GetComponent<AudioProvider>();

        int min_price = 400;
        CheckpointData cp_data = (CheckpointData)highest_active_cp.data;
        cp_idx = cp_data.idx;
        // The price is 400 plus 1000 per 2000 units of the checkpoint's height converted to layer
        // 0. A height of 3000 gives 400 + 1500 = 1900; Max keeps it at least 400.
        resurrect_price = min_price + (int)(1000 * (World.LayerToLayerTransform(highest_active_cp.layer, 0, highest_active_cp.position.y) / 2000));
        resurrect_price = Mathf.Max(min_price, resurrect_price);

        SyncResurrectButton(profile.GetGold());

        // OnDestroy unsubscribes as well, so the profile keeps no handler to a destroyed dialog.
        profile.OnGoldChanged += OnGoldChangedListener;


        resurrect_button.transform.FindChild("price_text").GetComponent<OutlinedText>().text = resurrect_price.ToString();
        resurrect_button.onClick.AddListener(() => {
            dialog.SetBlocking(true);
            audio_player.Play(audio_provider.Get("gui_click_0"), 1f, ChannelNames.gui);
            // The listener is removed before the payment, so spending the gold does not disable
            // the button during the transition.
            Util.GetProfile().OnGoldChanged -= OnGoldChangedListener;
            // SetUpdate(true) lets the fade run on unscaled time, so it still plays if the game's
            // time scale is paused.
            res_overlay_go.GetComponent<Image>().DOFade(1f, 0.25f).SetUpdate(true).OnComplete(() => {

                // Any Conductor is switched off while the world is regenerated and the yoyo is
                // reset, and switched back on in the delayed call.
                Conductor conductor = GameObject.FindObjectOfType<Conductor>();
                if (conductor != null)
                {
                    conductor.enabled = false;
                }

                Util.GetYoyoBody().world.Generate();
                Util.GetYoyoBody().world.enabled = false;
                if (highest_active_cp != null) {
                    profile.AddGold(-resurrect_price);
                    BRARELORAnalytics.SpendGold(resurrect_price, "resurrection", "cp_" + cp_data.idx);
                    gold_gauge.AnimateResurrectionTransaction(-resurrect_price);
                    Util.GetYoyoBody().GetComponentInParent<Yoyo>().Reset(cp_data.idx, null);
                    // OnRetry, turning the Conductor back on and closing happen after the
                    // scheduler's delay of 1, not right after the reset.
                    root_go.GetComponent<FunctionScheduler>().CallDelayed(() =>
                    {
                        Util.CallIfNotNull(OnRetry);

                        if (conductor != null)
                        {
                            conductor.enabled = true;
                        }

                        dialog.Close();
                    }, 1);
                }
            });
        });

        beginning_button.onClick.AddListener(() => {
            dialog.SetBlocking(true);
            audio_player.Play(audio_provider.Get("gui_click_0"), 1f, ChannelNames.gui);
            res_overlay_go.GetComponent<Image>().DOFade(1f, 0.25f).SetUpdate(true).OnComplete(() => {
                Util.GetYoyoBody().world.Generate();
                // Restarting is free and uses checkpoint index 0; the dialog closes in the reset
                // callback.
                Util.GetYoyoBody().GetComponentInParent<Yoyo>().Reset(0, () => {
                    Util.CallIfNotNull(OnRetry);
                    dialog.Close();
                });
            });
        });
    }

    private void OnGoldChangedListener(int nv, int ov) {
        SyncResurrectButton(nv);
    }

    private void SyncResurrectButton(int gold) {
        // Checkpoint 0 keeps resurrect disabled whatever the gold, and so does gold below the
        // price.
        if (gold < resurrect_price || cp_idx == 0) {
            resurrect_button.interactable = false;
        } else {
            resurrect_button.interactable = true;
        }
    }
}
