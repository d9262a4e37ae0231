/*
 * Wraps Google Play Games sign-in, leaderboards, the achievements screen and Android sharing. Init
 * activates the platform and then logs in, while LogIn and LogOut keep two flags that
 * IsAuthenticated combines with the platform's own sign-in state. Share launches an Android
 * chooser and subscribes to RootController's completion event; ShareCompletedListener later runs
 * the stored callback and unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;

public class PPSocial : MonoBehaviour
{
	/// <summary>
	/// Maps game-side names to platform leaderboard IDs; PostLeaderboardScore drops any name
	/// missing here.
	/// </summary>
	public Dictionary<string, string> leaderboard_ids = new Dictionary<string, string>();
	
	/// <summary>
	/// Set by LogOut and cleared only by a successful authentication, so IsAuthenticated reports
	/// false after LogOut even while Social.localUser still reads as authenticated.
	/// </summary>
	private bool is_hard_logged_out = false;
	/// <summary>
	/// True from the Authenticate call until its callback runs; a LogIn made in that window fails
	/// at once rather than starting a second authentication.
	/// </summary>
	private bool is_login_outstanding = false;
	
	/// <summary>
	/// Counts only attempts that actually start authenticating; rejected overlapping calls are not
	/// counted.
	/// </summary>
	private int num_login_attempts = 0;
	
	/// <summary>
	/// Holds Share's callback until completion; a second Share before then overwrites it.
	/// </summary>
	private System.Action on_share_completed;

	private void Start()
	{
		leaderboard_ids.Add("altitude", "LEADERBOARD_ID_ALTITUDE");
		leaderboard_ids.Add("gems", "LEADERBOARD_ID_GEMS");
		leaderboard_ids.Add("time_to_final_platform", "LEADERBOARD_ID_TIME_TO_FINAL_PLATFORM");
	}

	public void Init(System.Action<bool> on_complete)
	{
		// Must run before LogIn so that Social.localUser goes through the Play Games platform.
		PlayGamesPlatform.Activate();
		LogIn((bool success) => {
			if(success)
			{
				on_complete(true);
			}
			else
			{
				on_complete(false);
			}
		});
	}

	public bool IsAuthenticated()
	{
		return Social.localUser.authenticated && !is_hard_logged_out;
	}

	public void LogOut()
	{
		PlayGamesPlatform.Instance.SignOut();
		is_hard_logged_out = true;
	}

	public void LogIn(System.Action<bool> on_complete = null)
	{
		if(is_login_outstanding)
		{
			// Reports failure to this caller, while the earlier attempt still delivers its own
			// result.
			Util.CallIfNotNull(on_complete, false);
			return;
		}
		
		is_login_outstanding = true;
		
		num_login_attempts += 1;
		
		Social.localUser.Authenticate((bool success) => {
			// Cleared before the callbacks run, so a callback may call LogIn again.
			is_login_outstanding = false;
			
			if(success)
			{
				is_hard_logged_out = false;
				Util.CallIfNotNull(on_complete, true);
			}
			else
			{
				Util.CallIfNotNull(on_complete, false);
			}
		});
	}

	public void ShowLeaderboardUI()
	{
		if(IsAuthenticated())
		{
			Social.ShowLeaderboardUI();
		}
	}

	public void ShowAchievementsUI()
	{
		if(IsAuthenticated())
		{
			Social.ShowAchievementsUI();
		}
	}

	public void PostLeaderboardScore(int score, string leaderboard_id)
	{
		// A score of zero or below, or an unknown name, posts nothing.
		if(leaderboard_ids.ContainsKey(leaderboard_id) && score > 0)
		{
			string l_id = leaderboard_ids[leaderboard_id];
			
			// The score is posted under the mapped platform ID; on failure it is only logged, with
			// no retry.
			Social.ReportScore(score, l_id, (bool success) => {
				if(!success)
				{
					Debug.LogWarning("Failed to post score: " + score + "  to leaderboard: " + l_id + ".");
				}
			});
		}
	}

	/// <summary>
	/// Builds an ACTION_SEND intent carrying a PNG from imagePath plus subject and text, then shows
	/// it in a chooser titled SHARE.
	/// </summary>
	public void Share(string subject, string text, string imagePath, Vector2 anchor, System.Action on_complete)
	{
		// The Java proxies are disposed when Share returns, releasing their JNI references.
		using AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		using AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		
		using AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		using AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		
		intentObject.Call<AndroidJavaObject>("setType", "image/png");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
		
		using AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		using AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		
		using AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "SHARE");
		// The chooser opens asynchronously; completion reaches this class through RootController's
		// event, not through a return value here.
		currentActivity.Call("startActivityForResult", chooser, 1337);
		
		on_share_completed = on_complete;
		
		// Each Share adds one subscription and each completion removes one.
		Util.GetRoot().GetComponent<RootController>().on_share_completed += ShareCompletedListener;
	}
	
	private void ShareCompletedListener()
	{
		// The stored callback runs once and is cleared.
		Util.CallIfNotNull(on_share_completed);
		on_share_completed = null;
		
		Util.GetRoot().GetComponent<RootController>().on_share_completed -= ShareCompletedListener;
	}
	
	public static string GetPlatformName()
	{
		return "Google Play";
	}
}
