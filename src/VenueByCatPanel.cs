using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Venue by category panel controller.
/// This class allows us to manage and control the
/// views that display venues based on their category.
/// </summary>
public class VenueByCatPanel : MonoBehaviour, PanelLifecycle 
{
	public UIScrollView scrollView;
	public UIGrid grid;
	public UILabel titleLbl;
	
	protected string category;
	public string Category
	{
		 get { return this.category; }
		 set 
		 { 
			  this.category = value;
		 }
	}

	/// <summary>
	/// Checks for input key events.
	/// </summary>
	void Update()
	{
		 if (Input.GetKeyUp(KeyCode.Escape)) 
		 {
			  this.OnBackBtn();
		 }
	}
	
	#region PanelLifecycle
	/// <summary>
	/// Called the instant a panel is being added as an active one.
	/// <para>Useful to control panels and load data or UI here.</para>
	/// </summary>
	public void OnPanelWillAppear()
	{
		VenueList list = MainMenu.Instance.VenueList;		
		// Category must be set before the panel appears, since its ToUpper below fails on null.
		List<Venue> venues = list.GetVenuesFromMainCat(this.category);

		this.titleLbl.text = this.category.ToUpper();
		// remove all old btns from grid
		for (int i = this.grid.transform.childCount-1; i >= 0 ; i--)
		{
			Transform child = this.grid.transform.GetChild(i);
			// Destroy only takes effect at the end of the frame. Unparenting first keeps the old
			// buttons out of the Reposition below.
			child.parent = null;
			GameObject.Destroy(child.gameObject);
		}
		
		// Reset before and after rebuilding, so the new list starts at its top.
		this.scrollView.ResetPosition();
		// now recreate them from template:
		foreach(Venue v in venues)
		{
			GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("VenueBtn"));
			go.transform.parent = this.grid.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			
			VenueBtn venBtn = go.GetComponent<VenueBtn>();
			UIButton btn = venBtn.gameObject.GetComponent<UIButton>();
			// Every button calls the same handler, which finds its venue through UIButton.current.
			btn.onClick.Add(new EventDelegate(this, "OnVenueClicked"));
			venBtn.Venue = v;

			UIStretch st = go.GetComponent<UIStretch>();
			if (st != null)
			{
				// Stretch sizes each button against the scroll view, not the container set on the
				// prefab.
				st.container = this.scrollView.gameObject;
			}

			// This will make the contents of the scroll view dragable:
			UIDragScrollView dragScript = 
				venBtn.gameObject.AddComponent<UIDragScrollView>();
			dragScript.scrollView = this.scrollView;
		}
		this.grid.Reposition();
		this.scrollView.ResetPosition();
	}
	#endregion
	
	public void OnVenueClicked()
	{
		 VenueBtn venBtn = UIButton.current.GetComponent<VenueBtn>();
		 MainMenu.Instance.OnViewVenue(venBtn.Venue, this.category);
	}

	public void OnBackBtn()
	{
		 // Uses OnPanelBackBtn rather than OnReturnToMain, unlike the other panels here.
		 MainMenu.Instance.OnPanelBackBtn();
	}

     public void OnMap()
     {
          MainMenu.GotoMap(this.category);
     }
}
