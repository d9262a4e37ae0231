/*
 * Sends Unity Analytics custom events for gameplay, purchase, tutorial, gold and dialog actions
 * through static methods, so callers need no instance even though the class is a MonoBehaviour.
 * Each method fixes an event name, packs its arguments into a new string-keyed dictionary and
 * passes both to Analytics.CustomEvent. Booleans are sent as the strings "yes" or "no", and enum
 * values as their names, so they arrive as text categories.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

/**
 * This class contains all the analytics events we track
 * on Unity.
 * 
 * First param is the event type, then the optional parameter dictionary.
 * 
 * https://unity3d.com/learn/tutorials/topics/analytics/collecting-data?playlist=26334
 */

public class BRARELORAnalytics : MonoBehaviour {

 	/// <summary>
 	/// Sends the cause string, the distance as a float and the score as an int, each under its own
 	/// key.
 	/// </summary>
 	public static void YoyoExplode(string cause_of_death, float distance_reached, int score) {
		string event_title = "yoyo_explode";
		Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("cause_of_death", cause_of_death);
        dict.Add("distance_reached", distance_reached);
        dict.Add("score", score);
		Analytics.CustomEvent(event_title, dict);
	}

 	public static void View(string what) {
		string event_title = "view";
		Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("what", what);
		Analytics.CustomEvent(event_title, dict);
	}

  	public static void IAP(string what) {
		string event_title = "iap";
		Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("what", what);
		Analytics.CustomEvent(event_title, dict);
	}

  	/// <summary>
  	/// The only event here that is sent without a parameter dictionary.
  	/// </summary>
  	public static void FinishTutorial() {
		string event_title = "finish_tutorial";
		Analytics.CustomEvent(event_title);
	}

  	/// <summary>
  	/// step.ToString() sends the enum member's name, so renaming a TutorialStep member changes the
  	/// reported value.
  	/// </summary>
  	public static void FinishTutorialStep(TutorialStep step) {
		string event_title = "finish_tutorial_step";
		Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("what", step.ToString());
		Analytics.CustomEvent(event_title, dict);
	}

  	public static void Relaunch(string checkpoint_id) {
		string event_title = "relaunch";
		Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("from_checkpoint", checkpoint_id);
		Analytics.CustomEvent(event_title, dict);
	}

  	/// <summary>
  	/// The amount and the two labels go under separate keys, so spending can be split by category
  	/// and by item.
  	/// </summary>
  	public static void SpendGold(int amount, string on_what, string on_what_detail) {
		string event_title = "spend_gold";
		Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("amount", amount);
        dict.Add("on_what", on_what);
        dict.Add("on_what_detail", on_what_detail);
		Analytics.CustomEvent(event_title, dict);
	}

  	public static void EarnGold(int amount, string from_what) {
		string event_title = "earn_gold";
		Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("amount", amount);
        dict.Add("from_what", from_what);
		Analytics.CustomEvent(event_title, dict);
	}

  	/// <summary>
  	/// Folds the level and the answer into one string value instead of two keys: level 3 with
  	/// response true sends "what" = "l3_yes", and false sends "l3_no".
  	/// </summary>
  	public static void ReviewPleaResponse(bool response, int level) {
        var prefix = "l" + level + "_";
		string event_title = "review_plea_response";
		Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("what", prefix + (response ? "yes" : "no"));
		Analytics.CustomEvent(event_title, dict);
	}

	/// <summary>
	/// The bool is encoded as "yes" or "no" rather than as a boolean value, the same as in
	/// GoldBuffResponse below.
	/// </summary>
	public static void ShareScreenshot(bool is_incentivized) {
		string event_title = "share_screenshot";
		Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("is_incentivized", is_incentivized ? "yes" : "no");
		Analytics.CustomEvent(event_title, dict);
	}

	public static void GoldBuffResponse(bool is_affirmative) {
		string event_title = "gold_buff_response";
		Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("is_affirmative", is_affirmative ? "yes" : "no");
		Analytics.CustomEvent(event_title, dict);
	}

	public static void ErrorDialog(string what) {
		string event_title = "error_dialog";
		Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("what", what);
		Analytics.CustomEvent(event_title, dict);
	}
}
