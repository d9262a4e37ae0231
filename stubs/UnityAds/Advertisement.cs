// Stand-in for Unity Ads (UnityEngine.Advertisements; no ad network here): ads are ready once
// initialized, and every ad shown reports Skipped; only a test setting Advertisement.finishNextAd
// (host hook) makes the next one report Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool finishNextAd;

        static Advertisement() { EngineHost.resetting += () => { finishNextAd = false; isInitialized = false; }; }

        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
            Debug.Log("[Ads] Initialize " + gameId);
        }

        public static bool IsReady(string placementId = null) => isInitialized;

        public static void Show(string placementId = null, ShowOptions showOptions = null)
        {
            ShowResult result = !isInitialized ? ShowResult.Failed : finishNextAd ? ShowResult.Finished : ShowResult.Skipped;
            if (result == ShowResult.Finished) finishNextAd = false;
            Debug.Log("[Ads] Show " + (placementId ?? "default") + ": " + result);
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}
