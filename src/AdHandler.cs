using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows rewarded video ads. A finished ad earns the profile's ad reward.
/// </summary>
public class AdHandler : MonoBehaviour {

	public string game_id;
	public string rewarded_placement_id = "rewardedVideo";

	void Start () {
		if (Advertisement.isSupported && !Advertisement.isInitialized) {
			Advertisement.Initialize(game_id);
		}
	}

	public bool IsAdAvailable () {
		return Advertisement.IsReady(rewarded_placement_id);
	}

	/// <summary>
	/// on_finished gets whether the ad was watched to the end; on_rewarded then gets the gold earned.
	/// Callers check whether they still exist, since the answer may come late.
	/// </summary>
	public void ShowRewardedAd (Action<bool> on_finished, Action<int> on_rewarded) {
		ShowOptions options = new ShowOptions();
		options.resultCallback = (ShowResult result) => {
			bool did_finish = result == ShowResult.Finished;
			on_finished.CallIfNotNull(did_finish);
			if (did_finish) {
				on_rewarded.CallIfNotNull(Util.GetProfile().GetAdReward());
			}
		};
		Advertisement.Show(rewarded_placement_id, options);
	}
}
