/*
 * Game.Start with no JSON gives an empty save folder, so the social dialog shows before any scene.
 * The tests answer the dialog and then check the saved profile and the menu. A second start either
 * reuses that folder or takes a new one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class BootTests {

	[Fact]
	public void FirstRunAsksAboutSocialThenSavesTheNewProfileAndOpensTheMenu () {
		Game.Start();
		Game.Do("wait 2");
		var dialog = Object.FindObjectOfType<SocialDialog>();
		Assert.Equal("GOOGLE PLAY", dialog.heading_text.text);
		// No scene root exists until the dialog is answered.
		Assert.Null(Game.Scene);
		Game.Do("click later_button", "wait 3");
		Assert.Equal("main_menu", Game.Scene);
		// The destroyed dialog compares as false, as Unity objects do once destroyed.
		Assert.False(dialog);
		var saved = Game.Saved;
		Assert.Equal(200, saved.GetProperty("gold").GetInt32());
		Assert.False(string.IsNullOrEmpty(saved.GetProperty("guid").GetString()));
		Assert.False(saved.GetProperty("is_social_enabled").GetBoolean());

		// keep_save reuses the folder, so the saved profile loads, no dialog appears and the same
		// guid comes back.
		Game.Start(keep_save: true);
		Assert.Null(Object.FindObjectOfType<SocialDialog>());
		Game.Do("wait 2");
		Assert.Equal("main_menu", Game.Scene);
		Assert.Equal(saved.GetProperty("guid").GetString(), Util.GetProfile().data.guid);
	}

	[Fact]
	public void YesSignsInAndAFailedSignInLeavesSocialOff () {
		Game.Start();
		Game.Do("wait 2", "click yes_button", "wait 3");
		Assert.Equal("main_menu", Game.Scene);
		Assert.True(Game.Saved.GetProperty("is_social_enabled").GetBoolean());
		Assert.True(Social.localUser.authenticated);

		// Without keep_save this start gets a new, empty folder, so the dialog is asked again.
		Game.Start();
		LocalSocialPlatform.failSignIn = true;
		Game.Do("wait 2", "click yes_button", "wait 3");
		Assert.Equal("main_menu", Game.Scene);
		Assert.False(Game.Saved.GetProperty("is_social_enabled").GetBoolean());
	}
}
