// Stand-in for UniWebView, the native web view: it fetches the page (http(s) after the
// UNITY_URL_MAP rewrite, or file://), raises its load events on later frames and keeps a visible
// flag that the host's screen prints.
using System;
using System.IO;
using UnityEngine;

public struct UniWebViewEdgeInsets
{
	public int top, left, bottom, right;

	public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
	{
		this.top = top;
		this.left = left;
		this.bottom = bottom;
		this.right = right;
	}
}

public static class UniWebViewHelper
{
	/// <summary>The screen in points, half its pixels as on a retina phone.</summary>
	public static int screenWidth { get { return Screen.width / 2; } }
	public static int screenHeight { get { return Screen.height / 2; } }
}

public class UniWebView : MonoBehaviour
{
	public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode);

	public event LoadBeginDelegate OnLoadBegin;
	public event LoadCompleteDelegate OnLoadComplete;
	public event ReceivedKeyCodeDelegate OnReceivedKeyCode;

	/// <summary>A page takes at least this long to show, however fast it arrives.</summary>
	const float RENDER_SECS = 0.1f;

	public string url;
	public UniWebViewEdgeInsets insets;
	public bool backButtonEnable = true;
	[NonSerialized] public bool visible;
	[NonSerialized] string shownUrl = string.Empty;
	[NonSerialized] PageLoad loading;

	class PageLoad
	{
		public string url;
		public bool begun;
		public float showAt;
		public volatile bool done;
		public string error;
	}

	/// <summary>The page last loaded in full.</summary>
	public string currentUrl { get { return shownUrl; } }

	public void Load() { Load(url); }

	/// <summary>As the native view does, it reports the load's begin on a later frame.</summary>
	public void Load(string pageUrl)
	{
		loading = new PageLoad { url = pageUrl };
	}

	void Update()
	{
		PageLoad load = loading;
		if (load != null && !load.begun)
		{
			load.begun = true;
			load.showAt = Time.time + RENDER_SECS;
			if (OnLoadBegin != null)
				OnLoadBegin(this, load.url);
			if (loading != load)
				return;	// stopped, or another load began
			if (load.url.StartsWith("file://"))
			{
				string path = new Uri(load.url).LocalPath;
				load.error = File.Exists(path) ? null : "File not found: " + path;
				load.done = true;
			}
			else
				WWW.Fetch(load.url, (body, error) => { load.error = error; load.done = true; });
		}
		else if (load != null && load.done && Time.time >= load.showAt)
		{
			loading = null;
			if (load.error == null)
				shownUrl = load.url;
			if (OnLoadComplete != null)
				OnLoadComplete(this, load.error == null, load.error);
		}
	}

	public void Stop() { loading = null; }
	public void Show() { visible = true; }
	public void Hide() { visible = false; }
	public void CleanCache() { }
	public void SetShowSpinnerWhenLoading(bool show) { }

	/// <summary>The host's hook: a key pressed while the native view has the focus.</summary>
	public void ReceiveKeyCode(int keyCode)
	{
		if (OnReceivedKeyCode != null)
			OnReceivedKeyCode(this, keyCode);
	}
}
