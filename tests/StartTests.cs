/*
 * Checks start-up, moving between main-menu panels, push messages and the switch to the game and
 * back. The tests that must watch start-up use new App(false), which begins at the first logo. The
 * others use new App() and click menu buttons at once.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartUpShowsTheLogosThenTheIntroThenTheMainButtonsWithTheVersion()
	{
		App app = new App(false);
		Assert.True(app.Showing("TourismOfficeLogo"));
		// Each Until waits for the next logo in turn, so the logos must come in this order, and
		// the main buttons stay hidden until after the last one.
		app.Until("CityLogo").Until("StudioLogo").Until("DDLogoPanel");
		Assert.False(app.Showing("MainButtons"));
		app.Until("LocationsBtn");
		Assert.Contains("VersionLbl \"Version 1.0.11\"", app.Screen);
		Assert.False(app.Showing("DDLogoPanel"));
		app.Run("click AboutBtn");
		app.Recorded("About");
	}

	[Fact]
	public void EachPanelOpensOverTheMainMenuAndItsBackOrEscapeReturns()
	{
		App app = new App();
		app.Run("click LocationsBtn");
		Assert.True(app.Showing("LocationPanel"));
		Assert.False(app.Showing("MainPanel"));
		app.Run("key Escape", "wait 0.1");
		Assert.True(app.Showing("MainButtons"));
		Assert.False(app.Showing("LocationPanel"));
		// Each name forms both its button, name plus Btn, and the panel it opens, name plus Panel,
		// so a main-menu panel joins this loop only if both objects follow that pattern.
		foreach (string name in new[] { "Register", "Settings", "About", "Privacy", "HickoryStreet" })
		{
			app.Run("click " + name + "Btn");
			Assert.True(app.Showing(name + "Panel"));
			Assert.False(app.Showing("MainPanel"));
			if (name == "Settings")
			{
				// The choice must reach Localization.language, not only the popup's label.
				app.Run("wait 0.1", "choose LanguagePopup English");
				Assert.Contains("LanguagePopup popup English of English", app.Screen);
				Assert.Equal("English", Localization.language);
			}
			app.Run("click BackBtn");
			Assert.True(app.Showing("MainButtons"));
		}
	}

	[Fact]
	public void APushShowsOnlyWhileNotificationsAreAllowed()
	{
		App app = new App(false);
		// A push sent before the main buttons exist is dropped, not queued; it never shows up
		// later.
		app.Run("push Too early");
		app.Until("LocationsBtn").Run("push Parade at noon");
		Assert.Contains("MessageLbl \"Parade at noon\"", app.Screen);
		Assert.Contains("[PopupBkgnd]", app.Screen);
		Assert.DoesNotContain("Too early", app.Screen);
		app.Run("click OkBtn", "wait 0.1");
		Assert.DoesNotContain("Parade", app.Screen);
		// While the game is up, pushes are not shown.
		app.Run("click PlayLilDBtn").Until("PlayBtn").Run("push In the game");
		Assert.DoesNotContain("In the game", app.Screen);
	}

	[Fact]
	public void PlayTurnsToTheGameInLandscapeAndReturnComesBackInPortraitWithoutTheIntro()
	{
		App app = new App();
		// The mute preference set before play must show as the unmute icon in the game menu.
		PlayerPrefs.SetInt("mute", 1);
		app.Run("click PlayLilDBtn").Until("GameMainMenu").Run("wait 0.1");
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
		Assert.Contains("Glyphicon [IconUnmute]", app.Screen);
		Assert.False(app.Showing("MainPanel"));
		app.Run("click ReturnBtn").Until("LocationsBtn");
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		Assert.True(app.Showing("MainButtons"));
		// Coming back from the game skips the intro logos, and pushes are shown again.
		Assert.False(app.Showing("DDLogoPanel"));
		app.Run("push Welcome back");
		Assert.Contains("Welcome back", app.Screen);
	}
}
