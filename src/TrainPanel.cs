using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Provides control to the view that will allow the user to see
/// more details about training options in the city.
/// </summary>
public class TrainPanel : MonoBehaviour, PanelLifecycle, ModalPopupDelegate
{
#region attributes
	/// <summary>
	/// UniWebView object configured in the Unity editor.
	/// </summary>
	public UniWebView webView;
	
	/// <summary>
	/// BackButton configured on the view.
	/// </summary>
	public GameObject backBtn;
	
	/// <summary>
	/// Header widget on the panel.
	/// </summary>
	public UIWidget headerWidget;
	
	/// <summary>
	/// This flag tells us if we are stopping the load.
	/// </summary>
	protected bool stoppingOnLoad = false;

	/// <summary>
	/// Flag that tells us id the first page has been loaded.
	/// </summary>
	protected bool firstPageLoaded = false;

	/// <summary>
	/// The last URL that was loaded in the webview.
	/// </summary>
	protected string lastUrl = string.Empty;
	
	#endregion // Attributes
	
	#region API
	
	#region from PanelLifecycle 
	
	public void OnPanelWillAppear()
	{
		this.webView.backButtonEnable = false;
		// The cache is cleared and handlers are attached on every appearance. OnBackBtn removes
		// them, so each appearance must end there or the handlers stack up.
		this.webView.CleanCache();
        this.webView.SetShowSpinnerWhenLoading(true);
        this.webView.OnLoadBegin += this.HandleOnLoadBegin;
		
		// The top inset matches the header height, so the page starts below the header.
		Util.RefreshWebviewSize(this.headerWidget, this.webView);
		
		this.webView.Load();
		// Cleared on every appearance, so the first page load is again let into the view.
		this.firstPageLoaded = false;
		this.webView.Show();
		this.webView.OnLoadComplete += this.OnLoadComplete;
		
		if (Application.platform == RuntimePlatform.Android)
		{
			this.webView.OnReceivedKeyCode += HandleOnReceivedKeyCode;
		}
	}

    private void HandleOnReceivedKeyCode(UniWebView webView, int keyCode)
    {
        // 4 is Android's back key code. Escape covers Unity's mapping of the same key.
        if (keyCode == (int)KeyCode.Escape || keyCode == 4)
        {
            this.Back();
        }
    }

    #endregion // from PanelLifecycle
	
#endregion // API
	
#region internal

	private void HandleOnLoadBegin(UniWebView webView, string loadingUrl)
    {
        // Before the first page completes, URLs are recorded as the page to return to. After that,
        // every navigation is stopped and offered to the browser.
        if (this.firstPageLoaded)
        {
            this.StartCoroutine(StopLoading(webView, loadingUrl));
        }
        else
        {
            this.lastUrl = loadingUrl;
        }
    }

    /// <summary>
    /// Stops he loading of the URL.
    /// <para>
    /// Note that this method will automatically show a Modal popup asking the
    /// user if he wants to open the webpage in the device's web browser. If so,
    /// after the URL is opened the previous page will reloaded.
    /// </para>
    /// </summary>
    /// <param name="webView">
    /// The UniWebView reference object.
    /// </param>
    /// <param name="loadingUrl">
    /// The URL which started loading
    /// </param>
    private IEnumerator StopLoading(UniWebView webView, string loadingUrl)
    {
        // While this flag is set, OnLoadComplete shows no network error for the load being
        // stopped. It is cleared a frame after the stop, once the view has reported it.
        this.stoppingOnLoad = true;
        yield return new WaitForSeconds(0.05f);
        webView.Stop();
        webView.Hide();
        ModalPopup.ShowOkCancelMsg("Launch in Browser?",
            "The next web page will be displayed in your device's web browser. Continue?",
            this, "launch:" + loadingUrl);
        yield return new WaitForSeconds(0.01f);
        this.stoppingOnLoad = false;
    }

	private void OnLoadComplete(UniWebView webView, bool success, 
	                            string errorMessage)
	{
		if (success)
		{
			this.firstPageLoaded = true;
		}
		else if (!this.stoppingOnLoad)
		{
			// Only failed loads that were not stopped by this panel show the error message.
			this.ShowNetworkUnavailableMsg(errorMessage);
		}
	}
	
	private bool OnWebViewShouldClose(UniWebView _webView)
	{
		return true;
	}

	/// <summary>
	/// Displays the network unavailable msg.
	/// </summary>
	/// <param name='errorMsg'>
	/// If not null, this parameter has the error to be reported.
	/// </param>
	public void ShowNetworkUnavailableMsg(string errorMsg)
     {
         this.webView.Hide();
		 ModalPopup.ShowOkMsg("Webview Issue", errorMsg, this, "error");
     }

	public void OnModalPopupOk(string userData)
	{
        // "error" is the user data sent by ShowNetworkUnavailableMsg. Confirming that message
        // leaves the panel.
        if (userData.Equals("error"))
        {
            this.Back();
        }
        else if (userData.Contains("launch:"))
        {
            // If the view has moved off the recorded page, it is reloaded, as a first load so that
            // HandleOnLoadBegin lets it in, before being shown again. Cancel does the same.
            if (!this.webView.currentUrl.Equals(this.lastUrl))
            {
                this.firstPageLoaded = false;
                this.webView.Load(this.lastUrl);
            }
            // "launch:abc" gives "abc".
            string url = userData.Substring("launch:".Length);
            this.webView.Show();
            Application.OpenURL(url);
        }
	}
	
	public void OnModalPopupCancel(string userData)
	{
         if (userData.Contains("launch:"))
         {
            if (!this.webView.currentUrl.Equals(this.lastUrl))
            {
                this.firstPageLoaded = false;
                this.webView.Load(this.lastUrl);
            }
            this.webView.Show();
         }
	}
	
	 /// <summary>
	 /// Does the same as tapping the back button.
	 /// </summary>
	 protected void Back()
	 {
		  // This is cleaner than calling the MainMenu singleton to go back
		  this.backBtn.SendMessage("OnClick");		
	 }
#endregion // internal

#region buttons
      public void OnBackBtn()
      {
          if (this.webView != null)
          {
            if (Application.platform == RuntimePlatform.Android)
            {
               // These removals mirror the additions in OnPanelWillAppear, so re-entering the
               // panel attaches each handler once.
               this.webView.OnReceivedKeyCode -= HandleOnReceivedKeyCode;
            }
            this.webView.OnLoadBegin -= this.HandleOnLoadBegin;
            this.webView.OnLoadComplete -= this.OnLoadComplete;
            this.webView.Stop();
            this.webView.Hide();
          }
          MainMenu.Instance.OnReturnToMain();
      }
#endregion // buttons
}
