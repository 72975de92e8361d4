// Stand-in for the Unity player on the phone: starts the first scene, runs the frames at 60 a
// second, takes the user's typed commands (taps, keys, pushes, ...) and prints the screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Parse;
using UnityEngine;

public class Player
{
	public const float FRAME_SECS = 1f / 60f;
	readonly bool realTime;
	readonly Stopwatch clock = Stopwatch.StartNew();
	long frames;
	bool inputSinceFrame;

	/// <summary>realTime paces the frames by the clock; otherwise they run as fast as they can.</summary>
	public Player(bool realTime)
	{
		this.realTime = realTime;
		Scenes.Register();
		Engine.LoadLevel("Logos");
	}

	public void Frame()
	{
		Engine.Step(FRAME_SECS);
		inputSinceFrame = false;
		frames++;
		if (realTime)
		{
			int ahead = (int)(frames * 1000 / 60 - clock.ElapsedMilliseconds);
			if (ahead > 0)
				Thread.Sleep(ahead);
		}
	}

	public void Wait(float seconds)
	{
		for (int i = (int)Math.Round(seconds / FRAME_SECS); i > 0; i--)
			Frame();
	}

	/// <summary>Runs one typed command; false for quit.</summary>
	public bool Run(string line)
	{
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1] : string.Empty;
		string name = arg.Split(' ')[0];
		string rest = arg.Length > name.Length ? arg.Substring(name.Length + 1) : string.Empty;
		// A user's inputs come at least a frame apart.
		bool input = words[0] != "wait" && words[0] != "screen" && words[0] != "quit";
		if (input && inputSinceFrame)
			Frame();
		GameObject go = Find(name);
		UniWebView web;
		switch (words[0])
		{
		case "click":
		case "hold":
			// A button is pressed for a frame, or the time given, and released, which is a tap.
			go = go ?? FindByText(arg);
			UIButton button = go == null ? null : go.GetComponent<UIButton>();
			if (button != null && button.isEnabled)
			{
				button.state = UIButtonColor.State.Pressed;
				Wait(words[0] == "hold" ? float.Parse(rest, CultureInfo.InvariantCulture) : FRAME_SECS);
				button.state = UIButtonColor.State.Normal;
			}
			if (go != null)
				go.SendMessage("OnClick");
			break;
		case "key":
			// The phone's back key reaches a shown web view as Android's key code 4, and the app.
			web = ShownWebView();
			if (web != null)
				web.ReceiveKeyCode(4);
			Input.SendKeyUp((KeyCode)Enum.Parse(typeof(KeyCode), arg));
			break;
		case "choose":
			if (go != null)
				go.GetComponent<UIPopupList>().value = rest;
			break;
		case "link":
			web = ShownWebView();
			if (web != null)
				web.Load(arg);
			break;
		case "push":
			ParsePush.Deliver(arg);
			break;
		case "offline":
			Application.internetReachability = arg == "on" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
			break;
		case "send":
			go = Engine.AllLive().LastOrDefault(g => g.name == name);
			if (go != null)
				go.SendMessage(rest);
			break;
		case "wait":
			Wait(float.Parse(arg, CultureInfo.InvariantCulture));
			break;
		case "screen":
			Engine.Out.Write(Screen());
			break;
		case "quit":
			return false;
		default:
			Engine.Out.WriteLine("unknown command: " + line);
			return true;
		}
		if (go == null && (words[0] == "click" || words[0] == "hold" || words[0] == "choose" || words[0] == "send"))
			Engine.Out.WriteLine("nothing named " + name + " is showing");
		inputSinceFrame = input;
		return true;
	}

	static IEnumerable<GameObject> Showing()
	{
		return Engine.AllLive().Where(g => g.activeInHierarchy);
	}

	/// <summary>The showing object of that name, the one drawn last when there are several.</summary>
	public static GameObject Find(string name)
	{
		return Showing().LastOrDefault(g => g.name == name);
	}

	/// <summary>The showing button that carries a label with this text.</summary>
	static GameObject FindByText(string text)
	{
		return Showing().LastOrDefault(g => g.GetComponent<UIButton>() != null
			&& g.GetComponentsInChildren<UILabel>().Any(l => l.text == text));
	}

	static UniWebView ShownWebView()
	{
		return Showing().Select(g => g.GetComponent<UniWebView>()).LastOrDefault(w => w != null && w.visible);
	}

	/// <summary>The showing objects as an indented tree, with what each shows.</summary>
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject root in Engine.Roots)
			Print(sb, root, 0);
		return sb.ToString();
	}

	static void Print(StringBuilder sb, GameObject go, int depth)
	{
		if (!go.activeSelf)
			return;
		sb.Append(new string(' ', depth * 2)).Append(go.name);
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is UILabel)
				sb.Append(" \"").Append((((UILabel)c).text ?? string.Empty).Replace("\n", " | ")).Append('"');
			else if (c is UISprite)
				sb.Append(" [").Append(((UISprite)c).spriteName).Append(']');
			if (c is UIWidget && ((UIWidget)c).alpha <= 0)
				sb.Append(" (clear)");
			if (c is UITexture && ((UITexture)c).mainTexture != null)
				sb.Append(" [texture ").Append(((UITexture)c).width).Append('x').Append(((UITexture)c).height).Append(']');
			else if (c is UIButton && !((UIButton)c).isEnabled)
				sb.Append(" (disabled)");
			else if (c is UIPopupList)
				sb.Append(" popup ").Append(((UIPopupList)c).value).Append(" of ").Append(string.Join(", ", ((UIPopupList)c).items));
			else if (c is UniWebView && ((UniWebView)c).visible)
				sb.Append(" webview ").Append(((UniWebView)c).currentUrl);
			else if (c is AudioSource && ((AudioSource)c).isPlaying && ((AudioSource)c).clip != null)
				sb.Append(((AudioSource)c).mute ? " muted " : " playing ").Append(((AudioSource)c).clip.name);
		}
		sb.Append('\n');
		foreach (GameObject child in Engine.Children(go))
			Print(sb, child, depth + 1);
	}
}
