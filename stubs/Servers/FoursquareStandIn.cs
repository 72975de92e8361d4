// Stand-in for the Foursquare API v2 (venues search, detail and explore), answering from
// data/venues.json, so that no run reaches the real service.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// This stub checks no client_id, client_secret, oauth_token or v version parameter, which the real
/// Foursquare API v2 requires on every request.
/// </summary>
sealed class FoursquareStandIn
{
	static readonly string[] CompactFields = { "id", "name", "verified", "location", "contact", "categories", "hereNow" };
	readonly JsonArray venues;

	public FoursquareStandIn()
	{
		venues = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "venues.json"))).AsArray();
	}

	public void Handle(HttpListenerContext ctx)
	{
		string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
		NameValueCollection query = StandInServers.Query(ctx.Request);
		// ll is only checked for being two numbers; the stub never narrows or orders venues by
		// distance from it, while the real search and explore return venues near that point.
		if (query["ll"] != null && query["ll"].Split(',').Count(part => double.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) != 2)
			Reply(ctx, 400, null, "Must provide parameter ll as latitude,longitude");
		else if (path == "/v2/venues/search")
		{
			JsonArray found = new JsonArray();
			foreach (JsonNode venue in venues)
				if (Matches(venue, query))
					found.Add(Compact(venue));
			Reply(ctx, 200, new JsonObject { ["venues"] = found });
		}
		else if (path == "/v2/venues/explore")
		{
			JsonArray items = new JsonArray();
			// Explore returns every venue in one group, ignoring ll, near, query and limit, unlike
			// the real endpoint.
			foreach (JsonNode venue in venues)
				items.Add(new JsonObject { ["venue"] = Compact(venue) });
			JsonObject group = new JsonObject { ["type"] = "Recommended Places", ["items"] = items };
			Reply(ctx, 200, new JsonObject { ["groups"] = new JsonArray(group) });
		}
		else if (path.StartsWith("/v2/venues/") && path.IndexOf('/', 11) < 0)
		{
			JsonNode found = null;
			foreach (JsonNode venue in venues)
				found = (string)venue["id"] == path.Substring(11) ? venue : found;
			if (found != null)
				Reply(ctx, 200, new JsonObject { ["venue"] = found.DeepClone() });
			else
				Reply(ctx, 400, null, "Value is invalid for venue id");
		}
		else
			StandInServers.Send(ctx, 404, "text/plain", new byte[0]);
	}

	// categoryId: a category with that id; query: the name holds one of its words; near: names the venue's city.
	static bool Matches(JsonNode venue, NameValueCollection query)
	{
		bool category = query["categoryId"] == null;
		foreach (JsonNode cat in venue["categories"].AsArray())
			category |= (string)cat["id"] == query["categoryId"];
		return category && (query["query"] == null || query["query"].Split(' ').Any(word => Has((string)venue["name"], word)))
			&& (query["near"] == null || Has(query["near"], (string)venue["location"]["city"]));
	}

	static bool Has(string text, string part)
	{
		return text != null && text.Contains(part, StringComparison.OrdinalIgnoreCase);
	}

	static JsonObject Compact(JsonNode venue)
	{
		JsonObject compact = new JsonObject();
		foreach (string field in CompactFields)
			if (venue[field] != null)
				compact[field] = venue[field].DeepClone();
		return compact;
	}

	static void Reply(HttpListenerContext ctx, int code, JsonObject response, string error = null)
	{
		JsonObject meta = new JsonObject { ["code"] = code };
		if (error != null)
		{
			meta["errorType"] = "param_error";
			meta["errorDetail"] = error;
		}
		JsonObject reply = new JsonObject { ["meta"] = meta, ["response"] = response ?? new JsonObject() };
		// As the real API: "&" stays plain, other non-ASCII characters come as \uXXXX escapes.
		StringBuilder json = new StringBuilder();
		foreach (char c in reply.ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			json.Append(c > 127 ? "\\u" + ((int)c).ToString("X4") : c.ToString());
		StandInServers.Send(ctx, code, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json.ToString()));
	}
}
