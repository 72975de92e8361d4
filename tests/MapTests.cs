/*
 * Drives the map screen with scripted clicks, keys and waits, and checks which venue pins it shows
 * and where they sit. Pins reads the names off the VenueBtn items under "Map". The tests compare
 * its indexes with the indexes of the Map transform's children. The tests cover the loading popup,
 * where pins are placed, and how the panel the map was opened from chooses between one venue, a
 * category or every venue.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
	static string[] Pins(App app)
	{
		return app.Items<VenueBtn>("Map").Select(b => b.Venue.name).ToArray();
	}

	[Fact]
	public void TheMapButtonShowsEveryVenueAsAPinPlacedAroundCityHall()
	{
		App app = new App().Run("click MapBtn");
		// The popup must be up right after the click and gone once the last expected label
		// appears, so the map loads after the click returns.
		Assert.True(app.Showing("__LoadingPopup(Clone)"));
		app.Until("Label \"Fry Street Music Hall\"");
		Assert.False(app.Showing("__LoadingPopup(Clone)"));
		Assert.Contains("TitleLbl \"MAP\"", app.Screen);
		Assert.Equal(8, Pins(app).Length);
		Vector3 eastNorth = app.Find<Transform>("Map").GetChild(0).localPosition;
		Vector3 westSouth = app.Find<Transform>("Map").GetChild(5).localPosition;
		Assert.Equal("Square Taqueria", Pins(app)[0]);
		// Child 0 must sit up and right of the origin and child 5 far left and below it, so pins
		// are spread by position rather than stacked.
		Assert.True(eastNorth.x > 10 && eastNorth.y > 10);
		Assert.Equal("Fry Street Music Hall", Pins(app)[5]);
		Assert.True(westSouth.x < -200 && westSouth.y < -40);
		app.Recorded("Map");
	}

	[Fact]
	public void TheMapShowsTheOneVenueElseTheCategoryElseEveryVenue()
	{
		App app = new App().Run("click ParkingBtn").Until("City Hall West Lot");
		Assert.Equal(new[] { "Hickory Street Garage", "City Hall West Lot" }, Pins(app));
		Assert.Contains("TitleLbl \"PARKING\"", app.Screen);
		// Tapping a category while the map is up replaces the pins with that category's single
		// venue.
		app.Run("click Nightlife");
		Assert.Equal(new[] { "Courthouse Lane Tavern" }, Pins(app));
		app.Run("click BackBtn", "click LocationsBtn").Until("Cat_Food").Run("click MapBtn");
		Assert.Equal(8, Pins(app).Length);
		app.Run("key Escape", "wait 0.1", "click Food", "click MapBtn");
		Assert.Equal(new[] { "Square Taqueria", "Courthouse Lane Tavern", "Elm Street Coffee House" }, Pins(app));
		// Opened from a venue, the map shows only that venue, ahead of the category panel beneath
		// it.
		app.Run("click BackBtn", "click Elm Street Coffee House", "click MapBtn");
		Assert.Equal(new[] { "Elm Street Coffee House" }, Pins(app));
		app.Recorded("MapVenue", "Elm Street Coffee House");
		// After backing out to the menu the map shows all eight again, so no earlier venue or
		// category is carried over.
		app.Run("click BackBtn").Until("Coffee Shop").Run("click BackBtn", "click BackBtn", "click BackBtn", "click MapBtn");
		Assert.Equal(8, Pins(app).Length);
	}

	[Fact]
	public void APinOpensItsVenueAndBackOrEscapeReturnToThePanelBelow()
	{
		App app = new App().Run("click MapBtn").Until("Little Theatre on Oak").Run("click Little Theatre on Oak");
		Assert.Contains("NameLbl \"Little Theatre on Oak\"", app.Screen);
		Assert.Contains("TitleLbl \"ARTS & ENTERTAINMENT\"", app.Screen);
		// Escape closes the venue back onto the map panel, not the main menu.
		app.Run("wait 0.5", "key Escape", "wait 0.1");
		Assert.True(app.Showing("MapPanel"));
		app.Run("click BackBtn");
		Assert.True(app.Showing("MainButtons"));
	}
}
