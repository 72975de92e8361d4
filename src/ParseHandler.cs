using System.Collections.Generic;
using Parse;

/// <summary>
/// Starts Parse once, shows push notifications while they are allowed, and sends analytics events.
/// </summary>
public class ParseHandler
{
	protected const string APPLICATION_ID = "YOUR_PARSE_APPLICATION_ID";
	protected const string DOTNET_KEY = "YOUR_PARSE_DOTNET_KEY";

	/// <summary>
	/// Off until the main menu's intro ends, and while a panel is pushed or the game runs.
	/// </summary>
	public static bool ALLOW_NOTIFS = false;

	protected static bool running = false;

	public static void EnsureParseRunning()
	{
		if (!running)
		{
			running = true;
			ParseClient.Initialize(APPLICATION_ID, DOTNET_KEY);
			ParsePush.ParsePushNotificationReceived += OnPushReceived;
		}
	}

	protected static void OnPushReceived(object sender, ParsePushNotificationEventArgs args)
	{
		object alert;
		if (ALLOW_NOTIFS && args.Payload.TryGetValue("alert", out alert))
		{
			ModalPopup.ShowOkMsg("Notification", alert.ToString());
		}
	}

	public static void AnalyticsEvent(string name)
	{
		ParseAnalytics.TrackEventAsync(name);
	}

	public static void AnalyticsEvent(string name, string value)
	{
		Dictionary<string, string> dimensions = new Dictionary<string, string>();
		dimensions["value"] = value;
		ParseAnalytics.TrackEventAsync(name, dimensions);
	}
}
