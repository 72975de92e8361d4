/*
 * Runs web requests one at a time through a static queue served by the instance stored in Awake.
 * StartCall launches a WWW request when none is in flight and otherwise queues it with its
 * delegate. When a request finishes, the coroutine reports the error, or the text and bytes, to
 * that call's delegate, marks the client ready and starts the oldest queued call. WebserviceData
 * carries a request's base URL, result type and caller data, and builds the final query URL from
 * its base parameters and per-call parameters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Xml.Schema;

public class WebserviceClient : MonoBehaviour
{
	/// <summary>
	/// The delegate of the one request in flight; it is cleared after its response is delivered.
	/// </summary>
	private static WebserviceDelegate currDelegate;
    
    public enum Webcall { Explore, Login, DownloadTrainingInfo, DownloadSessionInfo, OrderMembership, Upload };
    private Dictionary<string, string> clientUrlParams;
    private static WebserviceClient sInstance;

    private static List<WebCallData> callQueue = new List<WebCallData>(5);

    /// <summary>
    /// Counts only waiting calls, not the one currently running.
    /// </summary>
    public static int GetNumWebCallsInQueue()
    {
        int num = 0;
        if(callQueue != null)
            num = callQueue.Count;

        return num ;
    }

    public static bool Ready { get { return ready; } }

    /// <summary>
    /// True when no request is in flight; StartCall clears it and StartWebCall sets it again after
    /// delivering a response.
    /// </summary>
    private static bool ready = true;

    public void Init(string user, string pw)
    {
    }

    private void Awake()
    {
        sInstance = this;
    }

    private IEnumerator StartWebCall(WebserviceData wsData)
    {
        WWW w = new WWW(wsData.FinalUrl);

        yield return w;

        if (currDelegate != null)
        {
            if (w.error != null)
                currDelegate.OnWebserviceError(wsData, w.error);
            else
                currDelegate.OnWebserviceResponse(wsData, w.text, w.bytes);

            currDelegate = null;
        }
        w.Dispose();

        ready = true;

        // Because ready is true again, StartCall starts the head of the queue at once; its
        // arguments are read from index 0 before RemoveAt drops that entry, which keeps the queue
        // first in, first out.
        if (callQueue.Count > 0)
        {
            currDelegate = null;
            StartCall(callQueue[0].wsData, callQueue[0].wsdel);
            callQueue.RemoveAt(0);
        }
    }

    /// <summary>
    /// Returns true when the request started now, false when it was queued behind a running one. An
    /// instance must have run Awake first, since the coroutine runs on sInstance.
    /// </summary>
    public static bool StartCall(WebserviceData wsData, WebserviceDelegate wsDelegate)
    {
        if (!ready)
        {
            WebCallData wcd = new WebCallData(wsData, wsDelegate);
            callQueue.Add(wcd);
            return false;
        }

        currDelegate = wsDelegate;
        ready = false;
        sInstance.StartCoroutine(sInstance.StartWebCall(wsData));
        return true;
    }

	public static bool Get(WebserviceDelegate wsDelegate, WebserviceData wsData)
	{
        return StartCall(wsData, wsDelegate);
	}

}

/// <summary>
/// Pairs a waiting request with the delegate that should get its response.
/// </summary>
public class WebCallData
{
	public WebserviceDelegate wsdel;
	public WebserviceData wsData;

	public WebCallData(WebserviceData wsData, WebserviceDelegate del)
	{
		this.wsData = wsData;
		this.wsdel = del;
	}
}

public class WebserviceData
{
	// Required info
	public int ResultsType
    {
        get { return resultsType; }
        set { resultsType = value; }
    }
	public string BaseUrl {
		get { return baseUrl; }
        set { baseUrl = value; }
	}
	public string FinalUrl {
        get { return finalUrl; }
        set { finalUrl = value; }
	}
	public UserDelegate UserDelegate {
		get { return userDelegate; }
        set { userDelegate = value; }
	}

	public string UserString {
		get { return userString; }
		set { userString = value;}
	}

	private int resultsType;
	private string baseUrl;
	private string finalUrl;
	private UserDelegate userDelegate;
	
	private string userString;
	// end required info

	// optional info (only certain webservices need these)
	protected Dictionary<string, string> baseParams;

	public WebserviceData (string baseUrl) {
        BaseUrl = baseUrl;
	}

	public void init (int resultsType, UserDelegate userDelegate) 
	{
		this.ResultsType = resultsType;
		this.UserDelegate = userDelegate;
	}

	/// <summary>
	/// Creates the dictionary on first use; adding a key twice throws, as Dictionary.Add does.
	/// </summary>
	public void AddBaseParam(string key, string value)
	{
		if(baseParams == null)
		{
			baseParams = new Dictionary<string, string> (); 
		}
		baseParams.Add(key, value);
	}

	/// <summary>
	/// Appends apiUrlPart to the base URL, then base parameters followed by call parameters in each
	/// dictionary's enumeration order. The first pair takes "?" and later pairs take "&amp;", and
	/// only values are escaped: base "B", part "/x", base parameter k=1 and call parameter p=2 give
	/// "B/x?k=1&amp;p=2".
	/// </summary>
	public void BuildFinalUrl(string apiUrlPart, Dictionary<string, string> urlParams)
	{
        finalUrl = this.baseUrl + apiUrlPart;
		
        string nextPre = "?";
        if (this.baseParams != null)
        {
            foreach (var param in baseParams)
            {
                string escaped = UnityEngine.WWW.EscapeURL(param.Value);
                this.finalUrl += nextPre + param.Key + "=" + escaped;
                nextPre = "&";
            }
        }
        if (urlParams != null)
        {
            foreach (var param in urlParams)
            {
                string escaped = UnityEngine.WWW.EscapeURL(param.Value);
                this.finalUrl += nextPre + param.Key + "=" + escaped;
                nextPre = "&";
            }
		}
	}
}
