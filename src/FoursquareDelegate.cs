using System.Collections.Generic;

/// <summary>
/// Receives the parsed results of the Foursquare calls.
/// </summary>
public interface FoursquareDelegate : UserDelegate
{
	void OnFoursquareSearchSuccess(Foursquare.ResultsType rtype, List<Venue> venueList);
	void OnFoursquareVenueInfoSuccess(Venue venue);
	void OnFoursquareError(string response);
}
