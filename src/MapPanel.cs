using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Shows venues as pins around city hall: the one Venue when set, else the Category's venues when
/// set, else all of them.
/// </summary>
public class MapPanel : MonoBehaviour, PanelLifecycle
{
	public UILabel titleLbl;
	public GameObject pinContainer;
	/// <summary>
	/// Map pixels for one degree of longitude or latitude away from city hall.
	/// </summary>
	public float pixelsPerDegree = 20000.0f;

	protected string category;
	public string Category
	{
		get { return category; }
		set { category = value; }
	}

	protected Venue venue;
	public Venue Venue
	{
		get { return venue; }
		set { venue = value; }
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			OnBackBtn();
		}
	}

	#region PanelLifecycle
	public void OnPanelWillAppear()
	{
		titleLbl.text = Util.HasContent(category) ? category.ToUpper() : "MAP";
		if (!MainMenu.Instance.VenueList.GetVenues(OnVenuesReceived))
		{
			JovianUtils.ShowLoadingPopup(true);
		}
	}
	#endregion

	public void OnVenuesReceived(List<Venue> venues)
	{
		JovianUtils.ShowLoadingPopup(false);
		// Null means the venues could not be loaded. OK on the message returns to the main menu.
		if (venues == null)
		{
			Foursquare.GetInstance().ShowNetworkUnavailableMsg();
			return;
		}
		VenueList list = MainMenu.Instance.VenueList;
		List<Venue> shown = venues;
		if (venue != null)
		{
			// The loaded venue, since a venue from its detail call carries no main categories.
			shown = new List<Venue>();
			shown.Add(list.FindVenueById(venue.id));
		}
		else if (Util.HasContent(category))
		{
			shown = list.GetVenuesFromMainCat(category);
		}

		for (int i = pinContainer.transform.childCount-1; i >= 0; i--)
		{
			Transform child = pinContainer.transform.GetChild(i);
			child.parent = null;
			Destroy(child.gameObject);
		}

		// East and north of city hall are right and up.
		Vector2 home = Foursquare.GetHomeLongLat();
		foreach (Venue v in shown)
		{
			GameObject pin = (GameObject)Instantiate(Resources.Load("VenueBtn"));
			pin.transform.parent = pinContainer.transform;
			pin.transform.localPosition = new Vector3(
				(float.Parse(v.lng, CultureInfo.InvariantCulture) - home.x) * pixelsPerDegree,
				(float.Parse(v.lat, CultureInfo.InvariantCulture) - home.y) * pixelsPerDegree, 0);
			pin.transform.localScale = Vector3.one;
			pin.GetComponent<VenueBtn>().Venue = v;
			pin.GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "OnPinClicked"));
		}
	}

	public void OnPinClicked()
	{
		// A venue uploaded from the white list has no main category.
		Venue v = UIButton.current.GetComponent<VenueBtn>().Venue;
		MainMenu.Instance.OnViewVenue(v, (v.mainCats.Count > 0) ? v.mainCats[0].name : string.Empty);
	}

	/// <summary>
	/// A category button on the map carries its category in a MapCategory.
	/// </summary>
	public void OnMapCategoryBtn()
	{
		venue = null;
		category = UIButton.current.GetComponent<MapCategory>().category;
		OnPanelWillAppear();
	}

	public void OnBackBtn()
	{
		MainMenu.Instance.OnPanelBackBtn();
	}
}
