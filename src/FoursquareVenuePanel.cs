/*
 * Shows the venue's canonicalUrl in a web view when the panel appears; Venue must be set before
 * that. The back button or Escape stops and hides the view, then returns to the previous main-menu
 * panel.
 */
using UnityEngine;

public class FoursquareVenuePanel : MonoBehaviour, PanelLifecycle 
{
	public UniWebView webView;
	
	protected Venue venue;
	
	public Venue Venue
	{
		set { venue = value; }
		get  { return venue; }
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{		
			OnBackBtn();			
		}		
	}
	
	public void OnPanelWillAppear()
	{		
		webView.url = venue.canonicalUrl;
		Debug.Log("Going to show url " + webView.url);
		
		webView.Load();
		webView.Show();
	}
	
	public void OnBackBtn()
	{		
		webView.Stop();
		webView.Hide();
		
		MainMenu.Instance.OnPanelBackBtn();
	}
}
