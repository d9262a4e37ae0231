/*
 * Caches achievement progress per id for a fixed set of ids that Init seeds at zero, then
 * overwrites those values from the Social platform's LoadAchievements once the player is
 * authenticated. Progress is kept as a whole percentage from 0 to 100, while ReportProgress and
 * GetProgress take and return fractions from 0 to 1. Until the cloud callback sets the loaded
 * flag, and for any id Init did not seed, queries return false or 0 and reports are dropped.
 * LoadFromCloud does nothing when the player is not authenticated, so the flag then stays false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// One cached entry; progress holds the platform's percentCompleted, from 0 to 100.
/// </summary>
class Achievement {
    public string id;
    public float progress;

    public Achievement(string id, float progress) {
        this.id = id;
        this.progress = progress;
    }
}

class BRARELORAchievements : MonoBehaviour {
    /// <summary>
    /// Only ids added by Init ever appear here; the load callback and every query skip other ids.
    /// </summary>
    private Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
    private bool is_loaded = false;

    /// <summary>
    /// Indexer assignment means a second Init resets all nine entries to 0 instead of throwing, and
    /// then reloads them from the cloud.
    /// </summary>
    public void Init() {
        this.achievements[AchievementIDs.first_checkpoint_catch] = new Achievement(AchievementIDs.first_checkpoint_catch, 0f);
        this.achievements[AchievementIDs.one_hundred_explosions] = new Achievement(AchievementIDs.one_hundred_explosions, 0f);
        this.achievements[AchievementIDs.one_hundred_catches] = new Achievement(AchievementIDs.one_hundred_catches, 0f);
        this.achievements[AchievementIDs.one_hundred_resurrections] = new Achievement(AchievementIDs.one_hundred_resurrections, 0f);
        this.achievements[AchievementIDs.reach_the_void] = new Achievement(AchievementIDs.reach_the_void, 0f);
        this.achievements[AchievementIDs.reach_the_void_ten_times] = new Achievement(AchievementIDs.reach_the_void_ten_times, 0f);
        this.achievements[AchievementIDs.reach_moon] = new Achievement(AchievementIDs.reach_moon, 0f);
        this.achievements[AchievementIDs.reach_saturn] = new Achievement(AchievementIDs.reach_saturn, 0f);
        this.achievements[AchievementIDs.unlock_all_yoyos] = new Achievement(AchievementIDs.unlock_all_yoyos, 0f);

        this.LoadFromCloud();
    }

    public void LoadFromCloud() {
        PPSocial pp_social = Util.GetRoot().GetComponent<PPSocial>();
        if (!pp_social.IsAuthenticated()) {
            return;
        }

        // The callback runs later; until then is_loaded stays false, and it is set even when the
        // array is empty. Seeded ids the cloud does not return keep 0.
        Social.LoadAchievements((IAchievement[] cloud_achievements) => {
            for (int i = 0; i < cloud_achievements.Length; i++) {
                string id = cloud_achievements[i].id;

                if (this.achievements.ContainsKey(id)) {
                    this.achievements[id].progress = (float) cloud_achievements[i].percentCompleted;
                }
            }
            this.is_loaded = true;
        });
    }

    public bool IsLoaded() {
        return this.is_loaded;
    }

    public bool IsAchievementComplete(string id) {
        if (!this.achievements.ContainsKey(id) || !this.is_loaded) {
            return false;
        }

        // Exact comparison holds because ReportProgress stores whole percents, so Achieve's 1f is
        // stored as exactly 100.
        return this.achievements[id].progress == 100f;
    }

    public void Achieve(string id) {
        this.ReportProgress(id, 1f);
    }

    public void ReportProgress(string id, float value) {
        if (!achievements.ContainsKey(id) || !this.is_loaded) {
            return;
        }

        // Callers pass 0 to 1 and the service takes a percentage, so 0.43 is sent as 43. Rounded to
        // a whole percent, as callers count whole steps (float drift sent 99.99999 on the 100th).
        // The cache is updated without waiting for the service to succeed.
        float prog = Mathf.Round(value * 100f);
        Social.Active.ReportProgress(id, prog, (bool is_success) => {});
        this.achievements[id].progress = prog;
    }

    public float GetProgress(string id) {
        if (!achievements.ContainsKey(id) || !this.is_loaded) {
            return 0;
        }

        // Turns the stored percentage back into a fraction: 43 is returned as 0.43.
        return this.achievements[id].progress / 100f;
    }
}

class AchievementIDs {
    public static string first_checkpoint_catch = "ACHIEVEMENT_ID_FIRST_CHECKPOINT_CATCH";
    public static string one_hundred_catches = "ACHIEVEMENT_ID_ONE_HUNDRED_CATCHES";
    public static string one_hundred_explosions = "ACHIEVEMENT_ID_ONE_HUNDRED_EXPLOSIONS";
    public static string one_hundred_resurrections = "ACHIEVEMENT_ID_ONE_HUNDRED_RESURRECTIONS";
    public static string reach_the_void = "ACHIEVEMENT_ID_REACH_THE_VOID";
    public static string reach_the_void_ten_times = "ACHIEVEMENT_ID_REACH_THE_VOID_TEN_TIMES";
    public static string reach_moon = "ACHIEVEMENT_ID_REACH_MOON";
    public static string reach_saturn = "ACHIEVEMENT_ID_REACH_SATURN";
    public static string unlock_all_yoyos = "ACHIEVEMENT_ID_UNLOCK_ALL_YOYOS";
}
