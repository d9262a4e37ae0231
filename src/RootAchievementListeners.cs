/*
 * Waits each frame for authentication, then initialises the achievement cache on this same object
 * and waits for its cloud load. Unless already complete, unlock_all_yoyos is then checked every
 * Update against the yoyo def count taken once at that point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RootAchievementListeners : MonoBehaviour {
    delegate void OnStepFun();
    OnStepFun on_step = null;

    private int total_num_yoyos;

    private BRARELORAchievements brarelor_achievements;
    // Use this for initialization
    IEnumerator Start () {
        PPSocial pp_social = Util.GetRoot().GetComponent<PPSocial>();
        while (!pp_social.IsAuthenticated()) {
            // Yields one frame per check, so Init only runs after authentication.
            yield return 0;
        }

        this.brarelor_achievements = GetComponent<BRARELORAchievements>();
        brarelor_achievements.Init();
        yield return new WaitUntil(() => brarelor_achievements.IsLoaded());

        this.total_num_yoyos = GetComponent<YoyoDefProvider>().GetAll().Count;

        // Unlock All Yoyos
        if (!brarelor_achievements.IsAchievementComplete(AchievementIDs.unlock_all_yoyos)) {
            this.on_step += CheckForUnlockedYoyos;
        }
    }

    void Update () {
        Util.CallIfNotNull(this.on_step);
    }

    void CheckForUnlockedYoyos() {
        // Only ids with a def count.
        if (Util.GetProfile().GetUnlockedYoyoIDs().FindAll(GetComponent<YoyoDefProvider>().Has).Count >= this.total_num_yoyos) {
            brarelor_achievements.Achieve(AchievementIDs.unlock_all_yoyos);
            // Removing the check stops polling once the report is sent.
            this.on_step -= CheckForUnlockedYoyos;
        }
    }
}
