// Test helper: drives the app as a user does, through the host's scenes and typed commands, with
// the frames stepped faster than real time, against the stand-in servers on free loopback ports.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class App
{
	static readonly Dictionary<FieldInfo, object> initial = Snapshot();
	static readonly int[] ports = Enumerable.Range(0, 7).Select(i => FreePort()).ToArray();
	static readonly StandInServers servers = StandInServers.Start(ports[0], ports[1], ports.Skip(2).ToArray());

	public readonly StringWriter Output = new StringWriter();
	public readonly string Store = Path.Combine(Path.GetTempPath(), "parse-tests-" + Environment.ProcessId);
	public readonly Player Player;

	/// <summary>A fresh start of the app: its statics as at launch, a copy of the sample Parse store.</summary>
	public App(bool toMainMenu = true)
	{
		foreach (KeyValuePair<FieldInfo, object> f in initial)
		{
			if (!f.Key.IsInitOnly)
				f.Key.SetValue(null, f.Value);
			if (f.Value is IList || f.Value is IDictionary)
				f.Value.GetType().GetMethod("Clear").Invoke(f.Value, null);
		}
		if (Directory.Exists(Store))
			Directory.Delete(Store, true);
		Directory.CreateDirectory(Store);
		File.Copy(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/parse-data/Venue.json"), Path.Combine(Store, "Venue.json"));
		Environment.SetEnvironmentVariable("PARSE_DATA", Store);
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", null);
		string web = "http://127.0.0.1:" + ports[1] + "/";
		UrlMap.Setting = "https://api.foursquare.com/=http://127.0.0.1:" + ports[0] + "/ https://foursquare.com/=" + web + "foursquare/"
			+ " https://fastly.4sqi.example/=" + web + " https://ss3.4sqi.example/=" + web + " http://www.tourism.example/=" + web
			+ " http://203.0.113.10:8069=http://127.0.0.1:" + ports[2] + " http://203.0.113.11:8337=http://127.0.0.1:" + ports[3]
			+ " http://203.0.113.12:8144=http://127.0.0.1:" + ports[4] + " http://203.0.113.13:8140=http://127.0.0.1:" + ports[5]
			+ " http://203.0.113.10:8149=http://127.0.0.1:" + ports[6];
		Engine.Out = Output;
		Engine.WaitForNetwork = true;
		UnityEngine.Random.seed = 7;
		// The test device writes numbers with a decimal comma.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Player = new Player(false);
		if (toMainMenu)
			Until("LocationsBtn");
	}

	static Dictionary<FieldInfo, object> Snapshot()
	{
		Assembly[] code = { typeof(MainMenu).Assembly, typeof(Engine).Assembly, typeof(Player).Assembly };
		return code.SelectMany(a => a.GetTypes()).Where(t => !t.IsGenericTypeDefinition)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral).ToDictionary(f => f, f => f.GetValue(null));
	}

	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>Runs typed commands, as at the start command's prompt.</summary>
	public App Run(params string[] commands)
	{
		foreach (string c in commands)
			Player.Run(c);
		return this;
	}

	public string Screen { get { return Player.Screen(); } }

	/// <summary>Steps frames until the screen shows text.</summary>
	public App Until(string text, float maxSeconds = 15)
	{
		return Until(() => Screen.Contains(text), "never showed " + text, maxSeconds);
	}

	/// <summary>Steps frames, a little slower than the machine can, until done.</summary>
	public App Until(Func<bool> done, string failure, float maxSeconds = 15)
	{
		for (float t = 0; !done(); t += Player.FRAME_SECS)
		{
			Assert.True(t < maxSeconds, failure + ":\n" + Screen);
			Player.Frame();
			Thread.Sleep(1);
		}
		return this;
	}

	/// <summary>Whether an object of that name is showing.</summary>
	public bool Showing(string name) { return global::Player.Find(name) != null; }

	/// <summary>Waits for an analytics event to reach the Parse store folder.</summary>
	public void Recorded(string eventName, string value = null)
	{
		string file = Path.Combine(Store, "Analytics.jsonl");
		string line = "{\"event\":\"" + eventName + "\",\"dimensions\":" + (value == null ? "null" : "{\"value\":\"" + value + "\"}");
		Until(() => File.Exists(file) && File.ReadAllText(file).Contains(line), "no analytics event " + line);
	}

	/// <summary>The components of that kind on the children of the showing object of that name.</summary>
	public IEnumerable<T> Items<T>(string parent) where T : class
	{
		return Find<Transform>(parent).Cast<Transform>().Select(t => t.GetComponent<T>());
	}

	public T Find<T>(string name) where T : class { return global::Player.Find(name).GetComponent<T>(); }
}
