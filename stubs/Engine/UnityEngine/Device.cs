// Stand-in for the device side of UnityEngine: Time, Screen, Input, Application, Debug, PlayerPrefs,
// Resources and the attributes and enums the scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
		public static float time;
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		const int LONG_SIDE = 1136, SHORT_SIDE = 640;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait = true;
		public static bool autorotateToPortraitUpsideDown = true;
		public static bool autorotateToLandscapeLeft = true;
		public static bool autorotateToLandscapeRight = true;

		static bool Landscape { get { return orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight; } }
		/// <summary>
		/// The size is fixed at 1136 by 640, swapped only by orientation, unlike Unity, which
		/// reports the device's real resolution.
		/// </summary>
		public static int width { get { return Landscape ? LONG_SIDE : SHORT_SIDE; } }
		public static int height { get { return Landscape ? SHORT_SIDE : LONG_SIDE; } }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static List<KeyCode> sent = new List<KeyCode>();
		static List<KeyCode> up = new List<KeyCode>();

		/// <summary>The host's hook: the key is released during the next frame.</summary>
		public static void SendKeyUp(KeyCode key) { sent.Add(key); }

		internal static void BeginFrame()
		{
			up.AddRange(sent);
			sent.Clear();
		}

		internal static void EndFrame() { up.Clear(); }

		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		/// <summary>
		/// No input ever arrives here: there are no touches and the mouse position is zero, unlike
		/// Unity, which reports the device's touches and pointer.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
	}

	public enum RuntimePlatform { IPhonePlayer, Android }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>
		/// Always Android in this stub, whatever machine runs it, unlike Unity, which reports the
		/// platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>The host turns it off with "offline on".</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The device's browser: the URL is printed.</summary>
		public static void OpenURL(string url) { Engine.Out.WriteLine("OpenURL " + url); }

		/// <summary>As in Unity, the level loads at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	/// <summary>Kept in memory and, where UNITY_PLAYERPREFS names a file, saved there on each change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
				{
					string file = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
					prefs = file != null && File.Exists(file)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
						: new Dictionary<string, string>();
				}
				return prefs;
			}
		}

		static void Set(string key, string value)
		{
			Prefs[key] = value;
			string file = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
			if (file != null)
				File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}

		static string Get(string key) { string v; return Prefs.TryGetValue(key, out v) ? v : null; }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R")); }
		public static string GetString(string key) { return Get(key) ?? string.Empty; }
		public static string GetString(string key, string def) { return Get(key) ?? def; }
		public static int GetInt(string key, int def) { int v; return int.TryParse(Get(key), out v) ? v : def; }
		public static float GetFloat(string key, float def) { float v; return float.TryParse(Get(key), out v) ? v : def; }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>A prefab that the host registered, else a text asset from Resources/.</summary>
		public static Object Load(string path)
		{
			GameObject prefab;
			if (Engine.prefabs.TryGetValue(path, out prefab))
				return prefab;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The required type is ignored, so adding the script adds nothing else, unlike Unity,
		/// which also adds the component it requires.
		/// </summary>
		public RequireComponent(Type type) { }
	}
}
