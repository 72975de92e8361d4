// Stand-in for the JSONObject library: a parsed JSON tree (parsing with System.Text.Json). As the
// callers expect, a string's str keeps the text between its quotes as written, escapes and all.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public float n;
	public bool b;

	/// <summary>Only the text is read; a text that is no JSON gives a NULL object.</summary>
	public JSONObject(string text, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(text))
				Fill(doc.RootElement);
		}
		catch (JsonException) { }
	}

	JSONObject(JsonElement e) { Fill(e); }

	void Fill(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			type = Type.OBJECT;
			foreach (JsonProperty p in e.EnumerateObject())
			{
				keys.Add(p.Name);
				list.Add(new JSONObject(p.Value));
			}
			break;
		case JsonValueKind.Array:
			type = Type.ARRAY;
			foreach (JsonElement item in e.EnumerateArray())
				list.Add(new JSONObject(item));
			break;
		case JsonValueKind.String:
			type = Type.STRING;
			string raw = e.GetRawText();
			str = raw.Substring(1, raw.Length - 2);
			break;
		case JsonValueKind.Number:
			type = Type.NUMBER;
			n = e.GetSingle();
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			type = Type.BOOL;
			b = e.GetBoolean();
			break;
		}
	}

	public JSONObject GetField(string name)
	{
		int i = keys.IndexOf(name);
		return type == Type.OBJECT && i >= 0 ? list[i] : null;
	}

	public int Count { get { return list.Count; } }
	public JSONObject this[int index] { get { return list[index]; } }

	public static implicit operator bool(JSONObject o) { return (object)o != null; }
}
