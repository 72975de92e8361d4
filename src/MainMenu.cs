/*
 * Runs the main menu as a stack of panels. Index 0 is the main panel, each button pushes a
 * sub-panel, and back or return pops entries so that only the top panel stays active. A static
 * singleton lets panels call back in. A static hasBeenLoaded flag tells a first launch apart from
 * a return to this scene; on a return the intro is skipped and the screen fades in from black.
 * Each navigation logs an analytics event through ParseHandler, and the game launch fades out
 * before loading a separate scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenu : MonoBehaviour {
	public UIPanel mainPanel;

	public GameObject mainButtonContainer;
	
	public static string VERSION_STR = "1.0.11";
	public UILabel versionLbl;

	//external panels
	public LocationPanel locationPanel;
	public MapPanel mapPanel;
	public EventsPanel eventsPanel;
	public ParkingPanel parkingPanel;
	public RadioPanel radioPanel;
	public RegisterPanel registerPanel;
	public SettingsPanel settingsPanel;
	public AboutPanel aboutPanel;
	public TrainPanel trainPanel;
	public HickoryStreetPanel hickoryStreetPanel;
	public PrivacyPanel privacyPanel;
	public VenueByCatPanel venueByCatPanel;
	public VenuePanel venuePanel;
	public FoursquareVenuePanel foursquareVenuePanel;

    
	public UITweener firstButtonTween;
    
	protected List<GameObject> panelStack;
    
	//set while a sub-panel is being added
	protected bool pushInProgress;
	/// <summary>
	/// Mirrors the value into TweenResetter and keeps notifications off while a push runs. Clearing
	/// it sets ALLOW_NOTIFS back to true.
	/// </summary>
	public bool PushInProgress	{
		get {
			return this.pushInProgress;
		}
		private set {
			pushInProgress = value;
			TweenResetter.isParentBeingAdded = pushInProgress;
			ParseHandler.ALLOW_NOTIFS = !pushInProgress;
		}
	}
    
	protected VenueList venueList;
	public VenueList VenueList {
		get {
			return venueList;
		}
	}
    
	/// <summary>
	/// Static, so it survives scene loads; it is false only the first time this scene starts.
	/// </summary>
	public static bool hasBeenLoaded = false;
    
	protected static MainMenu sInstance = null;
	public static MainMenu Instance {
		get {
			return sInstance;
		}
	}
	public static VenueList GetVenueList() {
		return sInstance.venueList;
	}
    
	private void Awake() {
		ParseHandler.EnsureParseRunning();
		// On a return to this scene, start on black and set DDLogoPanel.skipAll; Start then fades
		// in.
		if (hasBeenLoaded) {
			JovianUtils.SetSolidColor(Color.black);
			JovianUtils.BlackScreen(true);
			DDLogoPanel.skipAll = true;
		}
		sInstance = this;
		venueList = this.gameObject.GetComponent<VenueList>();
		versionLbl.text = "Version "+VERSION_STR;
	}

    
	private void Start() {
		panelStack = new List<GameObject>(5);
		panelStack.Add(mainPanel.gameObject);
        
		if (hasBeenLoaded) {
			NGUITools.SetActive(mainButtonContainer, true);
			JovianUtils.FadeIn(0.0f, 0.7f);
			ParseHandler.ALLOW_NOTIFS = true;
		} else {
			// On first launch, the buttons and notifications wait for OnInitialAnimDone.
			hasBeenLoaded = true;
		}
	}
    
	protected void PushPanel(GameObject panelGob, PanelLifecycle panel) {
		PushInProgress = true;
		panelStack.Add(panelGob);
		// The previous top is hidden and the new panel activated before OnPanelWillAppear, so the
		// panel runs its setup while it is active.
		GameObject parent = panelStack[panelStack.Count-2];
		NGUITools.SetActive(parent, false);
		NGUITools.SetActive(panelGob, true);
		panel.OnPanelWillAppear();
		PushInProgress = false;
	}
    
	protected void PopPanelToIdx(int idx) {
		GameObject g;
		// For example, a stack of main, locations, category and venue with idx 1 hides venue and
		// category, then re-activates locations.
		while (panelStack.Count-1 > idx) {
			g = panelStack[panelStack.Count-1];
			NGUITools.SetActive(g, false);
			panelStack.RemoveAt(panelStack.Count-1);
		}
		g = panelStack[panelStack.Count-1];
		NGUITools.SetActive(g, true);
	}
	
	public void OnPanelBackBtn() {
		// Expects a sub-panel on top; the entry under it becomes visible.
		PopPanelToIdx(panelStack.Count-2);
	}
    
	public void OnReturnToMain() {
		// Panels below the top were already hidden by PushPanel, so only the top needs hiding
		// before the stack is cut back to main.
		GameObject g = panelStack[panelStack.Count-1];
		NGUITools.SetActive(g, false);
		NGUITools.SetActive(mainPanel.gameObject, true);
		panelStack.RemoveRange(1, panelStack.Count-1);
		ParseHandler.AnalyticsEvent("ReturnToMain");
	}
    
	public void OnInitialAnimDone() {
		NGUITools.SetActive(mainButtonContainer, true);
		ParseHandler.ALLOW_NOTIFS = true;
	}
    
	public void OnLocationsBtn() {
		PushPanel(locationPanel.gameObject, locationPanel);
		ParseHandler.AnalyticsEvent("Venues");
	}
    
	public void OnMapBtn() {
		mapPanel.Category = null;
		mapPanel.Venue = null;
		PushPanel(mapPanel.gameObject, mapPanel);
		ParseHandler.AnalyticsEvent("Map");
	}
    
	public void OnEventsBtn() {
		PushPanel(eventsPanel.gameObject, eventsPanel);
		ParseHandler.AnalyticsEvent("Events");
	}
    
	public void OnParkingBtn() {
		mapPanel.Category = "Parking";
		mapPanel.Venue = null;
		PushPanel(mapPanel.gameObject, mapPanel);
		ParseHandler.AnalyticsEvent("Parking");
	}
    
	public void OnRadioBtn() {
		PushPanel(radioPanel.gameObject, radioPanel);
		ParseHandler.AnalyticsEvent("Radio");
	}
    
	public void OnRegisterBtn() {
		PushPanel(registerPanel.gameObject, registerPanel);
		ParseHandler.AnalyticsEvent("Register");
	}
    
	public void OnSettingsBtn() {
		PushPanel(settingsPanel.gameObject, settingsPanel);
		ParseHandler.AnalyticsEvent("Settings");
	}
    
	public void OnAboutBtn() {
		PushPanel(aboutPanel.gameObject, aboutPanel);
		ParseHandler.AnalyticsEvent("About");
	}

	public void OnTrainSchedBtn() {
		PushPanel(trainPanel.gameObject, trainPanel);
		ParseHandler.AnalyticsEvent("Train");
	}

	public void OnHickoryStreetBtn() {
		PushPanel(hickoryStreetPanel.gameObject, hickoryStreetPanel);
		ParseHandler.AnalyticsEvent("HickoryStreet");
	}
	
	public void OnVenueByCategory(string category) {
		venueByCatPanel.Category = category;
		PushPanel(venueByCatPanel.gameObject, venueByCatPanel);
		ParseHandler.AnalyticsEvent("VenueCat", category);
	}
	
	public void OnPrivacyPanelBtn() {
		PushPanel(privacyPanel.gameObject, privacyPanel);
		ParseHandler.AnalyticsEvent("Privacy");
	}
    
	protected int VenueIdxInPanelStack(Venue venue) {
		int idx = -1;
		// The search runs from the top down, so the nearest matching VenuePanel wins; -1 means
		// none was found.
		for (int i = panelStack.Count-1; i>=0; --i) {
			VenuePanel check = panelStack[i].GetComponent<VenuePanel>();
			if (check!=null && check.Venue.id.Equals(venue.id)) {
				idx = i;
				break;
			}
		}
		return idx;
	}

	public void OnViewVenue(Venue venue, string category) {
		// if the venue is already in panel stack, pop back to it
		int idx = VenueIdxInPanelStack(venue);
		// Returning to an open venue avoids stacking a second entry for the same venue.
		if (idx>-1) {
			PopPanelToIdx(idx);
		} else { //else, push new VenuePanel
			venuePanel.Venue = venue;
			venuePanel.Category = category;
			PushPanel(venuePanel.gameObject, venuePanel);
		}
		ParseHandler.AnalyticsEvent("Venue", category);
	}
	
	public void OnViewFoursquareVenue(Venue venue) {
		foursquareVenuePanel.Venue = venue;
		Debug.Log("OnFoursquareVenue url="+venue.canonicalUrl);
		PushPanel(foursquareVenuePanel.gameObject, foursquareVenuePanel);
		ParseHandler.AnalyticsEvent("FoursquareVenue", venue.canonicalUrl);
	}

	public static void GotoMap(string category) {
		// Needs the singleton to be set. Venue and Category are assigned before the push so that
		// OnPanelWillAppear sees them.
		Instance.mapPanel.Venue = null;
		Instance.mapPanel.Category = category;
		Instance.PushPanel(Instance.mapPanel.gameObject, Instance.mapPanel);
		ParseHandler.AnalyticsEvent("MapCat", category);
	}
    
	public static void GotoMap(Venue venue) {
		Instance.mapPanel.Category = null;
		Instance.mapPanel.Venue = venue;
		Instance.PushPanel(Instance.mapPanel.gameObject, Instance.mapPanel);
		ParseHandler.AnalyticsEvent("MapVenue", venue.name);
	}
    
	/// <summary>
	/// Polls once per frame until the object is active, then runs the appear callback and ends the
	/// push.
	/// </summary>
	protected IEnumerator CallWillAppearWhenEnabled(GameObject gob, PanelLifecycle pl) {
		while (!NGUITools.GetActive(gob)) {
			yield return null;
		}
		pl.OnPanelWillAppear();
		PushInProgress = false;
	}
    
	public void OnPlayLilDBtn() {
		// Notifications stay off for the rest of the transition. The fade tint is set to black so
		// the 0.4 s fade-out ends on black.
		ParseHandler.ALLOW_NOTIFS = false;
		ParseHandler.AnalyticsEvent("PlayLilD");
		radioPanel.EnsureStopped();
		JovianUtils.SetSolidColor(Color.black);
		JovianUtils.FadeOut(0.0f, 0.4f, 0.0f, GameFadeComplete);
	}
	
	public void GameFadeComplete() {
		// Clearing the singleton drops this instance before the scene changes. The
		// OrientationSwitcher scene is told to switch to landscape and then load LilDGame.
		sInstance = null;
		JovianUtils.BlackScreen(true);
		OrientationSwitcher.goLandscape = true;
		OrientationSwitcher.loadScene = "LilDGame";
		Application.LoadLevel("OrientationSwitcher");
	}
}
