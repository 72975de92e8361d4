// Stand-in for the Unity editor's scenes Logos, Main and OrientationSwitcher and the prefabs that
// the scripts load by name, built in code with the objects and wiring the scripts read. No app
// logic lives here.
using UnityEngine;
using static Build;

public static class Scenes
{
	/// <summary>Registers every prefab and scene; the app starts with Engine.LoadLevel("Logos").</summary>
	public static void Register()
	{
		// Prefabs is handed to Engine.Build rather than called here. The scenes are registered as
		// builder delegates under the names that Engine.LoadLevel takes, and none is built here.
		Engine.Build(Prefabs);
		Engine.RegisterScene("Logos", Logos);
		Engine.RegisterScene("Main", MainScene);
		// The OrientationSwitcher scene is only a UI root and camera with an OrientationSwitcher
		// object under it.
		Engine.RegisterScene("OrientationSwitcher", () => Add<OrientationSwitcher>(UIRootWithCamera(), "OrientationSwitcher"));
		Engine.RegisterScene("LilDGame", GameScene.Build);
	}

	/// <summary>
	/// Each prefab is built as a parentless object and registered under a name equal to its
	/// object's name.
	/// </summary>
	static void Prefabs()
	{
		FadeScreen fade = Add<FadeScreen>(null, "__FadeScreen");
		// The fade screen keeps its WhiteSquare background sprite in bkgnd.
		fade.bkgnd = Sprite(fade.gameObject, "Background", "WhiteSquare");
		Engine.RegisterPrefab("__FadeScreen", fade.gameObject);

		GameObject loading = Go(null, "__LoadingPopup");
		Label(loading, "Label", "Loading...");
		Sprite(loading, "Spinner", "Spinner").gameObject.AddComponent<SpriteFillAnim>().fillTime = 1;
		Engine.RegisterPrefab("__LoadingPopup", loading);

		// Both modal popups share one layout and differ only in their background sprite.
		Popup("__ModalPopup", "PopupBkgnd");
		Popup("__DLDModalPopup", "DLDPopupBkgnd");

		// The category button carries UIButton and UIStretch on its root. Its label and icon start
		// blank, and both are reachable through its fields.
		LocationCatBtn cat = Add<LocationCatBtn>(null, "LocationCatBtn");
		cat.gameObject.AddComponent<UIButton>();
		cat.gameObject.AddComponent<UIStretch>();
		cat.label = Label(cat.gameObject, "Label", string.Empty);
		cat.icon = Sprite(cat.gameObject, "Icon", string.Empty);
		Engine.RegisterPrefab("LocationCatBtn", cat.gameObject);

		VenueBtn venue = Add<VenueBtn>(null, "VenueBtn");
		venue.gameObject.AddComponent<UIButton>();
		venue.gameObject.AddComponent<UIStretch>();
		venue.label = Label(venue.gameObject, "Label", string.Empty);
		Engine.RegisterPrefab("VenueBtn", venue.gameObject);

		Engine.RegisterPrefab("0E1_PhoneButton", TableItem("0E1_PhoneButton", "PhoneIcon", true));
		Engine.RegisterPrefab("0E2_LinkButton", TableItem("0E2_LinkButton", "LinkIcon", true));
		// The category container has no icon sprite; instead it gets a UITexture child named Icon.
		GameObject category = TableItem("0AB_CategoryContainer", null, false);
		Add<UITexture>(category, "Icon");
		Engine.RegisterPrefab("0AB_CategoryContainer", category);
		Engine.RegisterPrefab("0G_Attribute", TableItem("0G_Attribute", null, false));
		Engine.RegisterPrefab("SpecialsItem", TableItem("SpecialsItem", "SpecialIcon", false));
	}

	/// <summary>
	/// Builds a popup whose OK and Cancel buttons call the popup's own handlers; only the cancel
	/// button is kept in a field.
	/// </summary>
	static void Popup(string name, string background)
	{
		ModalPopup popup = Add<ModalPopup>(null, name);
		Sprite(popup.gameObject, "Background", background);
		popup.titleLbl = Label(popup.gameObject, "TitleLbl", string.Empty);
		popup.messageLbl = Label(popup.gameObject, "MessageLbl", string.Empty);
		Button(popup.gameObject, "OkBtn", popup, "OnOkBtn", "OK");
		popup.cancelBtn = Button(popup.gameObject, "CancelBtn", popup, "OnCancelBtn", "Cancel");
		Engine.RegisterPrefab(name, popup.gameObject);
	}

	/// <summary>A row of the venue panel's table: a label, an optional icon sprite, a button.</summary>
	static GameObject TableItem(string name, string icon, bool button)
	{
		// With button true, the label goes under a child named Button that has no click target,
		// since Build.Button adds no onClick when target is null. Otherwise the label sits
		// directly on the item.
		GameObject item = Go(null, name);
		if (button)
			Button(item, "Button", null, null);
		Label(button ? item.transform.Find("Button").gameObject : item, "Label", string.Empty);
		if (icon != null)
			Sprite(item, "Icon", icon);
		item.AddComponent<UIStretch>();
		return item;
	}

	/// <summary>
	/// Builds the logo sequence: three sprites, only the first active, each fully clear at start,
	/// with a fade-in and a fade-out tween that call back into the panel.
	/// </summary>
	static void Logos()
	{
		LogosPanel panel = Add<LogosPanel>(UIRootWithCamera(), "LogosPanel");
		string[] logos = { "TourismOfficeLogo", "CityLogo", "StudioLogo" };
		panel.logosToDisplay = new UIWidget[logos.Length];
		for (int i = 0; i < logos.Length; i++)
		{
			UISprite logo = Sprite(panel.gameObject, logos[i], logos[i]);
			logo.gameObject.SetActive(i == 0);
			logo.alpha = 0;
			// The fade-in starts from alpha 0 and runs 0.4 s, then calls the panel's
			// FadeOutCurrLogo.
			TweenAlpha fadeIn = logo.gameObject.AddComponent<TweenAlpha>();
			fadeIn.from = 0;
			fadeIn.duration = 0.4f;
			OnFinished(fadeIn, panel, "FadeOutCurrLogo");
			// The fade-out sits in tween group 1 to set it apart from the fade-in and starts
			// disabled. It waits 0.6 s, takes 0.4 s to reach alpha 0 and calls StartNextLogo, so
			// in, hold and out give each logo 0.4 + 0.6 + 0.4 = 1.4 s.
			TweenAlpha fadeOut = logo.gameObject.AddComponent<TweenAlpha>();
			fadeOut.tweenGroup = 1;
			fadeOut.to = 0;
			fadeOut.duration = 0.4f;
			fadeOut.delay = 0.6f;
			fadeOut.enabled = false;
			OnFinished(fadeOut, panel, "StartNextLogo");
			panel.logosToDisplay[i] = logo;
		}
	}

	/// <summary>
	/// Builds the main scene: the menu object with its service components, the main panel and its
	/// button list, then each feature panel, setting the menu field for each as it is made.
	/// </summary>
	static void MainScene()
	{
		GameObject root = UIRootWithCamera();
		MainMenu menu = Add<MainMenu>(root, "MainMenu");
		GameObject m = menu.gameObject;
		m.AddComponent<AudioSource>();
		m.AddComponent<VenueList>().nameList = Label(m, "NameList", string.Empty);
		m.AddComponent<Foursquare>();
		m.AddComponent<WebserviceClient>();

		menu.mainPanel = Add<UIPanel>(root, "MainPanel");
		GameObject main = menu.mainPanel.gameObject;
		Label(main, "TitleLbl", "Harborview");
		menu.versionLbl = Label(main, "VersionLbl", string.Empty);
		Sprite(main, "DDLogoPanel", "DDLogo").gameObject.AddComponent<DDLogoPanel>();
		// The button container starts inactive, and its TweenResetter is set to reset when its
		// parent is shown.
		GameObject buttons = menu.mainButtonContainer = Go(main, "MainButtons", false);
		TweenResetter resetter = buttons.AddComponent<TweenResetter>();
		resetter.resetWhenParentShown = true;
		UIButton first = Button(buttons, "LocationsBtn", menu, "OnLocationsBtn", "Locations");
		// Only the first button gets an intro tween, scaling from 0.8 over 0.3 s. On finishing, it
		// calls the resetter's ResetCurrentTweenOnNextEnable, and the menu keeps it as
		// firstButtonTween.
		TweenScale intro = first.gameObject.AddComponent<TweenScale>();
		intro.from = Vector3.one * 0.8f;
		intro.duration = 0.3f;
		OnFinished(intro, resetter, "ResetCurrentTweenOnNextEnable");
		menu.firstButtonTween = intro;
		Button(buttons, "MapBtn", menu, "OnMapBtn", "Map");
		Button(buttons, "EventsBtn", menu, "OnEventsBtn", "Events");
		Button(buttons, "ParkingBtn", menu, "OnParkingBtn", "Parking");
		Button(buttons, "RadioBtn", menu, "OnRadioBtn", "Radio");
		Button(buttons, "TrainBtn", menu, "OnTrainSchedBtn", "Train Schedule");
		Button(buttons, "HickoryStreetBtn", menu, "OnHickoryStreetBtn", "Hickory Street");
		Button(buttons, "RegisterBtn", menu, "OnRegisterBtn", "Register");
		Button(buttons, "SettingsBtn", menu, "OnSettingsBtn", "Settings");
		Button(buttons, "AboutBtn", menu, "OnAboutBtn", "About");
		Button(buttons, "PrivacyBtn", menu, "OnPrivacyPanelBtn", "Privacy");
		Button(buttons, "PlayLilDBtn", menu, "OnPlayLilDBtn", "Play Lil' D");

		menu.mapPanel = Panel<MapPanel>(root, "MapPanel", "MAP");
		// Panel made TitleLbl already; the map panel finds that child by name to keep it in its
		// field.
		menu.mapPanel.titleLbl = menu.mapPanel.transform.Find("TitleLbl").GetComponent<UILabel>();
		menu.mapPanel.pinContainer = Sprite(menu.mapPanel.gameObject, "Map", "CityMap").gameObject;
		string[] mapCats = { "Food", "Nightlife", "Arts & Entertainment", "Parking" };
		// Each category button is named from the first word of its category, so Arts &
		// Entertainment gives ArtsMapBtn. MapCategory keeps the full text, and every button calls
		// OnMapCategoryBtn.
		foreach (string c in mapCats)
			Button(menu.mapPanel.gameObject, c.Split(' ')[0] + "MapBtn", menu.mapPanel, "OnMapCategoryBtn", c)
				.gameObject.AddComponent<MapCategory>().category = c;

		LocationPanel locations = menu.locationPanel = Panel<LocationPanel>(root, "LocationPanel", "LOCATIONS");
		Button(locations.gameObject, "MapBtn", locations, "OnMap", "Map");
		locations.scrollView = Add<UIScrollView>(locations.gameObject, "ScrollView");
		locations.grid = Add<UIGrid>(locations.scrollView.gameObject, "Grid");
		// The location panel reuses the map panel built above, so that panel must be made first or
		// this field would be null.
		locations.mapPanel = menu.mapPanel;

		VenueByCatPanel byCat = menu.venueByCatPanel = Panel<VenueByCatPanel>(root, "VenueByCatPanel", string.Empty);
		byCat.titleLbl = byCat.transform.Find("TitleLbl").GetComponent<UILabel>();
		Button(byCat.gameObject, "MapBtn", byCat, "OnMap", "Map");
		byCat.scrollView = Add<UIScrollView>(byCat.gameObject, "ScrollView");
		byCat.grid = Add<UIGrid>(byCat.scrollView.gameObject, "Grid");

		VenuePanel venue = menu.venuePanel = Panel<VenuePanel>(root, "VenuePanel", string.Empty);
		venue.headerLbl = venue.transform.Find("TitleLbl").GetComponent<UILabel>();
		venue.titleLbl = Label(venue.gameObject, "NameLbl", string.Empty);
		venue.addressLbl = Label(venue.gameObject, "AddressLbl", string.Empty);
		Button(venue.gameObject, "FoursquareBtn", venue, "OnFoursquareBtn", "Foursquare");
		Button(venue.gameObject, "MapBtn", venue, "OnMap", "Map");
		venue.specialScrollView = Add<UIScrollView>(venue.gameObject, "ScrollView");
		venue.scrollTable = Add<UITable>(venue.specialScrollView.gameObject, "Table");
		venue.venueImage = Add<UITexture>(venue.scrollTable.gameObject, "Photo");
		venue.venueImage.width = 300;
		venue.hoursLbl = Label(venue.scrollTable.gameObject, "HoursLbl", string.Empty);
		venue.descriptionLbl = Label(venue.scrollTable.gameObject, "DescriptionLbl", string.Empty);
		// Only the direct children built so far, the photo, hours and description, get the Keep
		// tag; rows added to the table later do not carry it.
		foreach (Transform kept in venue.scrollTable.transform)
			kept.gameObject.tag = "Keep";

		FoursquareVenuePanel foursquare = menu.foursquareVenuePanel = Panel<FoursquareVenuePanel>(root, "FoursquareVenuePanel", "FOURSQUARE");
		foursquare.webView = Add<UniWebView>(foursquare.gameObject, "WebView");

		EventsPanel events = menu.eventsPanel = Panel<EventsPanel>(root, "EventsPanel", "EVENTS");
		// The back button built by Panel is found by name and kept. The header bar is 88 high, and
		// the debug frame starts inactive.
		events.backBtn = events.transform.Find("BackBtn").gameObject;
		events.headerWidget = Sprite(events.gameObject, "Header", "HeaderBar");
		events.headerWidget.height = 88;
		events.debugObj = Add<UIWidget>(events.gameObject, "DebugFrame", false);
		events.webView = Add<UniWebView>(events.gameObject, "WebView");
		events.webView.url = "http://www.tourism.example/events/stream";

		TrainPanel train = menu.trainPanel = Panel<TrainPanel>(root, "TrainPanel", "TRAIN SCHEDULE");
		train.backBtn = train.transform.Find("BackBtn").gameObject;
		train.headerWidget = Sprite(train.gameObject, "Header", "HeaderBar");
		train.headerWidget.height = 88;
		train.webView = Add<UniWebView>(train.gameObject, "WebView");
		train.webView.url = "http://www.tourism.example/train";

		RadioPanel radio = menu.radioPanel = Panel<RadioPanel>(root, "RadioPanel", "RADIO");
		radio.infoLbl = Label(radio.gameObject, "InfoLbl", string.Empty);
		// The logo button has no label. The five channel buttons and Stop each call their own
		// radio handler, and only Stop is kept in a field.
		Button(radio.gameObject, "LogoBtn", radio, "OnDRLogoClick");
		Button(radio.gameObject, "MainChannelBtn", radio, "OnMainChannelBtn", "Main");
		Button(radio.gameObject, "AmericanaChannelBtn", radio, "OnAmericanaChannelBtn", "Americana");
		Button(radio.gameObject, "RockOutChannelBtn", radio, "OnRockOutChannelBtn", "Rock Out!");
		Button(radio.gameObject, "EasyListeningChannelBtn", radio, "OnEasyListeningChannelBtn", "Easy Listening");
		Button(radio.gameObject, "GirlPowerChannelBtn", radio, "OnGirlPowerChannelBtn", "Girl Power");
		radio.stopBtn = Button(radio.gameObject, "StopBtn", radio, "OnStopPlay", "Stop");

		menu.registerPanel = Panel<RegisterPanel>(root, "RegisterPanel", "REGISTER");
		menu.settingsPanel = Panel<SettingsPanel>(root, "SettingsPanel", "SETTINGS");
		Add<UIPopupList>(menu.settingsPanel.gameObject, "LanguagePopup").gameObject.AddComponent<LanguageSelection>();
		menu.aboutPanel = Panel<AboutPanel>(root, "AboutPanel", "ABOUT");
		menu.privacyPanel = Panel<PrivacyPanel>(root, "PrivacyPanel", "PRIVACY");
		menu.hickoryStreetPanel = Panel<HickoryStreetPanel>(root, "HickoryStreetPanel", "HICKORY STREET");
		menu.parkingPanel = Panel<ParkingPanel>(root, "ParkingPanel", "PARKING");
	}
}
