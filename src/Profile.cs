/*
 * Keeps the player's saved profile (unlocked and equipped yoyos, gold, audio and social settings,
 * ad timers) in a serializable ProfileData and writes it as JSON to a file under
 * Application.persistentDataPath. Awake sets the file path and finds sibling components on the
 * root object. Init then loads or creates the save, applies the audio settings and, when social is
 * on, waits for PPSocial before marking the profile inited. Start calls Init itself one frame
 * later if nothing else has. Most setters change data in memory and, unless do_persist is false,
 * rewrite the whole file; gold and equip changes also raise events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Profile : MonoBehaviour {

    public delegate void OnEquipYoyoFun(YoyoID id);

    public enum SaveVersion {
        V1 = 0
    }

    /// <summary>
    /// Serializable with public fields so JsonUtility can write and read it. The time fields hold
    /// values from Util.ToUnixEpoch, which this class treats as seconds (for example 10 * 60 for
    /// ten minutes).
    /// </summary>
    [Serializable]
    public class ProfileData {

        public List<YoyoID> unlocked_yoyo_ids = new List<YoyoID>();
        public string guid;
        public string revision;
        public YoyoID equipped_yoyo_id;
        public int gold;
        public bool is_social_enabled;
        public bool is_bg_music_enabled;
        public bool is_sfx_enabled;
        public float master_volume;
        public bool is_cloud_save;
        public double last_save_time;
        public TutorialStep last_tut_step;
        public double save_time;
        public double last_ad_time;
        public SaveVersion save_version;
        public bool has_been_reminded_about_throw_strength;
        public bool has_earned_share_reward;
        public double last_ad_gold_buff_time;
        public int num_times_reached_void;
        public double join_date;
        public bool has_been_asked_to_review;

        public ProfileData() { }

        /// <summary>
        /// Clone uses this copy constructor. The unlocked list is copied into a new List, so adding
        /// or removing ids on the copy leaves the source untouched; every other field is a value
        /// type or a string.
        /// </summary>
        public ProfileData(ProfileData b) {
            guid = b.guid;
            revision = b.revision;
            unlocked_yoyo_ids = new List<YoyoID>(b.unlocked_yoyo_ids);
            equipped_yoyo_id = b.equipped_yoyo_id;
            gold = b.gold;
            is_social_enabled = b.is_social_enabled;
            is_bg_music_enabled = b.is_bg_music_enabled;
            is_sfx_enabled = b.is_sfx_enabled;
            master_volume = b.master_volume;
            is_cloud_save = b.is_cloud_save;
            last_save_time = b.last_save_time;
            last_tut_step = b.last_tut_step;
            save_time = b.save_time;
            last_ad_time = b.last_ad_time;
            save_version = b.save_version;
            has_been_reminded_about_throw_strength = b.has_been_reminded_about_throw_strength;
            has_earned_share_reward = b.has_earned_share_reward;
            last_ad_gold_buff_time = b.last_ad_gold_buff_time;
            num_times_reached_void = b.num_times_reached_void;
            join_date = b.join_date;
            has_been_asked_to_review = b.has_been_asked_to_review;
        }

        public ProfileData Clone() {
            return new ProfileData(this);
        }
    }

    private static string filename = "profile.json";

    public delegate void OnGoldChangedFun(int nv, int ov);
    public event OnGoldChangedFun OnGoldChanged;
    public event OnEquipYoyoFun OnEquipYoyo;

    public ProfileData data = new ProfileData();
    public PPSocial pp_social;
    public string email;
    /// <summary>
    /// Set in Awake, so Load, Save, Delete and the byte accessors need Awake to have run first; the
    /// static LocalSaveExists builds its own path instead.
    /// </summary>
    public static string filepath;

    private bool is_debug_mode = false;
    private bool is_loaded;
    private bool has_started_init = false;
    private bool has_inited = false;
    /// <summary>
    /// Ad state kept only in memory: the reward is fixed at 200 gold, momentum is in seconds and
    /// decays in Update, and the lockout starts at 60 seconds on every run because it is never
    /// saved.
    /// </summary>
    private int ad_gold_reward = 200;
    private float ad_watch_momentum;
    private float ad_time_lockout = 60f;
    private YoyoDefProvider yoyo_def_provider;

    private void Awake() {
        GameObject root_go = Util.GetRoot();
        pp_social = root_go.GetComponent<PPSocial>();
        yoyo_def_provider = root_go.GetComponent<YoyoDefProvider>();
        filepath = Application.persistentDataPath + "/" + filename;
    }

    private IEnumerator Start() {
        // Waits one frame so another script can call Init first with its own callback;
        // has_started_init, set at the top of Init, shows whether that happened.
        yield return 0;

        // If we haven't started initialization, let's do ourselves a seppuku
        if (!has_started_init) {
            Init(() => { });
        }
    }

    // On complete is invoked if init is a success or failure, because we might have to roll-back on a social which
    // may not actually be used until later on (for instance if Init is called at startup, but Social only at the last
    // menu)
    public void Init(Action on_complete) {
        has_started_init = true;
        Load();

        // Legacy support #YOLO
        if (data.last_tut_step < 0 && data.unlocked_yoyo_ids.Count > 0) {
            data.gold = 200;
            EquipYoyo(YoyoID.NONE, false);
            LockAllYoyos();
        }

        ActivateConfiguration();
        if (data.is_social_enabled == true) {
            // PPSocial answers asynchronously, so has_inited stays false (and ProfileDependency
            // reports not ready) until this callback runs.
            pp_social.Init((bool is_success) => {
                if (is_success == true) { // Success
                    has_inited = true;
                    on_complete();
                } else { // Failure
                    // On failure social is turned off and saved, so the next launch skips this
                    // step; configuration is applied again before on_complete still runs.
                    data.is_social_enabled = false;
                    Save();
                    ActivateConfiguration();
                    has_inited = true;
                    on_complete();
                }
            });
        } else {
            has_inited = true;
            on_complete();
        }
    }

    private void Update() {
        if (HasInited() == true) {
            // Momentum drops by real elapsed time but never below zero: with 0.01 left and a 0.02
            // frame it loses only 0.01.
            ad_watch_momentum -= Mathf.Min(ad_watch_momentum, Time.unscaledDeltaTime);

            // If we're meant to be authentified, but for some reason we're not (ie we've been logged out of G+), switch
            // back to offline mode
            if (data.is_social_enabled == true && pp_social.IsAuthenticated() == false) {
                // EnableSocial(false) clears the flag and saves, which also stops this check from
                // repeating every frame.
                EnableSocial(false);
            }
        }
    }

    public void LockYoyo(YoyoID yoyo_id, bool do_persist = true) {
        // List.Remove drops only the first match; UnlockYoyo never adds an id twice, so one
        // removal is enough.
        data.unlocked_yoyo_ids.Remove(yoyo_id);
        if (do_persist == true) {
            Save();
        }
    }

    public void UnlockYoyo(YoyoID yoyo_id, bool do_persist = true) {
        // This guard keeps the list free of duplicates and skips the save when the id is already
        // unlocked.
        if (GetIsYoyoLocked(yoyo_id) == true) {
            data.unlocked_yoyo_ids.Add(yoyo_id);
            if (do_persist == true) {
                Save();
            }
        }
    }

    public bool GetIsYoyoLocked(YoyoID yoyo_id) {
        return !data.unlocked_yoyo_ids.Contains(yoyo_id);
    }

    public List<YoyoID> GetUnlockedYoyoIDs() {
        // Returns the live list rather than a copy, so a caller's changes alter the profile and
        // are written on the next Save.
        return data.unlocked_yoyo_ids;
    }

    public void EquipYoyo(YoyoID yoyo_id, bool do_persist = true) {
        data.equipped_yoyo_id = yoyo_id;
        // Any id is accepted, unlocked or not. Listeners are told before the file is written.
        Util.CallIfNotNull(OnEquipYoyo, yoyo_id);
        if (do_persist == true) {
            Save();
        }
    }

    public YoyoID GetEquippedYoyoID() {
        return data.equipped_yoyo_id;
    }

    public void LockAllYoyos(bool do_persist = true) {
        data.unlocked_yoyo_ids.Clear();
        if (do_persist == true) {
            Save();
        }
    }

    public void UnlockAllYoyos() {
        // Goes through every YoyoID value, NONE included; do_persist is false for each, so nothing
        // reaches disk until a later Save.
        Array all_yoyo_ids = Enum.GetValues(typeof(YoyoID));
        foreach (YoyoID yoyo_id in all_yoyo_ids) {
            UnlockYoyo(yoyo_id, false);
        }
    }

    public bool BuyYoyo(YoyoID yoyo_id) {
        // With 500 gold and a price of 300, gold ends at 200. AddGold, UnlockYoyo and EquipYoyo
        // each save, so the file is written three times.
        if (CanBuyYoyo(yoyo_id) == true) {
            int cost = yoyo_def_provider.Get(yoyo_id).gold_price;
            AddGold(-cost);
            UnlockYoyo(yoyo_id);
            EquipYoyo(yoyo_id);
            BRARELORAnalytics.SpendGold(cost, "yoyo", yoyo_id.ToString());
            return true;
        } else {
            return false;
        }
    }

    public bool CanBuyYoyo(YoyoID yoyo_id) {
        int cost = yoyo_def_provider.Get(yoyo_id).gold_price;
        // A price equal to the gold is enough; a yoyo that is already unlocked fails whatever the
        // gold.
        return data.gold >= cost && GetIsYoyoLocked(yoyo_id) == true;
    }

    public int GetGold() {
        return data.gold;
    }

    public void SetGold(int val, bool do_persist = true) {
        int old_val = data.gold;
        data.gold = val;
        // Listeners get (new, old) before the save happens.
        Util.CallIfNotNull(OnGoldChanged, data.gold, old_val);
        if (do_persist == true) {
            Save();
        }
    }

    public void AddGold(int diff) {
        SetGold(data.gold + diff);
    }

    public bool IsAdGoldBuffActive() {
        // The buff counts as active while it was granted less than 600 seconds ago: granted at
        // 1000 and checked at 1500 gives 900 < 1000, so it is active.
        return data.last_ad_gold_buff_time > Util.ToUnixEpoch(System.DateTime.Now) - 10 * 60;  // Ten minutes
    }

    public bool IsEligibleForAdGoldBuff() {
        // This is also double the time between two adds anyway, but that may change in the future
        // BTW it's also double the time between end of buff between two plays, yay
        // WARNING DOUBLE WARNING: it's time between the last ad gold and the new ad gold, meaning that there's a 10)
        // minutes long "you can watch the next one, but then you don't even have gold anymore" zone!!!
        return data.last_ad_gold_buff_time < Util.ToUnixEpoch(System.DateTime.Now) - 60 * 60; // 60 * 60
    }

    public void SetBGMusicEnabled(bool is_enabled, bool do_persist = true) {
        data.is_bg_music_enabled = is_enabled;
        if (do_persist == true) {
            Save();
        }
    }

    public bool IsBGMusicEnabled() {
        return data.is_bg_music_enabled;
    }

    public void SetSFXEnabled(bool is_enabled, bool do_persist = true) {
        data.is_sfx_enabled = is_enabled;
        if (do_persist == true) {
            Save();
        }
    }

    public bool IsSFXEnabled() {
        return data.is_sfx_enabled;
    }

    public void SetMasterVolume(float volume, bool do_persist = true) {
        data.master_volume = volume;
        if (do_persist == true) {
            Save();
        }
    }

    public float GetMasterVolume() {
        return data.master_volume;
    }

    public bool HasBeenAskedToReview() {
        return data.has_been_asked_to_review;
    }

    public double GetAccountAge() {
        return Util.ToUnixEpoch(System.DateTime.Now) - data.join_date;
    }
    
    public void EnableSocial(bool do_enable = true, bool do_persist = true, Action<bool> on_complete = null) {
        bool old_val = data.is_social_enabled;
        // Turning social on from off waits for PPSocial.Init. The flag takes the result, and the
        // save happens inside the callback, after the method has returned.
        if (do_enable == true && old_val == false) {
            pp_social.Init((bool is_success) => {
                data.is_social_enabled = is_success;
                if (is_success == true) {
                    Util.CallIfNotNull(on_complete, true);
                } else {
                    Util.CallIfNotNull(on_complete, false);
                }
                if (do_persist == true) {
                    Save();
                }
            });
        } else {
            // Only turning social off while it is on changes the flag. Turning it on while already
            // on, or off while already off, changes nothing but still reports true and saves.
            if (do_enable == false && old_val == true) {
                data.is_social_enabled = do_enable;
            }
            Util.CallIfNotNull(on_complete, true);
            if (do_persist == true) {
                Save();
            }
        }
    }

    public bool IsSocialEnabled() {
        return data.is_social_enabled;
    }

    public static bool LocalSaveExists() {
        return File.Exists(Application.persistentDataPath + "/" + filename);
    }

    public void Reset() {
        LockAllYoyos(false);
        // NONE stays unlocked as the starting entry; this call saves through its default
        // do_persist.
        UnlockYoyo(YoyoID.NONE);
        EquipYoyo(YoyoID.NONE, false);
        // email is not part of ProfileData, so clearing it is never saved.
        email = string.Empty;
        SetGold(200, false);
        data.guid = Guid.NewGuid().ToString();
        data.master_volume = 1f;
        data.is_bg_music_enabled = true;
        data.is_sfx_enabled = true;
        data.last_tut_step = TutorialStep.None;
        
        data.is_social_enabled = false;
        data.num_times_reached_void = 0;
        data.has_been_asked_to_review = false;
        data.join_date = Util.ToUnixEpoch(DateTime.Now);
        Save();
    }

    public void Load() {
        // A missing file runs Reset, which writes a new one. A file of zero or one character
        // leaves data as it is. Anything else is parsed and applied through SetData.
        if (LocalSaveExists() == true) {
            string data_str = File.ReadAllText(filepath);
            if (data_str.Length > 1) {
                ProfileData data = JsonUtility.FromJson<ProfileData>(data_str);
                SetData(data);
            }
        } else {
            Reset();
        }
        is_loaded = true;
    }

    public bool HasInited() {
        return has_inited;
    }

    public void Save() {
        // Moves the previous stamp into last_save_time before taking a new one. Saves at 100 and
        // then 160 leave last_save_time 100 and save_time 160.
        data.last_save_time = data.save_time;
        data.save_time = Util.ToUnixEpoch(System.DateTime.Now);
        // Every save gets a new revision guid and replaces the whole file.
        data.revision = Guid.NewGuid().ToString();
        string data_str = JsonUtility.ToJson(data);
        File.WriteAllText(filepath, data_str);
    }

    public void Delete() {
        if (LocalSaveExists() == true) {
            File.Delete(filepath);
        }
    }

    public byte[] GetSaveBytes() {
        if (File.Exists(filepath) == true) {
            return File.ReadAllBytes(filepath);
        } else {
            return new byte[0];
        }
    }

    public void WriteSaveBytes(byte[] b) {
        // Null is ignored. Only the file changes, so the bytes take effect in memory after the
        // next Load.
        if (b != null) {
            File.WriteAllBytes(filepath, b);
        }
    }

    // Makes sure all the listened objects know about the correct configuration
    public void ActivateConfiguration() {
        // The volume goes straight to AudioListener.volume; the enabled flags are inverted into
        // Mute calls.
        AudioListener.volume = data.master_volume;
        Util.GetRoot().GetComponent<BGMusic>().Mute(!data.is_bg_music_enabled);
        Util.GetRoot().GetComponent<SFX>().Mute(!data.is_sfx_enabled);
    }

    public void AdReward() {
        data.last_ad_time = Util.ToUnixEpoch(System.DateTime.Now);
        // Each reward lengthens the next cooldown. From zero momentum the lockout is 120 and
        // momentum becomes 240. A second reward 120 seconds later finds momentum at 120, so the
        // lockout becomes 240 and momentum 480.
        ad_time_lockout = 120f + ad_watch_momentum;
        ad_watch_momentum = 2f * ad_time_lockout;
        AddGold(ad_gold_reward);
    }

    public int GetAdReward() {
        return ad_gold_reward;
    }

    public void AdSkipped() {
        // A skipped ad restarts the cooldown with the current lockout but leaves momentum
        // unchanged.
        data.last_ad_time = Util.ToUnixEpoch(System.DateTime.Now);
    }

    public bool CanShowAd() {
        double time_diff = Util.ToUnixEpoch(System.DateTime.Now) - data.last_ad_time;
        return time_diff >= ad_time_lockout;
    }

    public string GetAdCountdown() {
        // Rounded seconds left are split into minutes, clamped to 0–99, and seconds, each padded
        // to two digits. With a lockout of 240 and 100.4 seconds elapsed, 139.6 rounds to 140,
        // giving "02 20".
        int time_left = (int)Math.Round(ad_time_lockout - (Util.ToUnixEpoch(System.DateTime.Now) - data.last_ad_time));
        int min = Mathf.Clamp(time_left / 60, 0, 99);
        time_left = time_left % 60;
        string min_str = min.ToString();
        string sec_str = time_left.ToString();
        if (min < 10) {
            min_str = "0" + min_str;
        }
        if (time_left < 10) {
            sec_str = "0" + sec_str;
        }
        return min_str + " " + sec_str;
    }

    public void SetDebug(bool do_debug) {
        is_debug_mode = do_debug;
    }

    public bool GetIsDebugMode() {
        return is_debug_mode;
    }

    public void SetData(ProfileData data) {
        // The events fire with the incoming values and update the old object before it is
        // replaced, so OnGoldChanged reports the previous profile's gold as the old value.
        EquipYoyo(data.equipped_yoyo_id, false);
        SetGold(data.gold, false);
        this.data = data;
    }
}
