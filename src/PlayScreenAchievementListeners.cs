/*
 * Watches the running game for achievements still incomplete and reports them through the
 * BRARELORAchievements component on the root, once the player is authenticated and that cache has
 * loaded. Event-driven checks hook the yoyo's state changes, explosions and resets; position and
 * profile checks are chained onto on_step and polled every Update. Each handler removes itself
 * once its goal is reported, and the counting ones add one percent per event, so 100 events reach
 * 100. If the player is not authenticated when Start runs, nothing is hooked for this object's
 * lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayScreenAchievementListeners : MonoBehaviour {
    delegate void OnStepFun();
    /// <summary>
    /// Multicast chain of the per-frame checks; each one unsubscribes itself when it fires.
    /// </summary>
    OnStepFun on_step = null;

    private BRARELORAchievements brarelor_achievements;

    /// <summary>
    /// Void count when Start ran, so the void achievements only fire after a new reach in this
    /// session.
    /// </summary>
    private int og_num_times_reached_void;

    // Use this for initialization
    IEnumerator Start () {
        PPSocial pp_social = Util.GetRoot().GetComponent<PPSocial>();
        if (!pp_social.IsAuthenticated()) {
            yield break;
        }

        brarelor_achievements = Util.GetRoot().GetComponent<BRARELORAchievements>();
        // Before loading, IsAchievementComplete returns false for every id, so this wait avoids
        // hooking achievements that are already done.
        yield return new WaitUntil(() => brarelor_achievements.IsLoaded());

        // First Checkpoint Catch
        if (!brarelor_achievements.IsAchievementComplete(AchievementIDs.first_checkpoint_catch)) {
            Util.GetYoyoBody().GetComponent<StateMachine>().OnChangeState += FirstCheckpointCatch;
        }

        // One Hundred Catches
        if (!brarelor_achievements.IsAchievementComplete(AchievementIDs.one_hundred_catches)) {
            Util.GetYoyoBody().GetComponent<StateMachine>().OnChangeState += OneHundredCatches;
        }

        // One Hundred Explosions
        if (!brarelor_achievements.IsAchievementComplete(AchievementIDs.one_hundred_explosions)) {
            Util.GetYoyoBody().OnExplode += OneHundredExplosions;
        }

        // One Hundred Resurrections
        if (!brarelor_achievements.IsAchievementComplete(AchievementIDs.one_hundred_resurrections)) {
            Util.GetYoyoBody().GetComponentInParent<Yoyo>().OnReset += OneHundredResurrections;
        }

        // Reach Moon
        if (!brarelor_achievements.IsAchievementComplete(AchievementIDs.reach_moon)) {
            this.on_step += ReachMoon;
        }

        // Reach Saturn
        if (!brarelor_achievements.IsAchievementComplete(AchievementIDs.reach_saturn)) {
            this.on_step += ReachSaturn;
        }

        // Reach Void
        Profile.ProfileData profile_data = Util.GetProfile().data;
        og_num_times_reached_void = profile_data.num_times_reached_void;
        if (!brarelor_achievements.IsAchievementComplete(AchievementIDs.reach_the_void)) {
            this.on_step += ReachTheVoid;
        }

        // Reach Void Ten Times
        if (!brarelor_achievements.IsAchievementComplete(AchievementIDs.reach_the_void_ten_times)) {
            this.on_step += ReachTheVoidTenTimes;
        }
    }

    void Update () {
        Util.CallIfNotNull(this.on_step);
    }

    void FirstCheckpointCatch (string nv, string ov) {
        // Counts only when the new state is Relaunch and differs from the old one, so a repeated
        // Relaunch notification does not count.
        if (nv == "Relaunch" && nv != ov) {
            int cp_idx = ((CheckpointData) Util.GetYoyoBody().world.FindHighestActiveCheckpoint().data).idx;
            // A highest active checkpoint with index 0 does not count.
            if (cp_idx > 0) {
                brarelor_achievements.Achieve(AchievementIDs.first_checkpoint_catch);
                Util.GetYoyoBody().GetComponent<StateMachine>().OnChangeState -= FirstCheckpointCatch;
                return;
            }
        }
    }

    void OneHundredCatches (string nv, string ov) {
        if (nv == "Relaunch" && nv != ov) {
            float current_percent = brarelor_achievements.GetProgress(AchievementIDs.one_hundred_catches) * 100f;
            // Adds one percent to the cached value: 42% is read as 0.42, becomes 43, and is
            // reported as 0.43, which ReportProgress rounds back to 43.
            brarelor_achievements.ReportProgress(AchievementIDs.one_hundred_catches, (current_percent + 1) / 100f);

            // Tests the value read before this report, so removal happens on the first event after
            // progress had already reached 100.
            if (current_percent >= 100) {
                Util.GetYoyoBody().GetComponent<StateMachine>().OnChangeState -= OneHundredCatches;
            }
        }
    }

    void OneHundredExplosions () {
        float current_percent = brarelor_achievements.GetProgress(AchievementIDs.one_hundred_explosions) * 100f;
        brarelor_achievements.ReportProgress(AchievementIDs.one_hundred_explosions, (current_percent + 1) / 100f);

        if (current_percent >= 100) {
            Util.GetYoyoBody().OnExplode -= OneHundredExplosions;
        }
    }

    void OneHundredResurrections(int cp_idx) {
        // Only resets at a checkpoint index above 0 count as resurrections.
        if (cp_idx <= 0) {
            return;
        }

        float current_percent = brarelor_achievements.GetProgress(AchievementIDs.one_hundred_resurrections) * 100f;
        brarelor_achievements.ReportProgress(AchievementIDs.one_hundred_resurrections, (current_percent + 1) / 100f);

        if (current_percent >= 100) {
            Util.GetYoyoBody().GetComponentInParent<Yoyo>().OnReset -= OneHundredResurrections;
        }
    }

    void ReachMoon () {
        YoyoBody body = Util.GetYoyoBody();
        World world = body.world;
        float moon_marker = world.GetMarker("moon");
        // Compares local y with the world's moon marker every frame; after reporting, the check is
        // dropped from on_step.
        if (body.transform.localPosition.y > moon_marker) {
            brarelor_achievements.Achieve(AchievementIDs.reach_moon);
            this.on_step -= ReachMoon;
        }
    }

    void ReachSaturn () {
        YoyoBody body = Util.GetYoyoBody();
        World world = body.world;
        float saturn_marker = world.GetMarker("saturn");
        if (body.transform.localPosition.y > saturn_marker) {
            brarelor_achievements.Achieve(AchievementIDs.reach_saturn);
            this.on_step -= ReachSaturn;
        }
    }

    void ReachTheVoid() {
        int new_num_times_reached_void = Util.GetProfile().data.num_times_reached_void;
        if (new_num_times_reached_void > og_num_times_reached_void && new_num_times_reached_void > 0) {
            brarelor_achievements.Achieve(AchievementIDs.reach_the_void);
            this.on_step -= ReachTheVoid;
        }
    }

    void ReachTheVoidTenTimes() {
        int new_num_times_reached_void = Util.GetProfile().data.num_times_reached_void;
        // Example: a baseline of 9 fires when the count reaches 10; a baseline of 12 waits for the
        // next reach, since the count must also rise above the baseline.
        if (new_num_times_reached_void > og_num_times_reached_void && new_num_times_reached_void >= 10) {
            brarelor_achievements.Achieve(AchievementIDs.reach_the_void_ten_times);
            this.on_step -= ReachTheVoidTenTimes;
        }
    }
}
