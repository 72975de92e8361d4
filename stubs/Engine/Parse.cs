// Stand-in for the Parse SDK: the backend is the folder that the setting PARSE_DATA names, one JSON
// file a class (an array of objects) read by queries and written by saves; analytics events are
// appended to Analytics.jsonl there; pushes arrive through the host. Every call fails while the
// device is offline.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseClient
	{
		internal static string applicationId;

		public static void Initialize(string applicationId, string dotnetKey)
		{
			ParseClient.applicationId = applicationId;
		}

		internal static string Folder { get { return Environment.GetEnvironmentVariable("PARSE_DATA") ?? "parse-data"; } }

		internal static string ClassFile(string className)
		{
			if (applicationId == null)
				throw new InvalidOperationException("ParseClient.Initialize has not run");
			if (!Directory.Exists(Folder) || UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
				throw new IOException("The Parse store " + Folder + " cannot be reached");
			return Path.Combine(Folder, className + ".json");
		}

		internal static readonly object storeLock = new object();
		internal static readonly JsonSerializerOptions json = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		internal static readonly JsonSerializerOptions jsonLine = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	}

	public class ParseObject
	{
		readonly string className;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public ParseObject(string className) { this.className = className; }

		public object this[string key]
		{
			get { return values[key]; }
			set { values[key] = value; }
		}

		public bool TryGetValue<T>(string key, out T result)
		{
			object v;
			result = default(T);
			if (!values.TryGetValue(key, out v) || v == null)
				return false;
			if (v is T)
			{
				result = (T)v;
				return true;
			}
			if (v is string || typeof(T) == typeof(string))
				return false;
			try { result = (T)Convert.ChangeType(v, typeof(T)); return true; }
			catch (Exception) { return false; }
		}

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className, int.MaxValue); }

		/// <summary>Appends this object to its class file.</summary>
		public Task SaveAsync()
		{
			return Task.Run(() =>
			{
				lock (ParseClient.storeLock)
				{
					string file = ParseClient.ClassFile(className);
					List<Dictionary<string, object>> rows = File.Exists(file)
						? JsonSerializer.Deserialize<List<Dictionary<string, object>>>(File.ReadAllText(file))
						: new List<Dictionary<string, object>>();
					rows.Add(values);
					File.WriteAllText(file, JsonSerializer.Serialize(rows, ParseClient.json));
				}
			});
		}

		internal static ParseObject FromJson(string className, JsonElement row)
		{
			ParseObject po = new ParseObject(className);
			foreach (JsonProperty p in row.EnumerateObject())
			{
				JsonElement v = p.Value;
				long l;
				po.values[p.Name] = v.ValueKind == JsonValueKind.String ? v.GetString()
					: v.ValueKind == JsonValueKind.Number ? (v.TryGetInt64(out l) ? (object)l : v.GetDouble())
					: v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False ? (object)v.GetBoolean()
					: v.ValueKind == JsonValueKind.Null ? null : v.GetRawText();
			}
			return po;
		}
	}

	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly int limit;

		internal ParseQuery(string className, int limit)
		{
			this.className = className;
			this.limit = limit;
		}

		public ParseQuery<T> Limit(int count) { return new ParseQuery<T>(className, count); }

		/// <summary>Faults when the store can't be reached or read; a class without a file is empty.</summary>
		public Task<IEnumerable<T>> FindAsync()
		{
			Task<IEnumerable<T>> find = Task.Run(() =>
			{
				lock (ParseClient.storeLock)
				{
					string file = ParseClient.ClassFile(className);
					if (!File.Exists(file))
						return Enumerable.Empty<T>();
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
						return doc.RootElement.EnumerateArray().Take(limit)
							.Select(row => (T)ParseObject.FromJson(className, row)).ToList().AsEnumerable();
				}
			});
			// A request in flight, as a WWW is, which a frame may wait for.
			UnityEngine.Engine.network.Add(find.ContinueWith(t => { }));
			return find;
		}
	}

	public static class ParseAnalytics
	{
		public static Task TrackEventAsync(string name) { return TrackEventAsync(name, null); }

		/// <summary>Appends {"event", "dimensions"} as one line of Analytics.jsonl.</summary>
		public static Task TrackEventAsync(string name, IDictionary<string, string> dimensions)
		{
			string line = JsonSerializer.Serialize(new Dictionary<string, object> { { "event", name }, { "dimensions", dimensions } }, ParseClient.jsonLine);
			return Task.Run(() =>
			{
				lock (ParseClient.storeLock)
					File.AppendAllText(ParseClient.ClassFile("Analytics") + "l", line + "\n");
			});
		}
	}

	public class ParsePushNotificationEventArgs : EventArgs
	{
		public IDictionary<string, object> Payload { get; internal set; }
	}

	public static class ParsePush
	{
		public static event EventHandler<ParsePushNotificationEventArgs> ParsePushNotificationReceived;

		/// <summary>The host's hook: a push with this alert text reaches the device.</summary>
		public static void Deliver(string alert)
		{
			if (ParsePushNotificationReceived != null)
				ParsePushNotificationReceived(null, new ParsePushNotificationEventArgs { Payload = new Dictionary<string, object> { { "alert", alert } } });
		}
	}
}
