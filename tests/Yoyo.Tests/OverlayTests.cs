using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using Xunit;
using static PlayTests;

// The pause and retry overlay and the dialogs it opens, in a play session.
public class OverlayTests {

	/// <summary>
	/// main_heading must exist, since Find gives null otherwise and the read throws.
	/// </summary>
	static string Heading => GameObject.Find("main_heading").GetComponent<Text>().text;
	static Profile Profile => Util.GetProfile();
	static bool Interactable (string name) => GameObject.Find(name).GetComponent<Selectable>().IsInteractable();

	static void Pause () {
		Game.Do("click pause_button", "wait 0.5");
		Assert.Equal("Paused", Heading);
	}

	static void Misfire () {
		Throw(20);
		Assert.True(WaitFor(() => GameObject.Find("main_heading"), 8));
		Assert.Equal("Oops!", Heading);
		Game.Do("wait 2");
	}

	[Fact]
	public void PauseStopsTheGamePlayResumesItAndHomeLeavesWithTimeRunning () {
		Open();
		// Only a press is held, with no throw, and the clock runs while the game is unpaused.
		Game.Do("press " + At(Body.yoyo_loop.transform), "wait 1");
		Pause();
		Assert.Equal(0, Time.timeScale);
		string frozen = Clock;
		Game.Do("wait 2");
		// Time scale 0 keeps the clock text the same across the 2 s wait.
		Assert.Equal(frozen, Clock);
		Game.Do("click play_button", "wait 2");
		Assert.NotEqual(frozen, Clock);
		Pause();
		Game.Do("click home_button", "wait 3");
		Assert.Equal("main_menu", Game.Scene);
		// Leaving through home restores time scale 1 and clears the pause flag.
		Assert.Equal(1, Time.timeScale);
		Assert.False(Util.is_paused);
	}

	[Fact]
	public void AfterAnExplosionTheGemsTurnToGoldAndTryAgainStartsOver () {
		Open();
		Throw();
		Assert.True(WaitFor(() => GameObject.Find("diminishing_circle(Clone)"), 5));
		Game.Do("press " + At(Body.yoyo_loop.transform), "wait 0.1", "release");
		// Points are read right after the catch, and the gold check below depends on this value.
		int points = Points;
		Assert.True(points > 0);
		Assert.True(WaitFor(() => GameObject.Find("main_heading"), 15));
		Game.Do("wait 2");
		// The run's gems are turned into gold on top of the starting 200.
		Assert.Equal(200 + GoldGauge.ConvertGemsToGold(points), Profile.GetGold());
		Game.Do("click try_again_button", "wait 3");
		Assert.Equal("2:00", Clock);
		Assert.Equal("PreSpin", State(Body));
		Assert.Equal(0, Points);
	}

	[Fact]
	public void RetryingFromAHigherCheckpointCostsGoldAndIsRefusedWithoutIt () {
		// Starting with 0 gold makes the checkpoint retry unaffordable.
		Open(0);
		Throw();
		var cp = TheWorld.GetCheckpoint(1);
		// The yoyo is placed 3 root units below checkpoint 1, rising at 22.
		Place(World.LayerToLayerTransform(cp.layer, 0, cp.position.y) - 3, 22);
		Assert.True(WaitFor(() => ((CheckpointData)cp.data).is_active, 2));
		Game.Do("wait 2");
		// Exploding directly ends the run with checkpoint 1 active.
		Body.GetComponentInParent<Yoyo>().Explode();
		Assert.True(WaitFor(() => GameObject.Find("main_heading"), 5));
		Game.Do("wait 2", "click try_again_button", "wait 1");
		int price = int.Parse(GameObject.Find("price_text").GetComponent<OutlinedText>().text);
		// The price is 400 plus half the checkpoint's layer-0 height, truncated; a checkpoint at
		// height 1000 gives 400 + 500 = 900.
		Assert.Equal(400 + (int)(1000 * World.LayerToLayerTransform(cp.layer, 0, cp.position.y) / 2000), price);
		Assert.False(Interactable("resurrect_button"));
		int gold = Profile.GetGold();
		// Clicking the disabled button takes no gold.
		Game.Do("click resurrect_button", "wait 1");
		Assert.Equal(gold, Profile.GetGold());
		// After adding exactly the price, paying it brings the gold back to the earlier amount.
		Profile.AddGold(price);
		Game.Do("wait 0.5");
		Assert.True(Interactable("resurrect_button"));
		Game.Do("click resurrect_button", "wait 3");
		Assert.Equal(gold, Profile.GetGold());
		Assert.Equal("PreSpin", State(Body));
		// The run restarts from checkpoint 1 rather than from the ground.
		Assert.Equal(1, ((CheckpointData)TheWorld.FindHighestActiveCheckpoint().data).idx);
	}

	[Fact]
	public void SettingsFlipMusicAndSoundAndSaveThemOnClose () {
		Open();
		Pause();
		Game.Do("click settings_button", "wait 0.5", "click music_toggle/handle", "click sfx_toggle/handle");
		Assert.False(Profile.IsBGMusicEnabled());
		Assert.False(Profile.IsSFXEnabled());
		// The toggles change the in-memory profile at once, but the file still says true until the
		// exit below saves it.
		Assert.True(Game.Saved.GetProperty("is_bg_music_enabled").GetBoolean());
		// Only sources routed to the mixer group named bgm are expected to be muted.
		Assert.True(Util.GetRoot().GetComponentsInChildren<AudioSource>().Where(s => s.outputAudioMixerGroup.name == "bgm").All(s => s.mute));
		Game.Do("click exit_button", "wait 0.5");
		Assert.False(Game.Saved.GetProperty("is_bg_music_enabled").GetBoolean());
		Assert.False(Game.Saved.GetProperty("is_sfx_enabled").GetBoolean());
	}

	[Fact]
	public void TheDepotListsTheYoyosAndSellsOnlyForEnoughGold () {
		Open();
		Pause();
		Game.Do("click browse_button", "wait 0.5");
		var labels = GameObject.Find("dialog_bg").GetComponentsInChildren<Text>().Select(t => t.text).ToList();
		Assert.Contains("OL' FAITHFUL", labels);
		Assert.Contains("PENNY PINCHER", labels);
		// Swiping left 200 pixels shows the next yoyo at 300, more than the 200 gold, so the
		// unlock button stays disabled and clicking it does nothing.
		Game.Do("press 400 594", "drag 200 594", "release", "wait 0.5");
		Assert.Equal("300", GameObject.Find("price_text").GetComponent<Text>().text);
		Assert.False(Interactable("unlock_button"));
		Game.Do("click unlock_button", "wait 0.5");
		Assert.Equal(200, Profile.GetGold());

		// A fresh start with 5000 gold buys the same yoyo: 5000 − 300 = 4700, and it becomes the
		// equipped yoyo.
		Open(5000);
		Pause();
		Game.Do("click browse_button", "wait 0.5", "press 400 594", "drag 200 594", "release", "wait 0.5", "click unlock_button", "wait 0.5");
		Assert.Equal(4700, Profile.GetGold());
		Assert.Equal(YoyoID.COIN_1, Profile.GetEquippedYoyoID());
	}

	[Fact]
	public void TheGoldStoreIsDeclinedUnlessATestMakesItPay () {
		Open();
		Pause();
		// The fake store declines purchases by default, so the small pack adds nothing.
		Game.Do("click gold_button", "wait 0.5", "click gold_small_button", "wait 0.5");
		Assert.Equal(200, Profile.GetGold());
		// The flag makes the next purchase pay, adding the medium pack's amount.
		FakeStore.payNextPurchase = true;
		Game.Do("click gold_medium_button", "wait 0.5");
		Assert.Equal(200 + IAPHandler.product_amount_gold_medium, Profile.GetGold());
	}

	[Fact]
	public void ASkippedAdGivesNoGoldAndLocksTheNextOut () {
		Open();
		// The misfire leaves the "Oops!" overlay up, and that overlay offers the ad button.
		Misfire();
		Assert.True(Profile.CanShowAd());
		int gold = Profile.GetGold();
		Game.Do("click ad_button", "wait 0.5");
		Assert.Equal(gold, Profile.GetGold());
		Assert.False(Profile.CanShowAd());
		// The ad timer text shows that the lockout has begun.
		Assert.Equal("01 00", GameObject.Find("ad_timer_text").GetComponent<Text>().text);
	}

	// Leaving the app and coming back: the gold-buff ad is offered, not over the settings and at
	// most once a minute; the skipped ad starts no buff and gives the overlay back.
	[Fact]
	public void ComingBackToTheAppOffersTheGoldBuffAdAtMostOnceAMinute () {
		Open();
		Pause();
		Game.Do("click settings_button", "wait 0.5", "leave", "return", "wait 0.5");
		Assert.False(GameObject.Find("ad_gold_buff_dialog(Clone)"));
		Game.Do("click exit_button", "wait 0.5", "leave", "return", "wait 0.5", "click no_button", "wait 0.5");
		Assert.Contains(Analytics.events, e => e.name == "gold_buff_response" && (string)e.parameters["is_affirmative"] == "no");
		// This return comes well within a minute of the last offer, so no dialog appears.
		Game.Do("leave", "return", "wait 0.5");
		Assert.False(GameObject.Find("ad_gold_buff_dialog(Clone)"));
		Game.Do("wait 61", "leave", "return", "wait 0.5", "click yes_button", "wait 0.5");
		Assert.False(GameObject.Find("ad_buff_indicator(Clone)"));
		Game.Do("click play_button", "wait 0.5");
		Assert.False(GameObject.Find("main_heading"));
	}

	[Fact]
	public void ShareAndTheSocialEntryRunOnTheStandIns () {
		Open();
		Pause();
		// Each entry is reached through a new click on social_button, and the counters show that
		// each UI opened exactly once.
		Game.Do("click social_button", "wait 0.5", "click leaderboards_button", "click social_button", "wait 0.5", "click achievements_button");
		Assert.Equal(1, LocalSocialPlatform.leaderboardUIShown);
		Assert.Equal(1, LocalSocialPlatform.achievementsUIShown);
		Game.Do("click play_button", "wait 0.5");
		Throw();
		Assert.True(WaitFor(() => GameObject.Find("share_button"), 20));
		Game.Do("wait 1", "click share_button", "wait 1");
		Assert.Contains(AndroidJavaObject.calls, c => c.Contains("startActivity"));
		Assert.Contains(Analytics.events, e => e.name == "share_screenshot");
	}

	[Fact]
	public void AfterTheVoidTheReviewIsAskedOnceAndItsAnswersReported () {
		Open();
		Throw();
		// The void portal lives on layer 10, so its height is converted to root space before
		// placing the yoyo 12 units below it.
		var portal = TheWorld.layer_objects[10].Find(w => w.prefab_path == "void_portal");
		Place(World.LayerToLayerTransform(10, 0, portal.position.y) - 12, 20);
		Assert.True(WaitFor(() => TheWorld.world_id == WorldID.VOID && State(Body) == "Fly", 40));
		Body.GetComponentInParent<Yoyo>().Explode();
		Assert.True(WaitFor(() => GameObject.Find("review_dialog(Clone)"), 8));
		Assert.Equal("Nice Throw!", Heading);
		// The asked flag is saved as soon as the dialog shows, before any answer.
		Assert.True(Game.Saved.GetProperty("has_been_asked_to_review").GetBoolean());
		// Yes is clicked twice; both answers are reported and the dialog closes.
		Game.Do("wait 0.5", "click yes_button", "click yes_button", "wait 1");
		Assert.False(GameObject.Find("review_dialog(Clone)"));
		Assert.Equal(2, Analytics.events.Count(e => e.name == "review_plea_response"));
	}

	[Fact]
	public void TheBackKeyPausesIsSwallowedByTheOverlayAndClosesADialog () {
		Open();
		Game.Do("key escape", "wait 0.5");
		Assert.Equal("Paused", Heading);
		Game.Do("key escape", "wait 0.5");
		// A second escape while paused is swallowed and does not resume play.
		Assert.Equal("Paused", Heading);
		Game.Do("click settings_button", "wait 0.5", "click music_toggle/handle", "key escape", "wait 0.5");
		Assert.False(GameObject.Find("settings(Clone)"));
		Assert.Equal("Paused", Heading);
		// Closing the settings with escape saves the music flag, just as the exit button does.
		Assert.False(Game.Saved.GetProperty("is_bg_music_enabled").GetBoolean());
	}
}
