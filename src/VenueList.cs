/*
 * Loads venues from a Parse "Venue" table and hands them to callers through callbacks, and also
 * requests venue details and category searches from Foursquare and reads or writes tab-separated
 * venue files. GetVenues, GetCategories and GetVenueDetail each answer at once when the data is
 * already present. Otherwise they start a coroutine that triggers the fetch and checks shared
 * flags every frame until the async result lands. The Parse continuation fills venueList, then
 * builds the sorted mainCats list, setting the venueListReady and mainCatsReady flags those
 * coroutines wait on. Detail requests end when the Foursquare delegate callbacks store a venue or
 * set the failure flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

using Parse;

public class VenueList : MonoBehaviour, FoursquareDelegate, UserDelegate
{
	public UILabel nameList;
	protected List<Venue> venueList;
	protected bool venueListReady;
	protected List<string> mainCats;
	protected bool mainCatsReady;
	/// <summary>
	/// GetVenueInfo clears this field and venueDetailFailed, and the Foursquare callbacks set one
	/// of them, so detail requests that overlap share these two fields.
	/// </summary>
	protected Venue venueDetailReady;
	protected bool venueDetailFailed;

	public delegate void OnVenuesReceived(List<Venue> venues);
	public delegate void OnVenueDetailReceived(Venue venue);
	public delegate void OnCategoriesReceived( List<string> cats );
	
	/// <summary>
	/// Caps how many rows GetVenuesFromParse asks Parse for in one query.
	/// </summary>
	public static int MAX_QUERY = 200;

	public List<Venue> MainVenueList { get { return venueList; } }

	/// <summary>
	/// Column indices into a tab-split row of the white list file read by UploadWhiteListToParse.
	/// </summary>
	protected static class VRI
	{					// from whitelist.txt
		public const int name     = 2;
		public const int id       = 4;
		public const int address  = 5;
		public const int city     = 6;
		public const int lat      = 7;
		public const int lng      = 8;
		public const int categories      = 9;
	}

	/// <summary>
	/// Search results become one venue name per line in nameList; FindNameAccumulate results are
	/// filtered by VenueMatchesQuery and written to foundvenues.txt.
	/// </summary>
	public void OnFoursquareSearchSuccess(Foursquare.ResultsType rtype, List<Venue> venueList)
	{
		if(rtype == Foursquare.ResultsType.Search)
		{
			string venues = string.Empty;
			foreach( Venue venue in venueList) 
			{
				venues += venue.name +"\n";
			}

			nameList.text = venues;
		}
		else if(rtype == Foursquare.ResultsType.FindNameAccumulate)
		{
			WriteTabbedVenueList(venueList, "foundvenues.txt");
		}
	}

	public void OnFoursquareError( string response)
	{
		venueDetailFailed = true;
	}

	public void OnFoursquareVenueInfoSuccess(Venue venue)
	{
		venueDetailReady = venue;
	}

	/// <summary>
	/// Each of these four category requests passes this object as the delegate and does nothing
	/// when Foursquare.GetInstance yields no instance.
	/// </summary>
	public void GetParkingVenues()
	{
		Foursquare foursquare = Foursquare.GetInstance();
		
		if (foursquare)
		{
			foursquare.VenuesByCategory(this, Foursquare.CAT_PARKING);
		}
	}

	public void GetArtsAndEntertainmentVenues()
	{
		Foursquare foursquare = Foursquare.GetInstance();
		
		if (foursquare)
		{
			foursquare.VenuesByCategory(this, Foursquare.CAT_ARTS_AND_ENTERTAINMENT);
		}
	}

	public void GetFoodVenues()
	{
		Foursquare foursquare = Foursquare.GetInstance();
		
		if (foursquare)
		{
			foursquare.VenuesByCategory(this, Foursquare.CAT_FOOD);
		}
	}

	public void GetBARVenues()
	{
		Foursquare foursquare = Foursquare.GetInstance();
		
		if (foursquare)
		{
			foursquare.VenuesByCategory(this, Foursquare.CAT_BARS);
		}
	}

	public void FindVenues()
	{
		Foursquare foursquare = Foursquare.GetInstance();
		
		if (foursquare)
		{
			List<VenueNameSearch> names = ReadVenueNames("venuenames.txt");

			// The total number of names is passed before any single search starts, then one search
			// per name follows; results arriving as FindNameAccumulate go to WriteTabbedVenueList.
			foursquare.VenuesFindByNameStart(names.Count);
			foreach(VenueNameSearch vns in names)
			{
				foursquare.VenuesFindByName(this, vns.name, vns.address);
			}
		}
	}



	public void GetVenueInfo(Venue venue)
	{
		// Both result fields are reset before the request so WaitForVenueDetail cannot pick up the
		// outcome of an earlier request.
		venueDetailReady = null;
		venueDetailFailed = false;
		Foursquare foursquare = Foursquare.GetInstance();

		if (foursquare)
		{
			foursquare.GetVenueInfo(this, venue);
		}
	}

	/// <summary>
	/// Each line is name, tab, address; the name is trimmed, the address is not, and a line with no
	/// tab makes vstr[1] throw IndexOutOfRangeException.
	/// </summary>
	public List<VenueNameSearch> ReadVenueNames(string filename)
	{
		List<VenueNameSearch> venues = new List<VenueNameSearch>();

		using (StreamReader sr = File.OpenText(filename))
		{
			string s = null;
			while ((s = sr.ReadLine()) != null)
			{

				VenueNameSearch venue = new VenueNameSearch();
				string[] vstr = s.Split('\t');

				venue.name = vstr[0];
				venue.address = vstr[1];

				venue.name = venue.name.Trim();
				Debug.Log("Name: " + venue.name + "'" );
				venues.Add(venue);
			}
		}

		return venues;
	}

	/// <summary>
	/// Writes a header row and then one row per venue that passes VenueMatchesQuery;
	/// File.CreateText replaces any existing file of that name.
	/// </summary>
	public void WriteTabbedVenueList(List<Venue> venueList, string filename)
	{
		Debug.Log("VenueList:WriteTabbedVenueList to ["+ filename + "]" );

		using (StreamWriter stream = File.CreateText(filename))
		{
			string venueInfo =  "Query Name\tQuery Address\tVenue Name\tVerified\tID\tAddress\tCity\tLat\tLng\tCategories\tCategory IDs";
			stream.WriteLine(venueInfo);


			foreach(Venue venue in venueList)
			{
				if(VenueMatchesQuery(venue))
				{
					// venue.query holds the query name and address separated by a tab, so together
					// with the fields after it the row lines up with the eleven header columns.
					venueInfo =  venue.query + "\t" + venue.name + "\t" + venue.verified.ToString() + "\t" + venue.id + "\t" + venue.address + "\t" 
						+ venue.city + "\t" + venue.lat + "\t" + venue.lng + "\t" ;

					// With no categories the row ends with the tab after the longitude and leaves
					// both category columns empty.
					if(venue.categories.Count>0)
					{

						// Names and ids are joined with single spaces, so categories Bar and Pub
						// give "Bar Pub".
						string catNames = venue.categories[0].name;
						for(int i=1; i<venue.categories.Count; i++)
						{
							catNames = catNames + " "  + venue.categories[i].name;
						}  

						venueInfo = venueInfo + catNames + "\t";

						string catIds = venue.categories[0].id;
						for(int i=1; i<venue.categories.Count; i++)
						{
							catIds = catIds + " "  + venue.categories[i].id;
						}  

						venueInfo = venueInfo + catIds;
					}

					stream.WriteLine(venueInfo);
				}
			}
		}

	}

	/// <summary>
	/// The query is split on tabs; the name must match above 0.8, and only a query with exactly two
	/// fields also needs its address above 0.75. One field or three or more fields pass on the name
	/// alone.
	/// </summary>
	private bool VenueMatchesQuery(Venue venue)
	{
		bool matches = false;

		string[] fields = venue.query.Split('\t');
		if(fields.Length > 0)
		{
			bool nameMatches = false;
			if(StringUtil.GetPercentageMatch( fields[0], venue.name ) > 0.8f)
			{
				nameMatches = true;
			}

			if(nameMatches)
			{

				if(fields.Length == 2)
				{
					if(StringUtil.GetPercentageMatch( fields[1], venue.address ) > 0.75f)
					{
						matches = true;
					}
				}

				else
				{
					matches = true;
				}
			}


		}
		return matches;
	}

	/// <summary>
	/// Returns true when the callback already ran with the loaded list. Otherwise it returns false
	/// and starts a fresh Parse fetch; each call made before the list is ready starts its own
	/// fetch.
	/// </summary>
	public bool GetVenues (OnVenuesReceived onVenuesReceived)
	{
		if (venueListReady)
		{
			onVenuesReceived (venueList);
			return true;
		}
		else
		{
			StartCoroutine (WaitForVenues (onVenuesReceived));
		}

		return false;
	}

	public bool GetCategories (OnCategoriesReceived onCategoriesReceived)
	{
		if (mainCats != null)
		{
			onCategoriesReceived (mainCats);
			return true;
		}
		else
		{
			StartCoroutine (WaitForCategories (onCategoriesReceived));
		}
		
		return false;
	}

	protected IEnumerator WaitForVenues(OnVenuesReceived onVenuesReceived)
	{
		GetVenuesFromParse();
		
		// The wait ends once either flag is set, so a failed query, which sets only mainCatsReady,
		// still releases it.
		while (!venueListReady && !mainCatsReady)
			yield return null;

		onVenuesReceived (venueList);
	}

	/// <summary>
	/// A venue already flagged hasDetail is handed back at once; otherwise a Foursquare detail
	/// request is started and the callback runs later.
	/// </summary>
	public bool GetVenueDetail (Venue venue, OnVenueDetailReceived onVenueDetailReceived)
	{
		if (venue.hasDetail)
		{
			onVenueDetailReceived (venue);
			return true;
		}
		else
		{
			StartCoroutine (WaitForVenueDetail (venue, onVenueDetailReceived));
		}
		
		return false;
	}
	
	protected IEnumerator WaitForVenueDetail (Venue venue, OnVenueDetailReceived onVenueDetailsReceived)
	{
		GetVenueInfo (venue);
		
		while (venueDetailReady == null && !venueDetailFailed)
			yield return null;
		
		// When the request failed, the callback is never invoked, so the caller gets no notice of
		// the failure.
		if (venueDetailReady != null)
			onVenueDetailsReceived (venueDetailReady);
	}

	protected IEnumerator WaitForCategories(OnCategoriesReceived onCategoriesReceived)
	{
		GetVenuesFromParse();
		
		while (!mainCatsReady)
			yield return null;
		
		onCategoriesReceived (mainCats);
	}


	/// <summary>
	/// The bool returned by TryGetValue is ignored, so a key with no value yields whatever
	/// TryGetValue left in val.
	/// </summary>
	protected string GetParseString ( ParseObject po, string key)
	{
		string val = null;
		po.TryGetValue<string>(key, out val);
		return val;
	}

	protected int GetParseInt(ParseObject po, string key)
	{
		int val = 0;
		po.TryGetValue<int>(key, out val);
		return val;
	}
	
	/// <summary>
	/// Queries up to MAX_QUERY Venue objects asynchronously; the continuation either flags failure
	/// or replaces venueList and rebuilds mainCats.
	/// </summary>
	protected void GetVenuesFromParse()
	{
		ParseQuery<ParseObject> query = ParseObject.GetQuery("Venue");
		query = query.Limit(MAX_QUERY);
		
		query.FindAsync().ContinueWith(task =>
        {
            // On cancel or fault, mainCatsReady is set with mainCats null, so category and venue
            // waiters resume and receive null.
            if (task.IsCanceled)
            {
				mainCatsReady = true;
				mainCats = null;
            }
            else if (task.IsFaulted)
            {
                AggregateException ex = task.Exception;
                Debug.Log("task is faulted. Error: " +  ex.Message);

				mainCatsReady = true;
				mainCats = null;
            }
            else
            {
				List<Venue> venues = new List<Venue>();
				foreach(ParseObject po in task.Result)
				{
					Venue venue = new Venue();

					venue.name     = GetParseString ( po, "name" );
					venue.address  = GetParseString ( po, "address" );
					venue.city     = GetParseString ( po, "city" );
					// Both the category and maincat columns are comma-separated name lists turned
					// into Category objects.
					venue.categories = GetCategories ( GetParseString ( po, "category" ) );
					venue.mainCats = GetCategories ( GetParseString ( po, "maincat" ) );
					venue.lat      = GetParseString ( po, "lat" );
					venue.lng      = GetParseString ( po, "lng" );
					venue.id       = GetParseString ( po, "venueid" );
					venue.iconIndex = GetParseInt   ( po, "icon_index" );

					// Rows with a null or empty venueid are dropped, so every venue in venueList
					// has a non-empty id.
					if (venue.id != null && venue.id.Length > 0)
					{
						venues.Add(venue);
					}
				}
				venueList = venues;

				// venueListReady is set before CreateMainCatList runs, so WaitForVenues can resume
				// while the category list is still being built.
				venueListReady = true;

				CreateMainCatList ();
            }
        });
	}

	/// <summary>
	/// Needs at least 50 loaded venues, since it indexes entry 49.
	/// </summary>
	public void TestGetVenueInfo()
	{
		GetVenueInfo(venueList[49]);
	}

	/// <summary>
	/// Splits on commas and trims each part, giving categories with empty ids: "Food, Bar" yields
	/// Food and Bar. A null string gives an empty list, while an empty string gives one category
	/// with an empty name.
	/// </summary>
	protected List<Category> GetCategories(string commaSeperated)
	{
		List<Category> cats = new List<Category>();
		
		if(commaSeperated != null)
		{
			string[] catNames = commaSeperated.Split(',');
			
			for(int i=0; i<catNames.Length; i++)
			{
				Category cat = new Category();
				cat.name = catNames[i].Trim();
				cat.id = string.Empty;
				cats.Add( cat );
			}
		}
		
		return cats;
	}

	protected void CreateMainCatList()
	{
		// The flag is cleared while the list is rebuilt and set again only after mainCats holds
		// the new list.
		mainCatsReady = false;
		List<string> cats = new List<string>();

		foreach (Venue venue in venueList)
		{
			for (int i=0;i<venue.mainCats.Count;i++)
			{
				// Duplicates across venues are skipped, so each main category name appears once
				// before the sort.
				if (!cats.Contains (venue.mainCats[i].name))
				{
					cats.Add (venue.mainCats[i].name);
				}
			}
		}

		cats.Sort ();
		mainCats = cats;

		mainCatsReady = true;
	}

	/// <summary>
	/// Uses an exact, case-sensitive name match; the break adds each venue at most once even when
	/// it lists the category twice.
	/// </summary>
	public List<Venue> GetVenuesFromMainCat (string mainCat)
	{
		List<Venue> venues = new List<Venue> ();

		foreach (Venue venue in venueList)
		{
			foreach (Category cat in venue.mainCats)
			{
				if (cat.name.Equals (mainCat))
				{
					venues.Add (venue);
					break;
				}
			}
		}

		return venues;
	}


	/// <summary>
	/// Returns the first venue whose id equals the given one, or null when none does.
	/// </summary>
	public Venue FindVenueById ( string id )
	{
		Venue venueFound = null;
		foreach (Venue venue in venueList)
		{
			if (venue.id.Equals(id))
			{
				venueFound = venue;
				break;
			}
		}

		return venueFound;
	}


	/// <summary>
	/// Keeps the venue with the highest StringUtil.GetPercentageMatch score; ties keep the earlier
	/// venue, and if every score is zero or the list is empty it returns null.
	/// </summary>
	public Venue FindVenue ( string name )
	{
		float mostSimilar = 0.0f;
		Venue venueMostSimilar = null;
		foreach (Venue venue in venueList)
		{
			float similarity = StringUtil.GetPercentageMatch ( name, venue.name );
			if (similarity > mostSimilar)
			{
				venueMostSimilar = venue;
				mostSimilar = similarity;
			}
		}

		return venueMostSimilar;
	}

	public void UploadWhiteListToParse()
	{
		string filename = "whitelist.txt";
		List<Venue> venueList = new List<Venue>();

		Debug.Log("Uploading venue white list to Parse.");
		
		using (StreamReader sr = File.OpenText(filename))
		{
			// This first read consumes the header row, and the loop below starts from the second
			// line.
			string s = sr.ReadLine();
			
			while ((s = sr.ReadLine()) != null)
			{
				Venue venue = new Venue();
				string[] vstr = s.Split('\t');

				
				venue.name = vstr[VRI.name];
				venue.address = vstr[VRI.address];
				venue.id = vstr[VRI.id];
				venue.city = vstr[VRI.city];
				venue.lat = vstr[VRI.lat];
				venue.lng = vstr[VRI.lng];
				Debug.Log("Name: " + venue.name );
				venueList.Add(venue);
				ParseObject po = new ParseObject("Venue");
				
				po["name"]	 = venue.name;
				po["address"]= venue.address;
				po["venueid"] = venue.id;
				po["city"]	 = venue.city;
				po["lat"]	 = venue.lat;
				po["lng"]	 = venue.lng;
				// Each row is saved as its own Parse Venue object; the save task is not awaited,
				// so the method returns before the uploads finish.
				po.SaveAsync();
			}
		}
	}
}
