/*
 * Checks that Profile changes survive a restart, that legacy saves are reset, and how buying, gold
 * events and ads behave. Boot starts from given save JSON, or keeps the existing save when passed
 * null.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ProfileTests {

	static Profile Boot (string json) {
		Game.Start(json, keep_save: json == null);
		Game.Do("wait 2");
		return Util.GetProfile();
	}

	[Fact]
	public void SavesAndLoadsEveryChange () {
		var profile = Boot(Game.Veteran(300));
		Assert.Equal(YoyoID.BASIC, profile.GetEquippedYoyoID());
		profile.UnlockYoyo(YoyoID.FROG);
		profile.EquipYoyo(YoyoID.FROG);
		profile.SetSFXEnabled(false);
		// Passing null keeps the save written by the first Boot, so these asserts read back the
		// earlier changes.
		var loaded = Boot(null);
		Assert.Equal(YoyoID.FROG, loaded.GetEquippedYoyoID());
		Assert.False(loaded.GetIsYoyoLocked(YoyoID.FROG));
		Assert.False(loaded.IsSFXEnabled());
		Assert.Equal(300, loaded.GetGold());
	}

	[Fact]
	public void LegacySaveWithoutTutorialStepIsResetButAVeteranIsNot () {
		// Only the tutorial step differs from a veteran save, and -1 marks it as legacy, so gold
		// falls to 200 and the yoyos are cleared.
		var legacy = Boot(Game.Veteran(999).Replace("\"last_tut_step\":4", "\"last_tut_step\":-1"));
		Assert.Equal(200, legacy.GetGold());
		Assert.Equal(YoyoID.NONE, legacy.GetEquippedYoyoID());
		Assert.Empty(legacy.GetUnlockedYoyoIDs());
		Assert.Equal(999, Boot(Game.Veteran(999)).GetGold());
	}

	[Fact]
	public void GoldChangesAreReportedAndBuyingNeedsEnoughGoldAndALockedYoyo () {
		var profile = Boot(Game.Veteran(0));
		int reported = -1;
		// The handler stores new minus old, so a purchase reports the negative price.
		profile.OnGoldChanged += (nv, ov) => reported = nv - ov;
		int price = Util.GetRoot().GetComponent<YoyoDefProvider>().Get(YoyoID.FROG).gold_price;
		Assert.False(profile.BuyYoyo(YoyoID.FROG));
		Assert.True(profile.GetIsYoyoLocked(YoyoID.FROG));
		profile.AddGold(price + 5);
		Assert.Equal(price + 5, reported);
		Assert.True(profile.BuyYoyo(YoyoID.FROG));
		Assert.Equal(5, profile.GetGold());
		Assert.Equal(YoyoID.FROG, profile.GetEquippedYoyoID());
		Assert.Equal(-price, reported);
		profile.AddGold(price);
		// This fails because FROG is already unlocked, so gold stays at 5 + price, and the saved
		// JSON shows the same.
		Assert.False(profile.BuyYoyo(YoyoID.FROG));
		Assert.Equal(5 + price, Game.Saved.GetProperty("gold").GetInt32());
	}

	[Fact]
	public void AnAdLocksTheNextOneOutAndARewardDoublesTheWait () {
		var profile = Boot(Game.Veteran(0));
		Assert.True(profile.CanShowAd());
		profile.AdSkipped();
		Assert.False(profile.CanShowAd());
		Assert.Equal("01 00", profile.GetAdCountdown());
		Assert.Equal(0, profile.GetGold());
		profile.AdReward();
		Assert.Equal("02 00", profile.GetAdCountdown());
		Assert.Equal(profile.GetAdReward(), profile.GetGold());
		profile.AdReward();
		Assert.Equal("06 00", profile.GetAdCountdown());
	}
}
