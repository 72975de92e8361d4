/*
 * Shows one venue in a scrollable panel. Header, name and address come from the Venue and Category
 * set beforehand, and the rest is built once full venue detail arrives. OnPanelWillAppear fills
 * those labels, clears the old photo and asks the shared VenueList for detail; if the answer is
 * not immediate, it clears the old rows and shows a loading popup. onVenueDetailReceived then
 * rebuilds the scroll table from prefab rows for categories, phone and links, attributes and
 * specials, repositions it at the end of the frame, and downloads the icons and photo in
 * coroutines. Rows tagged Keep survive every rebuild.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class VenuePanel : MonoBehaviour, PanelLifecycle
{
	public UILabel headerLbl;
	public UILabel titleLbl;
	public UILabel addressLbl;
	public UILabel hoursLbl;
    public UILabel descriptionLbl;
    public UITexture venueImage;
    public UIScrollView specialScrollView;
	public UITable scrollTable;
	protected Venue venue;
	protected string category;

	public Venue Venue {        
		get { return venue; }        
		set { venue = value; }    
	}

	public string Category {
		get { return category; }
		set { category = value; }
	}
	
	private void Start()
	{
		// Each time the table repositions, OnTableReposition refreshes its collider and makes sure
		// it can drag the scroll view.
		scrollTable.onReposition = OnTableReposition;
	}

	public void OnTableReposition()
	{
		NGUITools.AddWidgetCollider(scrollTable.gameObject);

		UIDragScrollView dragScrollView = scrollTable.gameObject.GetComponent<UIDragScrollView>();
		if (dragScrollView == null)
		{
			dragScrollView = scrollTable.gameObject.AddComponent<UIDragScrollView>();
			dragScrollView.scrollView = specialScrollView;
		}
	}

	public void OnPanelWillAppear()
    {
        // Both Category and Venue must be set before the panel appears, since they are
        // dereferenced here.
        headerLbl.text = category.ToUpper();
        titleLbl.text = venue.name;
        addressLbl.text = venue.address;
        hoursLbl.text = string.Empty;
        descriptionLbl.text = string.Empty;

        if (venueImage  != null)
		{
            // The previous venue's downloaded texture is destroyed so it does not linger when the
            // panel is reused.
            Destroy(venueImage.mainTexture);
            venueImage.mainTexture = null;
        }
		
		var venueList = MainMenu.Instance.VenueList;
		// When detail is already available, GetVenueDetail has already run onVenueDetailReceived
		// and returns true, so neither the clear nor the popup happens.
		if ( !venueList.GetVenueDetail( venue, onVenueDetailReceived) )
		{
			RemoveDynamicItems();
			JovianUtils.ShowLoadingPopup(true);
		}
	}

	void Update () 
	{
	    if (Input.GetKeyUp(KeyCode.Escape)) 
		{
	        OnBackBtn();
	    }
	}

	public void OnBackBtn()
	{
		MainMenu.Instance.OnPanelBackBtn();
	}

	protected string GetHours( Hours hours)
	{
		// Builds the status, an optional open-now note, then one line per time frame: days
		// "Mon-Fri" with open ["9-5"] adds a line "Mon-Fri, 9-5".
		string hoursStr = hours.status;

		if(hours.isOpen)
			hoursStr += " → Open Now!";

		if(hours.timeFrames != null)
		{
			foreach(TimeFrame tf in hours.timeFrames)
			{
				string tfr = "\n" + tf.days;
				foreach(string opens in tf.open) 
				{
					tfr = tfr  + ", " + opens;
				}

				hoursStr += tfr;
			}
		}

		return hoursStr;
	}


	/// <summary>
	/// Children are collected first and detached afterwards so the index loop never sees the child
	/// list change under it.
	/// </summary>
	protected void RemoveDynamicItems()
	{
		List<Transform> removeList = new List<Transform>();
		int numChildren = scrollTable.transform.childCount;
		for(int i=numChildren-1; i>=0; i--)
		{
			Transform child = scrollTable.transform.GetChild(i);
			if(!child.gameObject.tag.Equals("Keep"))
			{
				removeList.Add(child);
			}
		}
		
		foreach(Transform child in removeList)
		{
			// Detaching takes the row out of the table right away, because Destroy only takes
			// effect later in the frame.
			child.parent = null;
			GameObject.Destroy(child.gameObject);
		}
	}
	
	protected GameObject AddGobToScrollTable(string gobName)
	{
		// Loads the named prefab from Resources, parents it to the table and resets local position
		// and scale so it takes the table's space.
		GameObject newItem =  (GameObject)GameObject.Instantiate(Resources.Load(gobName));
		newItem.transform.parent = scrollTable.transform;
		newItem.transform.localPosition = Vector3.zero;
		newItem.transform.localScale = Vector3.one;
		
		return newItem;
	}

	/// <summary>
	/// Reuses a UIDragScrollView on the object or its children before adding one, then points it at
	/// specialScrollView.
	/// </summary>
	protected void AddScrollDrag(GameObject gob)
	{
        UIDragScrollView dragScrollView = gob.GetComponent<UIDragScrollView>();
		if (dragScrollView == null)
		{
			dragScrollView = gob.GetComponentInChildren<UIDragScrollView>();
		}
		if (dragScrollView == null)
		{
			dragScrollView = gob.AddComponent<UIDragScrollView>();
		}

        dragScrollView.scrollView = specialScrollView;
	}

	/// <summary>
	/// Replaces the first child button's onClick list with one delegate that calls the named method
	/// on this panel.
	/// </summary>
	protected void AddOnClickDelegate(GameObject parentGob, string methodName)
	{
		UIButton button = parentGob.GetComponentInChildren<UIButton>();
		EventDelegate ed = new EventDelegate(this, methodName);
		List<EventDelegate> listEds = new List<EventDelegate>();
		listEds.Add(ed);
		button.onClick = listEds;                 
	}

	protected void AddVenueMisc ()
	{
		// The phone row needs content, while the web and menu rows only need a non-null URL.
		if (Util.HasContent(venue.phone))
		{
			GameObject phoneButton = AddGobToScrollTable("0E1_PhoneButton");
			
			UILabel phoneLabel = phoneButton.GetComponentInChildren<UILabel>();
			phoneLabel.text = venue.phone;
			UIStretch stretch = phoneButton.GetComponentInChildren<UIStretch>();
			if(stretch != null)
			{
				stretch.container = specialScrollView.gameObject;
			}
			AddScrollDrag(phoneButton);
			AddOnClickDelegate(phoneButton, "OnPhoneClick");
		}

		if (venue.webUrl != null)
		{
			GameObject webLinkButton = AddGobToScrollTable("0E2_LinkButton");
			
			UILabel webLinkLabel = webLinkButton.GetComponentInChildren<UILabel>();
			webLinkLabel.text = venue.webUrl;
			UIStretch stretch = webLinkButton.GetComponentInChildren<UIStretch>();
			if(stretch != null)
			{
				stretch.container = specialScrollView.gameObject;
			}
			AddScrollDrag(webLinkButton);
			AddOnClickDelegate(webLinkButton, "OnWebLinkClick");
		}

		if (venue.menuUrl != null)
		{
			GameObject webLinkButton = AddGobToScrollTable("0E2_LinkButton");
			
			UILabel webLinkLabel = webLinkButton.GetComponentInChildren<UILabel>();
			UIStretch stretch = webLinkButton.GetComponentInChildren<UIStretch>();
			if(stretch != null)
			{
				stretch.container = specialScrollView.gameObject;
			}

			webLinkLabel.text = string.Empty;
			if (venue.menuLabel != null)
			{
				// A menu label makes the text "label: url"; without one the label shows the bare
				// URL.
				webLinkLabel.text += venue.menuLabel + ": ";
			}
			webLinkLabel.text += venue.menuUrl;

			AddScrollDrag(webLinkButton);
			AddOnClickDelegate(webLinkButton, "OnMenuLinkClick");
		}
	}

	protected void AddCategories ( List<Category> categories)
	{
		foreach(Category cat in categories)
		{
			GameObject categoryContainer = AddGobToScrollTable("0AB_CategoryContainer");
			
			UILabel label = categoryContainer.GetComponentInChildren<UILabel>();
			label.text = cat.name;
			UIStretch stretch = categoryContainer.GetComponentInChildren<UIStretch>();
			if(stretch != null)
			{
				stretch.container = specialScrollView.gameObject;
			}
			UITexture uiTexture = categoryContainer.GetComponentInChildren<UITexture>();
			if ( Util.HasContent(cat.icon_prefix) )
			{
				// Asks for the 32-pixel icon: a prefix P and suffix .png give P32.png.
				string iconUrl = cat.icon_prefix + "32" + cat.icon_suffix;
				// remove \ from url
				iconUrl = iconUrl.Replace("\\", string.Empty);
				StartCoroutine (DownloadIcon(iconUrl, uiTexture));
			}
			
			AddScrollDrag(categoryContainer);
		}
	}

	protected void AddAttributes( List<Attribute> attributes )
	{
		if (attributes != null)
		{
			foreach (Attribute attribute in attributes)
			{
				GameObject item =  	AddGobToScrollTable("0G_Attribute");
				UILabel label = item.GetComponentInChildren<UILabel>();

				string text = string.Empty;
				string newLineText = string.Empty;
				// Attribute items are listed one per line as "name : value".
				foreach(AttributeItem attributeItem in attribute.items)
				{
					text += newLineText + attributeItem.displayName + " : " + attributeItem.displayValue;
					newLineText = "\n";
				}

				label.text = text;
				UIStretch stretch = item.GetComponentInChildren<UIStretch>();
				if(stretch != null)
				{
					stretch.container = specialScrollView.gameObject;
				}			
				AddScrollDrag(item);

			}
		}
	}


	protected void AddSpecials( List<Special> specials )
	{
		foreach(Special special in specials)
		{
			// Title first, message on a new line, then description and fine print each as a bullet
			// line; empty parts are skipped.
			string txt = string.Empty;
			if(Util.HasContent(special.title))
				txt += special.title;

			if(Util.HasContent(special.message))
				txt += "\n" + special.message;

			if(Util.HasContent(special.description))
				txt += "\n•" + special.description;

			if(Util.HasContent(special.fineprint))
				txt += "\n•" + special.fineprint;
			
			GameObject item =  	AddGobToScrollTable("SpecialsItem");
			UILabel label = item.GetComponentInChildren<UILabel>();
			label.text = txt;
			UIStretch stretch = item.GetComponentInChildren<UIStretch>();
			if(stretch != null)
			{
				stretch.container = specialScrollView.gameObject;
			}

			UISprite iconSprite = item.GetComponentInChildren<UISprite>();
			// Drag support goes on the item's sprite object rather than on the item root.
			AddScrollDrag(iconSprite.gameObject);

		}
	}

	protected void RepositionScroll()
	{
		scrollTable.Reposition ();
		specialScrollView.ResetPosition ();
	}

	public void onVenueDetailReceived(Venue newVenueData)
	{
		venue = newVenueData;
		JovianUtils.ShowLoadingPopup(false);

		hoursLbl.text = GetHours (venue.hours);
		descriptionLbl.text = venue.description;

		// Rows are cleared again here because this can run immediately from OnPanelWillAppear,
		// which clears only when the detail is not ready.
		RemoveDynamicItems();
		AddCategories (venue.categories);
		AddVenueMisc ();
		AddAttributes (venue.attributes);
		AddSpecials (venue.specials);
		StartCoroutine (RefreshScroll());
		ShowPhoto(venue);
	}

	protected IEnumerator RefreshScroll()
	{
		// Repositioning waits for the end of the frame instead of running right after the new rows
		// are added.
		yield return new WaitForEndOfFrame();
		RepositionScroll();
	}

	protected void ShowPhoto( Venue venue )
	{
		if (venueImage != null && venue.photos.Count > 0)
		{
			float width = venueImage.width;
			// The photo is requested at the UITexture's width: a width of 320 gives prefix +
			// "width320" + suffix.
			string photoUrl = venue.photos[0].prefix + "width" + width.ToString() + venue.photos[0].suffix;
			// remove \ from url
			photoUrl = photoUrl.Replace("\\", string.Empty);
			StartCoroutine (DownloadPhoto(photoUrl));
		}
	}

	
	protected IEnumerator DownloadPhoto( string url )
    {
        WWW www = new WWW(url);
        yield return www;
        Texture2D tex = www.texture;
        // The texture is applied only when the download produced one, and the WWW object is
        // disposed in either case.
        if(tex != null)
        {
            venueImage.mainTexture = tex; 
            venueImage.MakePixelPerfect();
        }
        www.Dispose();                
    }

	protected IEnumerator DownloadIcon( string url, UITexture uiTexture )
    {
        WWW www = new WWW( url );
        yield return www;
        Texture2D tex = www.texture;
        if(tex != null)
        {
            uiTexture.mainTexture = tex; 
            uiTexture.MakePixelPerfect();
        }
        www.Dispose();                
    }

    public void OnFoursquareBtn()
    {	
		Application.OpenURL( venue.canonicalUrl );
    }

	public void OnMap()
	{	
		MainMenu.GotoMap( venue );
    }

	protected void OnWebLinkClick()
	{
		Application.OpenURL(venue.webUrl);
	}

	protected void OnMenuLinkClick()
	{
		Application.OpenURL(venue.menuUrl);
	}

	protected void OnPhoneClick()
	{
		string pattern = "\\D";
		string replacement = "";

		System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(pattern);
		string newNumber = rgx.Replace(venue.phone, replacement);

		newNumber = "tel://" + newNumber;
		Application.OpenURL(newNumber);
	}
}
