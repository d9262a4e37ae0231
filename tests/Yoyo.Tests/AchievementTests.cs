/*
 * Each test writes a veteran profile with the social flag spliced into its JSON, then enters play
 * through the hater button. It then plays a fixed run: a caught throw, a crash, a retry and a weak
 * throw. Afterwards it reads the local social platform's achievement and score tables and the
 * recorded Analytics.events. A third test instead buys a yoyo in the depot and checks the view and
 * spend events.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;
using Xunit;
using static PlayTests;

// Achievements and scores through the sign-in stand-in, and the analytics events of a session.
public class AchievementTests {

	static void OpenWithSocial (bool social, int gold = 200) {
		// The Replace puts the flag just before the one "guid" key, so "guid":"g" becomes
		// "is_social_enabled":false,"guid":"g".
		Game.Start(Game.Veteran(gold).Replace("\"guid\"", "\"is_social_enabled\":" + (social ? "true" : "false") + ",\"guid\""));
		Game.Do("wait 1", "click hater_button", "wait 3");
	}

	// A throw caught and relaunched, then a crash, then a weak throw that crashes too.
	static void CatchCrashAndMisfire () {
		Throw();
		Assert.True(WaitFor(() => GameObject.Find("diminishing_circle(Clone)"), 5));
		// The press lands on the loop while the catch circle is shown and is released 0.1 s later,
		// which catches and relaunches the yoyo.
		Game.Do("press " + At(Body.yoyo_loop.transform), "wait 0.1", "release");
		Assert.True(WaitFor(() => GameObject.Find("try_again_button"), 15));
		Game.Do("wait 2", "click try_again_button", "wait 3");
		// A 20-pixel pull is too weak a throw, so it misfires and then explodes.
		Throw(20);
		Assert.True(WaitFor(() => GameObject.Find("try_again_button"), 8));
	}

	[Fact]
	public void ASessionReportsItsCatchesExplosionsAndScoresWhenSocialIsOn () {
		OpenWithSocial(true);
		Assert.True(Social.localUser.authenticated);
		CatchCrashAndMisfire();
		Assert.Equal(1, LocalSocialPlatform.achievements["ACHIEVEMENT_ID_ONE_HUNDRED_CATCHES"]);
		// The table holds 2 because both the crash and the misfire count as explosions.
		Assert.Equal(2, LocalSocialPlatform.achievements["ACHIEVEMENT_ID_ONE_HUNDRED_EXPLOSIONS"]);
		var crash = Analytics.events.First(e => e.name == "yoyo_explode").parameters;
		// The gems leaderboard holds the score that the first explosion event reported.
		Assert.Equal(crash["score"], (int)LocalSocialPlatform.scores["LEADERBOARD_ID_GEMS"]);
		Assert.True(LocalSocialPlatform.scores["LEADERBOARD_ID_ALTITUDE"] > 0);
	}

	[Fact]
	public void WithSocialOffNothingReachesTheSignInButAnalyticsStillReport () {
		OpenWithSocial(false);
		CatchCrashAndMisfire();
		Assert.Empty(LocalSocialPlatform.achievements);
		Assert.Empty(LocalSocialPlatform.scores);
		Assert.Equal("cp_0", Analytics.events.First(e => e.name == "relaunch").parameters["from_checkpoint"]);
		var explosions = Analytics.events.Where(e => e.name == "yoyo_explode").Select(e => e.parameters["cause_of_death"]);
		// The misfire reports "crash" as its cause too, so both explosions give the same value.
		Assert.Equal(new object[] { "crash", "crash" }, explosions);
	}

	[Fact]
	public void TheDepotReportsItsViewAndAYoyoBoughtWithGold () {
		OpenWithSocial(false, 500);
		// The 200-pixel swipe left at height 594 brings up the next yoyo, priced 300, which 500
		// gold covers.
		Game.Do("click pause_button", "wait 0.5", "click browse_button", "wait 0.5", "press 400 594", "drag 200 594", "release", "wait 0.5", "click unlock_button", "wait 0.5");
		Assert.Equal("yoyo_depot", Analytics.events.Single(e => e.name == "view").parameters["what"]);
		var spent = Analytics.events.Single(e => e.name == "spend_gold").parameters;
		Assert.Equal(300, spent["amount"]);
		Assert.Equal("COIN_1", spent["on_what_detail"]);
	}
}
