/*
 * Hosts a web view while the panel is showing and sends any page whose URL lacks "stream" to the
 * device browser, but only after the user confirms in a popup. OnPanelWillAppear subscribes the
 * load-begin, load-complete and, on Android, key handlers. OnBackBtn removes them, then stops and
 * hides the view. The popup callbacks use the userData string to tell an error popup from a launch
 * request. lastUrl and stoppingOnLoad are the state shared between the load handlers and the popup
 * callbacks.
 */
using System;
using UnityEngine;

public class EventsPanel : MonoBehaviour, PanelLifecycle, ModalPopupDelegate
{
    public UniWebView webView;
    public GameObject backBtn;
    public UIWidget headerWidget;
    public UIWidget debugObj;

    protected bool stoppingOnLoad;
    /// <summary>
    /// Last allowed "stream" URL, used to restore the view after a launch popup closes; it stays
    /// empty until such a page begins loading.
    /// </summary>
    protected string lastUrl = string.Empty;

    // PanelLifecycle interface
    public void OnPanelWillAppear()
    {
        webView.backButtonEnable = false;
        webView.CleanCache();
        webView.SetShowSpinnerWhenLoading(true);

        webView.OnLoadBegin += HandleOnLoadBegin;

        Util.RefreshWebviewSize(headerWidget, webView);
        webView.Load();
        webView.Show();

        webView.OnLoadComplete += OnLoadComplete;

        if (Application.platform == RuntimePlatform.Android)
        {
            webView.OnReceivedKeyCode += HandleOnReceivedKeyCode;
        }
    }
    private void HandleOnReceivedKeyCode(UniWebView webView, int keyCode)
    {
        // Escape or key code 4 both take the same Back path as the on-screen back button.
        if (keyCode == (int)KeyCode.Escape || keyCode == 4)
        {
            Back();
        }
    }

    // URL links open in device browser
    private void HandleOnLoadBegin(UniWebView webView, string loadingUrl)
    {
        // Loads to other URLs are stopped and offered to the browser, while allowed ones are
        // remembered.
        if (!loadingUrl.Contains("stream"))
        {
            StartCoroutine(StopLoading(webView, loadingUrl));
        }
        else
        {
            lastUrl = loadingUrl;
        }

    }

    System.Collections.IEnumerator StopLoading(UniWebView webView, string loadingUrl)
    {
        // Raised while stopping, and until the view's failure report for the stop has arrived on a
        // later frame, so it is not shown as a network error.
        stoppingOnLoad = true;
        webView.Stop();
        webView.Hide();

        ModalPopup.ShowOkCancelMsg("Launch in Browser?", 
                                   "The next web page will be displayed in your device's web browser. Continue?",
                                   this,
                                   "launch:" + loadingUrl);

        // After a brief wait the flag clears, so later load failures show the error popup again.
        yield return new WaitForSeconds(0.01f);
        stoppingOnLoad = false;
    }


    private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (success)
        {
        }
        else if (!stoppingOnLoad)
        {
            ShowNetworkUnavailableMsg(errorMessage);
        }
    }

    public void ShowNetworkUnavailableMsg(string errorMsg)
    {
        webView.Hide();
        ModalPopup.ShowOkMsg("Webview Issue", errorMsg, this, "error");
    }
    
    public void OnModalPopupOk(string userData)
    {
        if (userData.Equals("error"))
        {
            Back();
        }
        else if (userData.Contains("launch:"))
        {
            // Reloads the remembered page only if the view has moved off it, then shows the view
            // that StopLoading hid.
            if (!webView.currentUrl.Equals(lastUrl))
            {
                webView.Load(lastUrl);
            }

            webView.Show();
            // Strips the seven-character "launch:" prefix, so "launch:page" yields "page".
            string url = userData.Substring(7);
            Application.OpenURL(url);
        }
    }

    public void OnModalPopupCancel(string userData)
    {
        // Cancel restores the web view the same way as OK, but does not open the browser.
        if (userData.Contains("launch:"))
        {
            if (!webView.currentUrl.Equals(lastUrl))
            {
                webView.Load(lastUrl);
            }
            webView.Show();
        }

    }

    private bool OnWebViewShouldClose(UniWebView _webView)
    {
        return true;
    }
    protected void Back()
    {
        backBtn.SendMessage("OnClick");
    }

    public void OnBackBtn()
    {
        // Removes the handlers added by OnPanelWillAppear, so the next appear does not attach
        // duplicates.
        if (webView != null)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                webView.OnReceivedKeyCode -= HandleOnReceivedKeyCode;
            }
            webView.OnLoadBegin -= HandleOnLoadBegin;
            webView.OnLoadComplete -= OnLoadComplete;
            webView.Stop();
            webView.Hide();
        }
        MainMenu.Instance.OnReturnToMain();
    }
}
