/*
 * Queries the Foursquare v2 venues API and turns its JSON into Venue, Category, Special, Photo and
 * Attribute objects. Request methods build a WebserviceData that carries the client credentials
 * and version. Each request is tagged with a ResultsType and a FoursquareDelegate, then handed to
 * WebserviceClient with this object as receiver. OnWebserviceResponse parses the reply according
 * to that tag: a search becomes a list of venues, a venue lookup becomes one detailed Venue, and
 * name lookups are pooled in venueBuildList until the client's queue is empty. Errors go to the
 * delegate, then to a popup whose OK returns to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;
using Parse;

/// <summary>
/// One entry from a venue's categories array, filled by ParseVenue. The name comes from the
/// shortName field. A missing id or name becomes placeholder text, and missing icon parts become
/// empty strings.
/// </summary>
public class Category
{
	public string id;
	public string name;
	public string icon_prefix;
	public string icon_suffix;
	
	public Category()
	{
		
	}
}

/// <summary>
/// One item from a venue's specials.items array, filled by ParseSpecials; missing fields become
/// empty strings.
/// </summary>
public class Special
{	

	public string id;
	public string message;
	public string description;
	public string fineprint;
	public string title;
	
	public Special()
	{
		
	}	
}

/// <summary>
/// The prefix and suffix strings of one photo as ParsePhotos reads them; only items whose
/// visibility is "public" become a Photo.
/// </summary>
public class Photo 
{	
	public string prefix;
	public string suffix;	
	
	public Photo()
	{
		
	}

	
}

/// <summary>
/// One attribute group from a venue's attributes.groups; ParseAttributes fills items with each
/// entry's displayName and displayValue.
/// </summary>
public class Attribute
{
	public List<AttributeItem> items;
	
	public Attribute()
	{
		
	}
	
}

/// <summary>
/// Search results fill only the fields ParseVenue reads. Description, hours, photos, specials, URLs
/// and attributes are filled only by ParseVenueDetail, which also sets hasDetail.
/// </summary>
public class Venue
{
	/// <summary>
	/// Copied from the request's UserString. For name lookups this is the searched name and address
	/// joined by a tab.
	/// </summary>
	public string query; //The query that matched this result
	public string name;
	public string dbname;
	public string id;
	/// <summary>
	/// Latitude and longitude are kept as strings, "0" when the response lacks them.
	/// </summary>
	public string lat;
	public string lng;
	public List<Category> categories;
	public List<Category> mainCats;
	public string address;
	public string city;		
	public bool verified;
	public string phone;
	public string state;
	public string postalCode;
	/// <summary>
	/// Read from hereNow.count, 0 when missing.
	/// </summary>
	public int hereNowCount;
	
	public string description;
	public List<Special> specials;
	public Hours hours;
	/// <summary>
	/// Stays false for search results; ParseVenueDetail sets it true.
	/// </summary>
	public bool hasDetail = false;
	public List<Photo> photos;
	public int iconIndex;  // Used to map to original icon on screen
	public string canonicalUrl;
	public string menuLabel;
	public string menuUrl;
	public string webUrl;
	public List<Attribute> attributes;
	
	public Venue()
	{
		
	}	
}

// This class handles interaction with Foursquare.
//
public class Foursquare : MonoBehaviour, ModalPopupDelegate, UserDelegate, WebserviceDelegate {

	/// <summary>
	/// Base URL given to every WebserviceData; BuildFinalUrl combines it with the endpoint paths
	/// below.
	/// </summary>
	static string WEBSERVICE = "https://api.foursquare.com/v2/";
	static string CLIENT_ID = "YOUR_FOURSQUARE_CLIENT_ID";
	static string CLIENT_SECRET = "YOUR_FOURSQUARE_CLIENT_SECRET";
	
	static string  API_VENUE_EXPLORE = "venues/explore";
	static string  API_VENUE_SEARCH = "venues/search";
	static string  API_VENUE = "venues";
	
	static string PARAM_LL = "ll";
	static string PARAM_CATEGORYID = "categoryId";
	static string PARAM_QUERY = "query";
	static string PARAM_NEAR = "near";
	
	/// <summary>
	/// Sent as the v parameter on every request by CreateWebServiceData.
	/// </summary>
	static string VERSION = "20140401";

	static string DENTON = "Denton, TX";
	
	/// <summary>
	/// Category ids a caller can pass to VenuesByCategory as categoryId.
	/// </summary>
	public static string CAT_PARKING = "4c38df4de52ce0d596b336e1";
	public static string CAT_ARTS_AND_ENTERTAINMENT = "4d4b7104d754a06370d81259";
	public static string CAT_FOOD = "4d4b7105d754a06374d81259";
	public static string CAT_BARS = "4bf58dd8d48988d116941735";
	
	// Coordinates for City Hall
	public static float CENTER_LAT = 33.21484f;
    public static float CENTER_LONG = -97.13307f;
	
	/// <summary>
	/// Null until VenuesFindByNameStart creates it; VenuesFindByName sends nothing while it is
	/// null, and each FindNameAccumulate reply appends to it.
	/// </summary>
	List<Venue> venueBuildList;		// Used by fetch by name start/end API

	/// <summary>
	/// Set by GetVenueInfo before its request goes out, and read by ParseVenueDetail to restore
	/// iconIndex, so it refers to the venue of the latest GetVenueInfo call.
	/// </summary>
	private Venue originalVenue;

	/// <summary>
	/// Cast to int and stored on a WebserviceData by init; OnWebserviceResponse compares against it
	/// to choose the parser and the delegate callback.
	/// </summary>
	public enum ResultsType
	{
		Explore,
		Search,
		FindNameAccumulate,
		VenueInfo		
	};
	
	private WebserviceClient wsClient;
	
	// Singleton
	private static Foursquare sInstance;
	
	// Use this for initialization
	void Start () {
		// Assigned in Start, so GetInstance returns null until this component's Start has run.
		sInstance = this;
		Debug.Log("Foursquare start " + WEBSERVICE);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public static Foursquare GetInstance()
	{
		return sInstance;
	}
	
	
	/// <summary>
	/// Recursively logs a parsed JSON tree. An object logs each key followed by its value, an array
	/// logs only its elements, and a leaf logs its string, number or bool.
	/// </summary>
	void DebugJSON(JSONObject obj)
	{
		switch (obj.type)
		{
		case JSONObject.Type.OBJECT:	
			for (int i=0; i<obj.list.Count; i++)
			{			
				Debug.Log(obj.keys[i]);
				DebugJSON(obj.list[i]);
			}			
			break;
		case JSONObject.Type.ARRAY:
			foreach (JSONObject item in obj.list)
			{
				DebugJSON(item);
			}
			break;
		case JSONObject.Type.STRING:
			Debug.Log(obj.str);
			break;
		case JSONObject.Type.NUMBER:
			Debug.Log(obj.n);
			break;
		case JSONObject.Type.BOOL:
			Debug.Log(obj.b);
			break;
		case JSONObject.Type.NULL:
			Debug.Log("NULL");
			break;			
		}
	}
	
	// Create a webservice data object with defaults
	private WebserviceData CreateWebServiceData()
	{
		// Every request made here starts from this. client_id, client_secret and v are added as
		// base parameters, and callers then add endpoint parameters through BuildFinalUrl.
		WebserviceData wsData = new WebserviceData(WEBSERVICE);
		wsData.AddBaseParam("client_id", CLIENT_ID);
		wsData.AddBaseParam("client_secret", CLIENT_SECRET);
		wsData.AddBaseParam("v", VERSION);
	
		return wsData;
	}
	
	///////////////////////////////////////////////////////////////////////////
	// Webservice responses
	//
	
	public void OnWebserviceResponse(WebserviceData wsData, string response, byte[] rawResponse)
	{
		JSONObject obj = new JSONObject(response, -2, false, false);				
		
		// All three branches read from the top-level response object. Other ResultsType values,
		// such as Explore, match no branch and make no callback.
		JSONObject responseObj = obj.GetField("response");
		
		if (wsData.ResultsType == (int)ResultsType.Search)	
		{
			List<Venue> venues = ParseSearchResults(wsData, responseObj);
			
			FoursquareDelegate del = (FoursquareDelegate)wsData.UserDelegate;
			del.OnFoursquareSearchSuccess(ResultsType.Search, venues);
		}
		else if (wsData.ResultsType == (int)ResultsType.VenueInfo)
		{			
			// A venue lookup returns a single venue object, parsed in full detail rather than as a
			// search result.
			JSONObject venueObj = responseObj.GetField("venue");
			Venue venue = ParseVenueDetail(wsData, venueObj);
			
			FoursquareDelegate del = (FoursquareDelegate)wsData.UserDelegate;
			del.OnFoursquareVenueInfoSuccess(venue);
		}
		else if (wsData.ResultsType == (int)ResultsType.FindNameAccumulate)
		{
			List<Venue> venues = ParseSearchResults(wsData, responseObj);
			// Each name lookup appends its matches, and the delegate is called only when
			// GetNumWebCallsInQueue returns 0. Example: if three lookups add 2, 0 and 1 venues and
			// the queue is empty after the third, the delegate gets one list of 3.
			venueBuildList.AddRange(venues);
			
			int count = WebserviceClient.GetNumWebCallsInQueue();
			if (count == 0) 
			{
				FoursquareDelegate del = (FoursquareDelegate)wsData.UserDelegate;
				del.OnFoursquareSearchSuccess(ResultsType.FindNameAccumulate, venueBuildList);
			}			
		}		
	}
	
	
	/// <summary>
	/// Reads the fields shared by search and detail replies. Location, contact and hereNow are
	/// fetched as sub-objects before their fields are read, and each value falls back to a default
	/// through JSONUtil when missing.
	/// </summary>
	Venue ParseVenue(WebserviceData wsData, JSONObject venueObj)
	{
		JSONObject name = venueObj.GetField("name");
		JSONObject id = venueObj.GetField("id");
		JSONObject location = venueObj.GetField("location");
		JSONObject lat = location.GetField("lat");
		JSONObject lng = location.GetField("lng");
		JSONObject address = location.GetField("address");
		JSONObject city = location.GetField("city");		
		JSONObject state = location.GetField("state");
		JSONObject postalCode = location.GetField("postalCode");		
		JSONObject verified = venueObj.GetField("verified");
		JSONObject contact = venueObj.GetField("contact");
		JSONObject phone = contact.GetField("formattedPhone");

		JSONObject hereNow = venueObj.GetField("hereNow");
		JSONObject count = hereNow.GetField("count");				

		Venue venue = new Venue();
		venue.query = wsData.UserString;
		
		venue.name = JSONUtil.GetString(name, string.Empty);
		venue.id = JSONUtil.GetString(id, string.Empty);
		venue.lat = JSONUtil.GetFloatToString(lat, "0");
		venue.lng = JSONUtil.GetFloatToString(lng, "0");
		venue.address = JSONUtil.GetString(address, string.Empty);
		venue.verified = JSONUtil.GetBool(verified, false);
		venue.city = JSONUtil.GetString(city, string.Empty);
		venue.phone = JSONUtil.GetString(phone, string.Empty);
		venue.state = JSONUtil.GetString(state, string.Empty);
		venue.postalCode = JSONUtil.GetString(postalCode, string.Empty);
		venue.hereNowCount = JSONUtil.GetInt(count, 0);
		
		venue.categories = new List<Category>();
		JSONObject categories = venueObj.GetField("categories");

		// Creates one Category per entry, in response order; the icon prefix and suffix come from
		// the nested icon object.
		for(int i = 0; i < categories.Count; i++)
		{
			JSONObject catObj = categories[i];
			JSONObject catId = catObj.GetField("id");
			JSONObject catName = catObj.GetField("shortName");			
			Category category = new Category();
			
			category.id = JSONUtil.GetString(catId, "No category id");
			category.name = JSONUtil.GetString(catName, "No category name");

			JSONObject iconObj = catObj.GetField("icon");
			category.icon_prefix = JSONUtil.GetString(iconObj, "prefix", string.Empty);
			category.icon_suffix = JSONUtil.GetString(iconObj, "suffix", string.Empty);
				
			venue.categories.Add(category);	
		}
				
		return venue;
	}
	
	/// <summary>
	/// Starts from ParseVenue's shared fields, then adds hours, description, photos, specials, URLs
	/// and attributes, and marks the venue hasDetail.
	/// </summary>
	Venue ParseVenueDetail(WebserviceData wsData, JSONObject venueObj)
	{
		Venue venue = ParseVenue(wsData, venueObj);

		JSONObject hours = venueObj.GetField("hours");
		venue.hours = ParseHours(hours);

		JSONObject description = venueObj.GetField("description");
		if (description != null)
		{
			venue.description = JSONUtil.GetString(description, "description");
		}

		venue.hasDetail = true;
		
		venue.photos = ParsePhotos(venueObj.GetField("photos"));
		venue.specials = ParseSpecials(venueObj.GetField("specials"));
		
		venue.canonicalUrl = JSONUtil.GetString(venueObj, "canonicalUrl", string.Empty);		
		// canonicalUrl, the menu's mobileUrl and url each pass through Util.CleanUpUrl;
		// FoursquareVenuePanel later loads canonicalUrl into its web view.
		venue.canonicalUrl = Util.CleanUpUrl(venue.canonicalUrl);
		
		JSONObject menu = venueObj.GetField("menu");		
		if (menu != null)
		{
			// menuLabel and menuUrl stay null when the reply has no menu.
			venue.menuLabel = JSONUtil.GetString(menu, "label", null);
			venue.menuUrl = Util.CleanUpUrl(JSONUtil.GetString(menu, "mobileUrl", null));
		}
		
		venue.webUrl = Util.CleanUpUrl(JSONUtil.GetString(venueObj, "url", null));

		JSONObject attributes = venueObj.GetField("attributes");
		// Without attributes the field stays null rather than an empty list, while ParseAttributes
		// itself returns an empty list for null groups.
		if (attributes != null)
		{
			JSONObject groups = attributes.GetField("groups");
			venue.attributes = ParseAttributes(groups);			
		}
		
		venue.iconIndex = originalVenue.iconIndex;	// Bring this back since it's not saved
		
		return venue;
	}
	
	/// <summary>
	/// Builds one Attribute per group, in order. Each holds that group's items as displayName and
	/// displayValue pairs, with empty strings for missing keys.
	/// </summary>
	protected List<Attribute> ParseAttributes(JSONObject groupsObj)
	{
		List<Attribute> attributes = new List<Attribute>();

		if (groupsObj != null)
		{
			for (int i = 0; i < groupsObj.Count; i++)
			{
				JSONObject items = groupsObj[i].GetField("items");
				Attribute attr = new Attribute();
				attr.items = new List<AttributeItem>();
				
				for (int j = 0; j < items.Count; j++)
				{
					AttributeItem item = new AttributeItem();
					item.displayName = JSONUtil.GetString(items[j], "displayName", string.Empty);
					item.displayValue = JSONUtil.GetString(items[j], "displayValue", string.Empty);
					
					attr.items.Add(item);
				}
				
				attributes.Add(attr);
			}
		}
		
		return attributes;
	}
	
	/// <summary>
	/// Always returns an Hours object; status, isOpen and timeFrames are filled only when hoursObj
	/// tests true. Each timeframe's open array gets one rendered time per open entry, so a frame
	/// with two open entries yields open of length 2.
	/// </summary>
	protected Hours ParseHours(JSONObject hoursObj)
	{
		Hours hours = new Hours();
		
		if (hoursObj)
		{
			JSONObject status = hoursObj.GetField("status");
			JSONObject isOpen = hoursObj.GetField("isOpen");
			JSONObject timeFrames = hoursObj.GetField("timeframes");
	
			hours.status = JSONUtil.GetString(status, string.Empty);
			hours.isOpen = JSONUtil.GetBool(isOpen, false);
			
			hours.timeFrames = new TimeFrame[timeFrames.Count];
			
			for (int i = 0; i < timeFrames.Count; i++)
			{
				JSONObject days = timeFrames[i].GetField("days");
				JSONObject includesToday = timeFrames[i].GetField("includesToday");
				JSONObject open = timeFrames[i].GetField("open");
				
				hours.timeFrames[i] = new TimeFrame();
				// Day ranges and rendered times pass through Util.EncodeUnicode before they are
				// stored.
				hours.timeFrames[i].days = Util.EncodeUnicode(JSONUtil.GetString(days, string.Empty));
				hours.timeFrames[i].includestoday = JSONUtil.GetBool(includesToday, false);
				
				hours.timeFrames[i].open = new string[open.Count];
				
				for (int j = 0; j < open.Count; j++)
				{
					JSONObject renderedTime = open[j].GetField("renderedTime");
					
					hours.timeFrames[i].open[j] = Util.EncodeUnicode(JSONUtil.GetString(renderedTime, string.Empty));
				}
			}
		}
		
		return hours;
	}
	
	/// <summary>
	/// Returns an empty list when specials or its items are absent. The JSON key finePrint fills
	/// the fineprint field.
	/// </summary>
	protected List<Special> ParseSpecials(JSONObject specials)
	{
		List<Special> specialList = new List<Special>();

		if (specials)
		{
			JSONObject items = specials.GetField("items");
			if (items != null)
			{
				for (int i = 0; i < items.Count; i++)
				{
					Special special = new Special();

					special.id = JSONUtil.GetString(items[i], "id", string.Empty);
					special.message = JSONUtil.GetString(items[i], "message", string.Empty);
					special.description = JSONUtil.GetString(items[i], "description", string.Empty);
					special.fineprint = JSONUtil.GetString(items[i], "finePrint", string.Empty);
					special.title = JSONUtil.GetString(items[i], "title", string.Empty);
					
					specialList.Add(special);
				}				
			}			
		}
		
		return specialList;
	}
	
	/// <summary>
	/// Flattens every group's items into one list, keeping only items whose visibility is exactly
	/// "public". A missing visibility reads as an empty string and is dropped. Example: groups of 3
	/// and 2 items with one private item give 4 photos.
	/// </summary>
	protected List<Photo> ParsePhotos(JSONObject photosObj)
	{
		List<Photo> photoList = new List<Photo>();
		
		if (photosObj)
		{
			JSONObject groups = photosObj.GetField("groups");
			if (groups != null)
			{			
				for (int i = 0; i < groups.Count; i++)
				{
					JSONObject items = groups[i].GetField("items");
					
					if (items != null)
					{
						for (int j = 0; j < items.Count; j++)
						{
							JSONObject visibility = items[j].GetField("visibility");
							string vis = JSONUtil.GetString(visibility, string.Empty);
							
							if (vis.Equals("public"))
							{
								JSONObject prefix = items[j].GetField("prefix");
								JSONObject suffix = items[j].GetField("suffix");							 
							
								Photo photo = new Photo();
								photo.prefix = JSONUtil.GetString(prefix, string.Empty);
								photo.suffix = JSONUtil.GetString(suffix, string.Empty);
							
								photoList.Add(photo);
							}
						}
					}
				}
			}
		}			

		return photoList;
	}

	
	/// <summary>
	/// Turns the reply's venues array into Venue objects in array order, using only the shared
	/// ParseVenue fields.
	/// </summary>
	List<Venue> ParseSearchResults(WebserviceData wsData, JSONObject responseObj)
	{
		List<Venue> venues = new List<Venue>();
		JSONObject venuesObj = responseObj.GetField("venues");
				
		for(int i = 0; i < venuesObj.Count; i++)
		{
			JSONObject venueObj = venuesObj[i];
			
			Venue venue = ParseVenue(wsData, venueObj);

			venues.Add (venue);
		}
		
		return venues;
	}
	
	/// <summary>
	/// Parses every entry of the venues array but returns only the last one, or null when the array
	/// is empty.
	/// </summary>
	Venue ParseVenueInfoResults(WebserviceData wsData, JSONObject responseObj)
	{
		Venue venue = null;
		
		JSONObject venuesObj = responseObj.GetField("venues");
		
		for(int i = 0; i < venuesObj.Count; i++)
		{
			JSONObject venueObj = venuesObj[i];
			
			venue = ParseVenue(wsData, venueObj);
		}
		
		return venue;
	}
	
	///////////////////////////////////////////////////////////////////////////
	// Tag actions
	//
	
	public void OnWebserviceError(WebserviceData wsData, string response)
	{
		// The delegate, if the request has one (VenuesExplore sets none), is told first, then the
		// popup is shown. Its OK button returns to the main menu.
		FoursquareDelegate del = (FoursquareDelegate)wsData.UserDelegate;
		if (del != null)
			del.OnFoursquareError(response);
		
		ShowNetworkUnavailableMsg();
	}
	
	/// <summary>
	/// Sends venues/explore with only the ll center point. No init call is made, so no delegate is
	/// attached.
	/// </summary>
	public void VenuesExplore()
	{	
		Dictionary<string, string> paramMap = new Dictionary<string, string>();
		paramMap.Add(PARAM_LL, GetLLCenterParam());
		
		WebserviceData wsData = CreateWebServiceData();
		wsData.BuildFinalUrl(API_VENUE_EXPLORE, paramMap);
		
		WebserviceClient.Get(this, wsData);
	}
	
	// Find venues by category type
	public void VenuesByCategory(FoursquareDelegate fsDelegate, string categoryId)
	{
		// Searches near the center point for one category. The Search tag routes the reply through
		// ParseSearchResults to OnFoursquareSearchSuccess on fsDelegate.
		WebserviceData wsData = CreateWebServiceData();
		wsData.init((int)ResultsType.Search, fsDelegate);
	
		Dictionary<string, string> paramMap = new Dictionary<string, string>();
		paramMap.Add(PARAM_LL, GetLLCenterParam());
		paramMap.Add(PARAM_CATEGORYID, categoryId);
		
		wsData.BuildFinalUrl(API_VENUE_SEARCH, paramMap);
		
		WebserviceClient.Get(this, wsData);
	}
	

	
	// Find venues by a generic name
	public void VenuesFindByNameStart(int count)
	{
		// Call this before a batch of VenuesFindByName calls. It replaces any earlier list, and
		// count only sets the list's starting capacity.
		venueBuildList = new List<Venue>(count);
	}
	
	/// <summary>
	/// Queues one name search tagged FindNameAccumulate, whose results are pooled until the queue
	/// drains. It sends nothing if VenuesFindByNameStart has never been called.
	/// </summary>
	public void VenuesFindByName(FoursquareDelegate fsDelegate, string name, string address)
	{
		if (venueBuildList != null)
		{
			Dictionary<string, string> paramMap = new Dictionary<string, string>();
			
			// For some reason the location doesn't work in this method. There only seems to be
			// a list of cities where this works https://developer.foursquare.com/start/search
			paramMap.Add(PARAM_NEAR, DENTON);	
			
			paramMap.Add(PARAM_QUERY, name);

			WebserviceData wsData = CreateWebServiceData();
			wsData.init((int)ResultsType.FindNameAccumulate, fsDelegate);
		
			wsData.BuildFinalUrl(API_VENUE_SEARCH, paramMap);

			// Every venue parsed from this reply gets this string as its query, so results can be
			// matched back to their lookup. Example: name Cafe and address Elm give Cafe, a tab,
			// then Elm.
			wsData.UserString = name + "\t" + address;
			
			WebserviceClient.Get(this, wsData);		
		}
	}	
	
	// Get detail page for a venue
	public void GetVenueInfo(FoursquareDelegate fsDelegate, Venue venue)
	{		
		Dictionary<string, string> paramMap = new Dictionary<string, string>();
		
		// Stored before sending so ParseVenueDetail can copy its iconIndex onto the new Venue. The
		// request itself needs only venue.id, placed in the path, and the param map stays empty.
		originalVenue = venue;
		
		WebserviceData wsData = CreateWebServiceData();
		wsData.init((int)ResultsType.VenueInfo, fsDelegate);
		wsData.BuildFinalUrl(API_VENUE + "/" + venue.id, paramMap);
		
		WebserviceClient.Get(this, wsData);
	}	
	
	/// <summary>
	/// Builds, through the singleton, the same venues/id URL as GetVenueInfo with the base
	/// parameters, and returns it without sending it.
	/// </summary>
	public static string GetVenueFoursquareUrl(Venue venue)
	{
		WebserviceData wsData = sInstance.CreateWebServiceData();
		wsData.BuildFinalUrl(API_VENUE + "/" + venue.id, null);
		
		return wsData.FinalUrl;
	}
	
	/// <summary>
	/// x holds longitude and y latitude, the reverse of the ll parameter's order.
	/// </summary>
	public static Vector2 GetHomeLongLat()
	{
		return new Vector2(CENTER_LONG, CENTER_LAT);
	}
	
	public static string GetLLCenterParam()
	{
		// InvariantCulture keeps a period as the decimal mark on any device locale, so the comma
		// remains the only separator, as in 33.21484,-97.13307.
		return CENTER_LAT.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + CENTER_LONG.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}
	
	public void ShowNetworkUnavailableMsg()
	{
		// Hides any loading popup first, then shows an OK popup with this object as delegate, so
		// pressing OK runs OnModalPopupOk.
		JovianUtils.ShowLoadingPopup(false);
		ModalPopup.ShowOkMsg("Web Service Unavailable", "Web services have an issue or device is offline.", this, "error");		 
	}
	
	// Modal popup delegate
	public void OnModalPopupOk(string userData)
	{
		// An OK on any popup shown with this delegate returns to the main menu; userData is not
		// checked.
		MainMenu.Instance.OnReturnToMain();
		Debug.Log("OnModalPopupOk");
	}
	
	public void OnModalPopupCancel(string userData)
	{
	}	
}
