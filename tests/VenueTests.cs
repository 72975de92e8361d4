/*
 * Covers the locations flow from category grid to venue details, and what the user sees when a
 * store or Foursquare query fails. It also covers batch tools sent to MainMenu by name that match,
 * search and upload venues. Several tests write Venue.json or input text files into app.Store or
 * make it the current directory, so those files must exist before the command that reads them.
 * Searcher keeps each search callback's list so a test can check how many replies came and in what
 * order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class VenueTests
{
	[Fact]
	public void LocationsShowsOneButtonPerMainCategorySortedWithItsIcon()
	{
		App app = new App().Run("click LocationsBtn");
		Assert.True(app.Showing("__LoadingPopup(Clone)"));
		app.Until("Cat_Shop");
		Assert.False(app.Showing("__LoadingPopup(Clone)"));
		// The grid lists categories alphabetically, not in data order.
		Assert.Equal(new[] { "Arts & Entertainment", "Food", "Nightlife", "Parking", "Shopping" }, app.Items<LocationCatBtn>("Grid").Select(b => b.Category));
		Assert.Contains("Icon [Cat_Arts]", app.Screen);
		Assert.Contains("Icon [Cat_Parking]", app.Screen);
		app.Recorded("Venues");
	}

	[Fact]
	public void MainCategoriesAreSplitTrimmedDistinctAndSortedFromRowsWithAVenueId()
	{
		App app = new App();
		// Row a has a space before its comma, b a leading space, c repeats Food, and the last row
		// has no venueid. The expected result is Food, Nightlife, Parking: names trimmed, Food
		// kept once, and Ghost dropped because its row lacks a venue id.
		File.WriteAllText(Path.Combine(app.Store, "Venue.json"), "[{\"venueid\":\"a\",\"maincat\":\"Parking ,Food\"},"
			+ "{\"venueid\":\"b\",\"maincat\":\" Nightlife, Food\"},{\"venueid\":\"c\",\"maincat\":\"Food\"},{\"maincat\":\"Ghost\"}]");
		app.Run("click LocationsBtn").Until("Cat_Parking");
		Assert.Equal(new[] { "Food", "Nightlife", "Parking" }, app.Items<LocationCatBtn>("Grid").Select(b => b.Category));
	}

	[Fact]
	public void AFailedStoreQueryShowsWebServiceUnavailableAndOkReturnsToTheMainMenu()
	{
		// Both MapBtn and LocationsBtn must reach the failure popup while offline, and Ok must
		// return to the main menu with no category buttons built.
		App app = new App().Run("offline on", "click MapBtn").Until("Web Service Unavailable").Run("click OkBtn", "wait 0.1");
		Assert.True(app.Showing("MainButtons"));
		app.Run("click LocationsBtn").Until("Web Service Unavailable");
		Assert.False(app.Showing("LocationCatBtn(Clone)"));
		app.Run("click OkBtn", "wait 0.1");
		Assert.True(app.Showing("MainButtons"));
		Assert.DoesNotContain("Web Service", app.Screen);
		// Back online, the scripts' own WaitForCategories answers the first tap with the popup once more.
		app.Run("offline off", "click LocationsBtn").Until("Web Service Unavailable").Run("click OkBtn", "wait 0.1", "click LocationsBtn").Until("Cat_Food");
	}

	[Fact]
	public void ACategoryShowsItsVenuesUnderItsUpperCasedTitle()
	{
		App app = new App().Run("click LocationsBtn").Until("Cat_Food").Run("click Arts & Entertainment");
		Assert.Contains("TitleLbl \"ARTS & ENTERTAINMENT\"", app.Screen);
		Assert.Equal(new[] { "Little Theatre on Oak", "Fry Street Music Hall" }, app.Items<VenueBtn>("Grid").Select(b => b.Venue.name));
		app.Recorded("VenueCat", "Arts & Entertainment");
		app.Run("key Escape", "wait 0.1");
		Assert.True(app.Showing("LocationPanel"));
	}

	[Fact]
	public void AVenueShowsItsNameAtOnceThenItsDetailsAndItsButtonsOpenTheirUrls()
	{
		App app = new App().Run("click LocationsBtn").Until("Cat_Food").Run("click Food", "click Square Taqueria");
		// The name and address are checked before any wait, while hours, icons, amenities and
		// specials are checked only after the photo appears, so they may arrive later.
		Assert.Contains("NameLbl \"Square Taqueria\"", app.Screen);
		Assert.Contains("AddressLbl \"112 N Elm St\"", app.Screen);
		app.Until("Photo [texture 300x200]");
		Assert.Contains("HoursLbl \"Open until 10:00 PM → Open Now! | Mon–Thu, 11:00 AM–10:00 PM | Fri–Sat, 11:00 AM–Midnight\"", app.Screen);
		Assert.Contains("Street tacos", app.Screen);
		Assert.Equal(2, app.Screen.Split('\n').Count(l => l.Contains("Icon [texture 32x32]")));
		Assert.Contains("Label \"Outdoor Seating : Yes", app.Screen);
		Assert.Contains("SpecialsItem(Clone)", app.Screen);
		// The phone button opens a tel URL holding only the number's digits. The Foursquare button
		// builds its URL from the venue's name slug and id. Output collects one line per OpenURL
		// call.
		app.Run("click (940) 555-0141", "click http://www.squaretaqueria.example/", "click FoursquareBtn");
		Assert.Equal("OpenURL tel://9405550141\nOpenURL http://www.squaretaqueria.example/\n"
			+ "OpenURL https://foursquare.com/v/square-taqueria/5a1d0e7c4b2f9a0012c3d401\n", app.Output.ToString());
		app.Recorded("Venue", "Food");
	}

	[Fact]
	public void AVenueFoursquareDoesNotKnowShowsWebServiceUnavailableAndOkReturnsToTheMainMenu()
	{
		App app = new App().Run("click LocationsBtn").Until("Cat_Shop").Run("click Shopping", "click Bell Avenue Books & Gifts");
		// This venue's Foursquare lookup fails. The loading popup must already be gone when the
		// error shows, and Ok leaves the venue panel entirely.
		app.Until("Web Service Unavailable");
		Assert.False(app.Showing("__LoadingPopup(Clone)"));
		app.Run("click OkBtn", "wait 0.1");
		Assert.True(app.Showing("MainButtons"));
		Assert.False(app.Showing("VenuePanel"));
	}

	[Fact]
	public void ViewingAVenueAlreadyOnThePanelStackPopsBackToIt()
	{
		App app = new App().Run("click LocationsBtn").Until("Cat_Food").Run("click Nightlife", "click Courthouse Lane Tavern");
		// Opening from the map a venue already on the panel stack goes back to that panel, so
		// Escape then lands on the category panel beneath it rather than the map.
		app.Until("SpecialsItem").Run("click MapBtn", "click Courthouse Lane Tavern");
		Assert.True(app.Showing("VenuePanel"));
		app.Run("key Escape", "wait 0.1");
		Assert.True(app.Showing("VenueByCatPanel"));
	}

	[Fact]
	public void FindVenuesWritesTheMatchesWhoseNameAndAddressAreCloseEnough()
	{
		App app = new App();
		Directory.SetCurrentDirectory(app.Store);
		// Each line is a name and an address split by a tab. Square Garden has an exact address
		// yet is not in the output, so the address alone does not make a match. The misspelled
		// name with an extra period still matches.
		File.WriteAllText("venuenames.txt", "Square Taquria\t112 N Elm St.\nSquare Garden\t112 N Elm St\nTavern\t999 Far Away Blvd\nCoffee\t230 N Elm St\n");
		app.Run("send MainMenu FindVenues");
		app.Until(() => File.Exists("foundvenues.txt"), "no foundvenues.txt");
		string[] rows = File.ReadAllLines("foundvenues.txt");
		Assert.Equal(3, rows.Length);
		// A match row begins with the input name and address, then the found name, a flag, the
		// venue id, address, city, coordinates and category, all tab-separated.
		Assert.StartsWith("Square Taquria\t112 N Elm St.\tSquare Taqueria\tTrue\t5a1d0e7c4b2f9a0012c3d401\t112 N Elm St\tDenton\t33.21561\t-97.13221\tMexican Food\t", rows[1]);
		Assert.StartsWith("Coffee\t230 N Elm St\tElm Street Coffee House\t", rows[2]);
	}

	class Searcher : FoursquareDelegate
	{
		public List<List<Venue>> replies = new List<List<Venue>>();
		public void OnFoursquareSearchSuccess(Foursquare.ResultsType rtype, List<Venue> venueList) { replies.Add(venueList.ToList()); }
		public void OnFoursquareVenueInfoSuccess(Venue venue) { }
		public void OnFoursquareError(string response) { }
	}

	[Fact]
	public void ANameSearchBatchCallsBackOnceWhenItsLastReplyArrives()
	{
		App app = new App();
		Searcher searcher = new Searcher();
		// The batch size of 3 is set before the three searches. The delegate must get one combined
		// reply only once the third answers, with matches in send order: Lot gives one, Street
		// three, Oak one.
		Foursquare.GetInstance().VenuesFindByNameStart(3);
		foreach (string name in new[] { "Lot", "Street", "Oak" })
			Foursquare.GetInstance().VenuesFindByName(searcher, name, string.Empty);
		app.Run("wait 1");
		Assert.Equal(new[] { "City Hall West Lot", "Hickory Street Garage", "Fry Street Music Hall", "Elm Street Coffee House", "Little Theatre on Oak" },
			Assert.Single(searcher.replies).Select(v => v.name));
	}

	[Fact]
	public void TheCategorySearchesListTheFoundNames()
	{
		// The explore call runs offline, so its failure popup is dismissed before the category
		// searches run online.
		App app = new App().Run("offline on", "send MainMenu VenuesExplore").Until("Web Service Unavailable").Run("click OkBtn", "offline off");
		app.Run("send MainMenu GetParkingVenues", "wait 0.5");
		// Each found name is followed by " | ", so the list ends with that separator.
		Assert.Contains("NameList \"Hickory Street Garage | City Hall West Lot | \"", app.Screen);
		app.Run("send MainMenu GetBARVenues", "wait 0.5");
		Assert.Contains("NameList \"Courthouse Lane Tavern | \"", app.Screen);
	}

	[Fact]
	public void AnUploadedWhiteListVenueIsSavedUnderItsVenueIdAndShowsOnTheMap()
	{
		App app = new App();
		Directory.SetCurrentDirectory(app.Store);
		// Fields are tab-separated; the fifth, k1, is the id the saved record must carry and
		// FindVenueById looks up.
		File.WriteAllText("whitelist.txt", "header\nHarbor Kayaks\t\tHarbor Kayaks\tTrue\tk1\t9 Dock Rd\tDenton\t33.2\t-97.1\tBoats\tb1\n");
		app.Run("send MainMenu UploadWhiteListToParse");
		app.Until(() => File.ReadAllText("Venue.json").Contains("\"venueid\": \"k1\""), "k1 not saved");
		app.Run("click MapBtn").Until("Harbor Kayaks").Run("click Harbor Kayaks");
		Assert.Contains("NameLbl \"Harbor Kayaks\"", app.Screen);
		VenueList list = MainMenu.GetVenueList();
		Assert.Equal("9 Dock Rd", list.FindVenueById("k1").address);
		// FindVenue still finds the venue when the name is missing two letters.
		Assert.Equal("Square Taqueria", list.FindVenue("Sqare Taqeria").name);
	}
}
