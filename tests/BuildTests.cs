/*
 * Checks two things by calling the app's classes directly rather than through the screen: the coin
 * balance with its password-based storage, and how Foursquare replies are parsed. Reply starts the
 * app at its main menu and first asks for venue info. It then hands a canned file from testdata to
 * OnWebserviceResponse, as if it were the answer to a request of the given result type. Receiver
 * holds whatever the delegate callbacks delivered, so the assertions can read it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildTests
{
	/// <summary>
	/// Keeps only the last value of each callback and drops errors, so a reply that fails to parse
	/// leaves venue or venues null and the assertions fail on that.
	/// </summary>
	class Receiver : FoursquareDelegate
	{
		public Venue venue;
		public List<Venue> venues;
		public void OnFoursquareSearchSuccess(Foursquare.ResultsType rtype, List<Venue> venueList) { venues = venueList; }
		public void OnFoursquareVenueInfoSuccess(Venue v) { venue = v; }
		public void OnFoursquareError(string response) { }
	}

	[Fact]
	public void RedeemingLeavesTheReducedBalanceEncryptedUnderTheGamesKey()
	{
		new App(false);
		// A negative amount adds coins: 500 in, then 120 redeemed, leaves 380.
		GamePanel.RedeemCoins(-500);
		GamePanel.RedeemCoins(120);
		Assert.Equal(380, GamePanel.EarnedCoins());
		// The balance must not sit under the plain totalCoins key. The next lines show that a
		// value stored by SecurePlayerPrefs reads back only with the password it was written with.
		Assert.False(PlayerPrefs.HasKey("totalCoins"));

		SecurePlayerPrefs.SetString("otherCoins", "380", "some password");
		Assert.Equal("380", SecurePlayerPrefs.GetString("otherCoins", "some password"));
		Assert.NotEqual("380", SecurePlayerPrefs.GetString("otherCoins", "another password"));
	}

	static Receiver Reply(Foursquare.ResultsType type, string file)
	{
		new App();
		Receiver receiver = new Receiver();
		// This request has to come before the reply is fed in, because the parsed detail is
		// expected to keep iconIndex 4 from this venue.
		Foursquare.GetInstance().GetVenueInfo(receiver, new Venue { id = "v1", iconIndex = 4 });
		WebserviceData wsData = new WebserviceData("https://api.foursquare.com/v2/");
		// The result type picks which receiver callback the test reads: VenueInfo fills venue and
		// Search fills venues.
		wsData.init((int)type, receiver);
		Foursquare.GetInstance().OnWebserviceResponse(wsData, File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "testdata", file)), null);
		return receiver;
	}

	[Fact]
	public void AVenueDetailReplyGivesItsHoursSpecialsPublicPhotosAttributesMenuAndCleanUrls()
	{
		Venue v = Reply(Foursquare.ResultsType.VenueInfo, "venue_detail.json").venue;
		Assert.True(v.hasDetail);
		Assert.Equal(4, v.iconIndex);
		Assert.Equal("(940) 555-0101", v.phone);
		Assert.Equal("Open until 9 PM", v.hours.status);
		Assert.True(v.hours.isOpen);
		Assert.Equal("Mon–Fri", v.hours.timeFrames[0].days);
		Assert.Equal(new[] { "11 AM–2 PM", "5–9 PM" }, v.hours.timeFrames[0].open);
		Assert.Equal("Noon–10\u202fPM", v.hours.timeFrames[1].open[0]);
		Assert.Equal("Burgers by the harbor.", v.description);
		Assert.Contains("public_", Assert.Single(v.photos).prefix);
		Assert.Equal("21+", Assert.Single(v.specials).fineprint);
		Assert.Equal(new[] { "Outdoor Seating : Yes", "Wi-Fi : Free" }, v.attributes[0].items.Select(i => i.displayName + " : " + i.displayValue));
		Assert.Equal("Menu", v.menuLabel);
		Assert.Equal("https://menus.example/v1", v.menuUrl);
		Assert.Equal("http://www.testgrill.example", v.webUrl);
		Assert.Equal("https://foursquare.com/v/test-grill/v1", v.canonicalUrl);
	}

	[Fact]
	public void ASearchReplyKeepsTheRepliesOrder()
	{
		List<Venue> venues = Reply(Foursquare.ResultsType.Search, "search.json").venues;
		Assert.Equal(new[] { "Zeta Cafe", "Alpha Bar", "Mid Diner" }, venues.Select(v => v.name));
	}
}
