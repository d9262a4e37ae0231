// Stand-in for UnityEngine's Social API and UnityEngine.SocialPlatforms (no games service here):
// sign-in signs a local player in; progress and scores stay in memory (LocalSocialPlatform).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new LocalSocialPlatform();
        public static ILocalUser localUser => Active.localUser;
        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
    }

    // The local games service. Host hooks (not Unity API): failSignIn (a test makes sign-in fail),
    // achievements / scores (best progress and best score by id), the two UI counters, Reset()
    // (also run on EngineHost.resetting).
    public class LocalSocialPlatform : ISocialPlatform
    {
        public static bool failSignIn;
        public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public static int achievementsUIShown, leaderboardUIShown;
        static readonly LocalUser user = new LocalUser();

        static LocalSocialPlatform() { EngineHost.resetting += Reset; }

        public static void Reset()
        {
            failSignIn = false;
            achievements.Clear();
            scores.Clear();
            achievementsUIShown = leaderboardUIShown = 0;
            user.authenticated = false;
            Social.Active = new LocalSocialPlatform();
        }

        internal static void SignOutUser()
        {
            user.authenticated = false;
            Debug.Log("[Social] SignOut");
        }

        public ILocalUser localUser => user;

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("[Social] ReportProgress " + achievementID + " " + progress);
            if (user.authenticated)
                achievements[achievementID] = Math.Max(progress, achievements.GetValueOrDefault(achievementID));
            callback?.Invoke(user.authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("[Social] ReportScore " + board + " " + score);
            if (user.authenticated)
                scores[board] = scores.TryGetValue(board, out long best) ? Math.Max(best, score) : score;
            callback?.Invoke(user.authenticated);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback?.Invoke(user.authenticated ? achievements.Select(a => (IAchievement)new Achieved(a.Key, a.Value)).ToArray() : new IAchievement[0]);
        }

        public void ShowAchievementsUI()
        {
            achievementsUIShown++;
            Debug.Log("[Social] ShowAchievementsUI");
        }

        public void ShowLeaderboardUI()
        {
            leaderboardUIShown++;
            Debug.Log("[Social] ShowLeaderboardUI");
        }

        sealed record Achieved(string id, double percentCompleted) : IAchievement;

        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                if (!authenticated) authenticated = !failSignIn;
                Debug.Log("[Social] Authenticate " + (authenticated ? "signed in (local player)" : "failed"));
                callback?.Invoke(authenticated);
            }
        }
    }
}
