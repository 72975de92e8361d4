/*
 * Checks the in-app web views for the events feed, the train schedule and a venue's Foursquare
 * page. It also checks the radio channels that play through MainMenu's AudioSource. FEED is the
 * screen line for a web view showing the events stream. Link commands simulate a page navigating,
 * so the tests can see which addresses stay in the view and which raise the launch-in-browser
 * prompt. Output records addresses opened outside the app.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WebRadioTests
{
	const string FEED = "webview http://www.tourism.example/events/stream";

	/// <summary>
	/// Splitting on part gives one more piece than it has occurrences; one match gives two pieces,
	/// so 1.
	/// </summary>
	static int Count(string text, string part) { return text.Split(part).Length - 1; }

	[Fact]
	public void TheEventsFeedShowsBelowTheHeaderAndKeepsOnlyStreamLinks()
	{
		App app = new App().Run("click EventsBtn").Until(FEED);
		// The top inset of 44 keeps the page below the header.
		Assert.Equal(44, app.Find<UniWebView>("WebView").insets.top);
		// A link under the stream address loads in the view with no prompt.
		app.Run("link http://www.tourism.example/events/stream/2").Until(FEED + "/2\n");
		Assert.DoesNotContain("Launch in Browser?", app.Screen);
		app.Recorded("Events");
	}

	[Fact]
	public void AnOutsideLinkAsksToLaunchTheBrowserAndOkOpensItWhileCancelOnlyRestoresTheView()
	{
		App app = new App().Run("click EventsBtn").Until(FEED).Run("link http://tickets.example/show", "wait 0.1");
		Assert.Contains("TitleLbl \"Launch in Browser?\"", app.Screen);
		// While the prompt is up the web view is hidden. Ok opens the link outside and restores
		// the feed. Cancel restores the feed without opening anything.
		Assert.DoesNotContain("webview", app.Screen);
		app.Run("click OkBtn");
		Assert.Equal("OpenURL http://tickets.example/show\n", app.Output.ToString());
		Assert.Contains(FEED + "\n", app.Screen);
		app.Run("wait 0.5", "link http://tickets.example/other", "click CancelBtn", "wait 0.5");
		Assert.Contains(FEED + "\n", app.Screen);
		Assert.DoesNotContain("other", app.Output.ToString());
	}

	[Fact]
	public void AFailedPageShowsWebviewIssueAndOkGoesBackWithItsHandlersDetached()
	{
		App app = new App().Run("offline on", "click EventsBtn").Until("Webview Issue");
		Assert.Contains("MessageLbl \"The Internet connection appears to be offline.\"", app.Screen);
		app.Run("click OkBtn", "wait 0.1");
		Assert.True(app.Showing("MainButtons"));
		app.Run("offline off", "click EventsBtn").Until(FEED).Run("link http://tickets.example/show", "wait 0.2");
		// A single prompt after reopening shows the failed view's handlers were detached and did
		// not answer the same link again.
		Assert.Equal(1, Count(app.Screen, "Launch in Browser?"));
	}

	[Fact]
	public void TheTrainScheduleKeepsItsFirstLoadsThenAsksForEveryLinkAndGoesBackOnFailure()
	{
		// The train view loads its first links in place, even one to the events stream, then asks
		// before every later link, including one to the same site.
		App app = new App().Run("click TrainBtn", "link http://www.tourism.example/events/stream/2");
		app.Until(FEED + "/2\n").Run("link http://rail.example/fares", "wait 0.2");
		Assert.Contains("Launch in Browser?", app.Screen);
		app.Run("click OkBtn");
		Assert.Equal("OpenURL http://rail.example/fares\n", app.Output.ToString());
		Assert.Contains(FEED + "/2\n", app.Screen);
		app.Run("wait 0.5", "link http://www.tourism.example/train", "wait 0.2", "click CancelBtn");
		// One OpenURL in all: the cancelled link was neither opened nor loaded.
		Assert.Equal(1, Count(app.Output + app.Screen, "OpenURL"));
		app.Run("click BackBtn", "offline on", "click TrainBtn").Until("Webview Issue").Run("click OkBtn", "wait 0.1");
		Assert.True(app.Showing("MainButtons"));
	}

	[Fact]
	public void AVenuesFoursquarePageShowsInItsWebViewAndBackHidesIt()
	{
		App app = new App().Run("click LocationsBtn").Until("Cat_Food").Run("click Parking", "click City Hall West Lot").Until("HoursLbl \"Open");
		// The panel's own venue is passed straight to MainMenu. Escape must hide the web view and
		// return to the venue panel.
		MainMenu.Instance.OnViewFoursquareVenue(app.Find<VenuePanel>("VenuePanel").Venue);
		app.Until("webview https://foursquare.com/v/city-hall-west-lot/5a1d0e7c4b2f9a0012c3d404");
		app.Run("key Escape", "wait 0.1");
		Assert.True(app.Showing("VenuePanel"));
		Assert.False(MainMenu.Instance.foursquareVenuePanel.webView.visible);
	}

	[Fact]
	public void AChannelShowsItsTextAndStopThenPlaysItsStreamUntilStopped()
	{
		App app = new App().Run("click RadioBtn", "click MainChannelBtn");
		Assert.Contains("InfoLbl \"This is the Main channel", app.Screen);
		Assert.True(app.Showing("StopBtn"));
		Assert.DoesNotContain("playing", app.Screen);
		// The stream starts only after about a second; before then the info text and Stop show but
		// nothing plays.
		app.Run("wait 1.1");
		Assert.Contains("MainMenu playing http://203.0.113.10:8069", app.Screen);
		app.Run("click StopBtn");
		Assert.Contains("InfoLbl \"Choose one of the channels below to start listening!\"", app.Screen);
		Assert.False(app.Showing("StopBtn"));
		Assert.DoesNotContain("playing", app.Screen);
		app.Run("click LogoBtn");
		Assert.Equal("OpenURL http://www.altania.com/\n", app.Output.ToString());
		// Leaving for the game must stop the radio.
		app.Run("click GirlPowerChannelBtn", "wait 1.1", "click BackBtn", "click PlayLilDBtn");
		Assert.False(MainMenu.Instance.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void AChannelThatIsDownOrOfflineShowsItsMessageAndATapWhileStartingIsIgnored()
	{
		App app = new App();
		// Points this one channel at an address that refuses the connection, so its error reaches
		// the popup.
		UrlMap.Setting = UrlMap.Setting.Replace("http://203.0.113.13:8140=", "http://203.0.113.13:8140=http://127.0.0.1:1 x=");
		app.Run("click RadioBtn", "click EasyListeningChannelBtn", "wait 1.1");
		Assert.Contains("TitleLbl \"Channel Currently Unavailable\"", app.Screen);
		Assert.Contains("MessageLbl \"Error: Connection refused", app.Screen);
		Assert.False(app.Showing("StopBtn"));
		app.Run("click OkBtn", "offline on", "click MainChannelBtn", "wait 1.1");
		Assert.Contains("MessageLbl \"Web services have an issue or device is offline.\"", app.Screen);
		Assert.DoesNotContain("playing", app.Screen);
		app.Run("click OkBtn", "offline off", "click AmericanaChannelBtn", "click RockOutChannelBtn", "wait 1.1");
		Assert.Contains("InfoLbl \"This is our Rock Out! channel.", app.Screen);
		Assert.Contains("MainMenu playing http://203.0.113.11:8337", app.Screen);
	}
}
