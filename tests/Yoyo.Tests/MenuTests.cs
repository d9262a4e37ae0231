/*
 * The tests start from a veteran profile at the main menu. They check the menu art's drop-in
 * animation, the email signup and its gift, the trip to the depot and back, and the sign-in
 * button's toggle. The signup file under /sdcard is shared by every run, so the tests look for
 * their own line in it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests {

	[Fact]
	public void TheArtDropsInAndSettles () {
		Game.Start(Game.Veteran());
		var art = UnityEngine.Object.FindObjectOfType<MenuArt>();
		Game.Do("wait 0.2");
		// After 0.2 s the logo is still transparent and the gem is still more than 100 units above
		// where it will rest.
		Assert.Equal(0, art.logo_text.color.a, 3);
		// The gem's follower target gives the height the gem settles at.
		float placed_y = art.gem_top_right.GetComponent<RealFollower>().to_follow.localPosition.y;
		Assert.True(art.gem_top_right.transform.localPosition.y > placed_y + 100);
		Game.Do("wait 4");
		Assert.Equal(1, art.scientist.transform.localScale.x, 3);
		Assert.Equal(1, art.logo_text.color.a, 3);
		Assert.Equal(placed_y, art.gem_top_right.transform.localPosition.y, 1);
	}

	[Fact]
	public void SignUpSavesTheAddressGrantsPizzaAndPlaysButNoThanksOnlyPlays () {
		// Game.Start never clears /sdcard/signups.txt, so a fresh address lets the test find its
		// own line.
		string address = Guid.NewGuid().ToString("N") + "@example.com";
		Game.Start(Game.Veteran());
		// Submit is clicked twice; the Single check below proves the second click adds no line.
		Game.Do("wait 1", "type email_field " + address, "click submit_button", "click submit_button", "wait 3");
		Assert.Equal("play", Game.Scene);
		Assert.Equal(address, File.ReadLines("/sdcard/signups.txt").Last());
		Assert.Single(File.ReadLines("/sdcard/signups.txt"), l => l == address);
		// Signing up both unlocks and equips PIZZA.
		Assert.Equal((int)YoyoID.PIZZA, Game.Saved.GetProperty("equipped_yoyo_id").GetInt32());
		Assert.Contains((int)YoyoID.PIZZA, Game.Saved.GetProperty("unlocked_yoyo_ids").EnumerateArray().Select(e => e.GetInt32()));

		string saved = File.ReadAllText(Path.Combine(Game.save_dir, "profile.json"));
		// Reusing the save and choosing no thanks must write no signup and leave profile.json byte
		// for byte the same.
		Game.Start(keep_save: true);
		Game.Do("wait 1", "click hater_button", "wait 3");
		Assert.Equal("play", Game.Scene);
		Assert.Equal(address, File.ReadLines("/sdcard/signups.txt").Last());
		Assert.Equal(saved, File.ReadAllText(Path.Combine(Game.save_dir, "profile.json")));
	}

	[Fact]
	public void TheDepotShowsTheGoldAndGoesBack () {
		Game.Start(Game.Veteran(345));
		Game.Do("wait 1", "click depot_button", "wait 2");
		Assert.Equal("yoyo_depot", Game.Scene);
		// The depot shows the 345 gold the veteran profile was given.
		Assert.Equal("345", Game.Text("gold_button"));
		Game.Do("click back_button", "wait 2");
		Assert.Equal("main_menu", Game.Scene);
	}

	[Fact]
	public void TheSignInButtonSignsInAndOut () {
		Game.Start(Game.Veteran());
		Game.Do("wait 1");
		Assert.Equal("SIGN IN WITH GOOGLE", Game.Text("google_login_button"));
		Game.Do("click google_login_button", "wait 1");
		// Signing in flips the label and the profile's social flag together; signing out flips
		// both back.
		Assert.Equal("SIGN OUT OF GOOGLE", Game.Text("google_login_button"));
		Assert.True(Util.GetProfile().IsSocialEnabled());
		Game.Do("click google_login_button", "wait 1");
		Assert.Equal("SIGN IN WITH GOOGLE", Game.Text("google_login_button"));
		Assert.False(Util.GetProfile().IsSocialEnabled());
	}
}
