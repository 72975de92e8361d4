using System.Globalization;

/// <summary>
/// Reads typed values out of JSONObject nodes. Each gives the default when the node is absent or
/// holds another type.
/// </summary>
public class JSONUtil
{
	public static string GetString(JSONObject obj, string defaultValue)
	{
		return (obj != null && obj.type == JSONObject.Type.STRING) ? obj.str : defaultValue;
	}

	/// <summary>
	/// The string under key in obj. obj may be null.
	/// </summary>
	public static string GetString(JSONObject obj, string key, string defaultValue)
	{
		return (obj != null) ? GetString(obj.GetField(key), defaultValue) : defaultValue;
	}

	public static string GetFloatToString(JSONObject obj, string defaultValue)
	{
		return (obj != null && obj.type == JSONObject.Type.NUMBER) ? obj.n.ToString(CultureInfo.InvariantCulture) : defaultValue;
	}

	public static bool GetBool(JSONObject obj, bool defaultValue)
	{
		return (obj != null && obj.type == JSONObject.Type.BOOL) ? obj.b : defaultValue;
	}

	public static int GetInt(JSONObject obj, int defaultValue)
	{
		return (obj != null && obj.type == JSONObject.Type.NUMBER) ? (int)obj.n : defaultValue;
	}
}
