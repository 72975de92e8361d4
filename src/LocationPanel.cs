/*
 * Lists venue categories as buttons inside a scroll view. When the panel appears it asks the
 * VenueList for categories and, if that call returns false, shows the loading popup.
 * OnCategoriesReceived hides the popup, then either rebuilds the grid from the list or, on null,
 * shows an error popup whose OK returns to the main menu. Clicking a button passes its category to
 * MainMenu.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocationPanel : MonoBehaviour, PanelLifecycle, ModalPopupDelegate {
	public UIScrollView scrollView;
	public UIGrid grid;
	public MapPanel mapPanel;
    
	#region PanelLifecycle implementation
	public void OnPanelWillAppear() {
		VenueList vl = MainMenu.Instance.VenueList;
		if (!vl.GetCategories(OnCategoriesReceived)) {
			JovianUtils.ShowLoadingPopup(true);
		}
	}
	#endregion
    
	private void Update() {
		// Escape also covers the Android back key.
		if (Input.GetKeyUp(KeyCode.Escape)) {
			OnBackBtn();
		}
	}
    
	public void OnCategoriesReceived(List<string> cats) {
		JovianUtils.ShowLoadingPopup(false);
		if (cats!=null) {
			//remove old btns
			for (int i=grid.transform.childCount-1; i >= 0; --i) {
				Transform child = grid.transform.GetChild(i);
				child.parent = null;
				Destroy(child.gameObject);
			}
            
			scrollView.ResetPosition();
			foreach(string category in cats) {
				GameObject catbtn = (GameObject)Instantiate(Resources.Load("LocationCatBtn"));			
				catbtn.transform.parent = grid.transform;
				catbtn.transform.localPosition = Vector3.zero;
				catbtn.transform.localScale = Vector3.one;
				LocationCatBtn lcb = catbtn.GetComponent<LocationCatBtn>();
				UIButton btn = lcb.gameObject.GetComponent<UIButton>();
				// The delegate is bound by method name, so renaming OnCategoryClicked breaks the
				// click.
				btn.onClick.Add(new EventDelegate(this, "OnCategoryClicked"));
				lcb.Category = category;
				UIStretch stretch = catbtn.GetComponent<UIStretch>();
				if (stretch!=null) {
					stretch.container = scrollView.gameObject;
				}
				// Lets a drag that starts on a button scroll the list.
				UIDragScrollView dragScroll = lcb.gameObject.AddComponent<UIDragScrollView>();
				dragScroll.scrollView = scrollView;
			}
			grid.Reposition();
			scrollView.ResetPosition();
		} else {
			ShowNetworkUnavailableMsg();
		}
	}
    
	public void OnCategoryClicked() {
		// UIButton.current is the button that fired this click.
		LocationCatBtn lcb = UIButton.current.GetComponent<LocationCatBtn>();
		MainMenu.Instance.OnVenueByCategory(lcb.Category);
	}
    
	public void OnBackBtn() {
		MainMenu.Instance.OnReturnToMain();
	}
    
	public void OnMap() {
		MainMenu.GotoMap(string.Empty);
	}
    
	public void ShowNetworkUnavailableMsg() {
		ModalPopup.ShowOkMsg("Web Service Unavailable", "Web services have an issue or device is offline.", this, "error");
	}
    
	public void OnModalPopupOk(string userData) {
		MainMenu.Instance.OnReturnToMain();
	}
    
	public void OnModalPopupCancel(string userData) {
	}
}
