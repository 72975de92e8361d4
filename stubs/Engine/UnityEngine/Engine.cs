// Stand-in for the Unity player's loop: scenes and prefabs registered by the host, the frame loop
// (Start, Update, coroutines, LateUpdate, end of frame, deferred destroys, level loads) and the
// activation messages (Awake, OnEnable, OnDisable, OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Task> network = new List<Task>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingLevel;
		static int loading;
		internal static int frame;

		/// <summary>Where the device's visible output (OpenURL) goes.</summary>
		public static TextWriter Out = Console.Out;
		/// <summary>When set, each frame first waits for the HTTP requests in flight.</summary>
		public static bool WaitForNetwork;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Runs build with Awake held back, then awakens what it made, as a scene load does.</summary>
		public static void Build(Action build)
		{
			loading++;
			try { build(); }
			finally { loading--; }
			foreach (GameObject go in roots.ToList())
				Awaken(go);
		}

		/// <summary>Makes go an asset that Resources.Load finds by name; it never runs.</summary>
		public static GameObject RegisterPrefab(string name, GameObject go)
		{
			MakeAsset(go);
			prefabs[name] = go;
			return go;
		}

		public static GameObject MakeAsset(GameObject go)
		{
			go.transform.parent = null;
			roots.Remove(go);
			go.isAsset = true;
			return go;
		}

		public static void LoadLevel(string name)
		{
			foreach (GameObject go in roots.ToList())
				if (!go.keepOnLoad)
					DestroyNow(go);
			Build(scenes[name]);
		}

		internal static void RequestLevel(string name) { pendingLevel = name; }

		public static void Step(float dt)
		{
			if (WaitForNetwork)
				Task.WaitAll(network.ToArray(), 10000);
			network.RemoveAll(t => t.IsCompleted);
			Time.deltaTime = dt;
			Time.time += dt;
			frame++;
			Input.BeginFrame();
			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour b in live)
				if (!b.started && Runs(b))
				{
					b.started = true;
					Call(b, "Start");
				}
			foreach (MonoBehaviour b in live)
				if (Runs(b))
					Call(b, "Update");
			ResumeAll(false);
			foreach (MonoBehaviour b in live)
				if (Runs(b))
					Call(b, "LateUpdate");
			ResumeAll(true);
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			Input.EndFrame();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevel(level);
			}
		}

		static bool Runs(MonoBehaviour b) { return b.enabledFlag && b.awoken && b.go.activeInHierarchy; }

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in AllLive())
				if (go.activeInHierarchy)
					list.AddRange(go.components.OfType<MonoBehaviour>());
			return list;
		}

		/// <summary>Every object of the scene, active or not, parents before children.</summary>
		public static IEnumerable<GameObject> AllLive()
		{
			return roots.ToList().SelectMany(Tree);
		}

		internal static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToList())
				foreach (GameObject g in Tree(child.go))
					yield return g;
		}

		public static IEnumerable<GameObject> Roots { get { return roots.ToList(); } }
		public static IEnumerable<GameObject> Children(GameObject go) { return go.transform.children.Select(t => t.go).ToList(); }

		static void DestroyNow(Object o)
		{
			if (o.destroyed || !(o is GameObject || o is Component))
			{
				o.destroyed = true;	// an asset, such as a texture, is only marked
				return;
			}
			GameObject go = o as GameObject;
			if (go == null)
			{
				Component c = (Component)o;
				if (c is Behaviour && ((Behaviour)c).onEnableCalled)
					SetEnabledState((Behaviour)c, false);
				// A destroyed component gets OnDisable here but no OnDestroy, and its coroutines
				// keep running, unlike Unity, which calls OnDestroy on an awoken MonoBehaviour and
				// stops its coroutines.
				c.destroyed = true;
				c.go.components.Remove(c);
				return;
			}
			foreach (GameObject g in Tree(go).Reverse())
			{
				if (g.activeInHierarchy)
					Deactivate(g);
				foreach (Component c in g.components)
				{
					if (c.awoken)
						Call(c, "OnDestroy");
					c.destroyed = true;
				}
				g.destroyed = true;
			}
			if (go.transform.parentTf != null)
				go.transform.parentTf.children.Remove(go.transform);
			roots.Remove(go);
		}

		/// <summary>Awake and OnEnable for everything active under go that has not had them.</summary>
		internal static void Awaken(GameObject go)
		{
			if (loading > 0 || !go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToList())
				AwakenComponent(c);
			foreach (Transform child in go.transform.children.ToList())
				Awaken(child.go);
		}

		internal static void AwakenComponent(Component c)
		{
			if (loading > 0 || !c.go.activeInHierarchy)
				return;
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.enabledFlag && !b.onEnableCalled && b.go.activeInHierarchy)
				SetEnabledState(b, true);
		}

		internal static void SetEnabledState(Behaviour b, bool on)
		{
			if (b.onEnableCalled == on)
				return;
			b.onEnableCalled = on;
			Call(b, on ? "OnEnable" : "OnDisable");
		}

		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now && !wasActive)
				Awaken(go);
			else if (!now && wasActive)
				Deactivate(go);
		}

		static void Deactivate(GameObject go)
		{
			foreach (GameObject g in Tree(go))
				foreach (Component c in g.components.ToList())
				{
					Behaviour b = c as Behaviour;
					if (b != null && b.onEnableCalled)
						SetEnabledState(b, false);
					foreach (Coroutine co in coroutines)
						if (co.owner == (object)c)
							co.done = true;
				}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
				methods[key] = m;
			}
			return m;
		}

		/// <summary>Calls the named method, public or not, as Unity's messages and NGUI's delegates do.</summary>
		public static void Invoke(object target, string methodName)
		{
			MethodInfo m = FindMethod(target.GetType(), methodName);
			if (m == null)
				Debug.LogError("No method " + methodName + " on " + target);
			else
				Call(target, m);
		}

		static void Call(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m != null)
				Call(c, m);
		}

		internal static object Call(object target, MethodInfo m)
		{
			try
			{
				object result = m.Invoke(target, null);
				IEnumerator routine = result as IEnumerator;
				if (routine != null && target is MonoBehaviour)
					((MonoBehaviour)target).StartCoroutine(routine);
				return result;
			}
			catch (TargetInvocationException e)
			{
				Fail(e.InnerException);
				return null;
			}
		}

		/// <summary>An exception thrown by a script is logged, as Unity does, and the frame goes on.</summary>
		internal static void Fail(Exception e)
		{
			Debug.LogError(e.ToString());
		}

		static void ResumeAll(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || co.yieldFrame == frame && !endOfFrame)
					continue;
				object wait = co.routine.Current;
				// Only WaitForEndOfFrame, WaitForSeconds and WWW hold a coroutine back; any other
				// yielded value, such as the Coroutine of a nested StartCoroutine, resumes it on
				// the next frame, unlike Unity, which waits for the nested coroutine to finish.
				bool ready = endOfFrame ? wait is WaitForEndOfFrame : !(wait is WaitForEndOfFrame)
					&& (!(wait is WaitForSeconds) || Time.time >= co.resumeAt)
					&& (!(wait is WWW) || ((WWW)wait).isDone);
				if (ready)
					Resume(co);
			}
			coroutines.RemoveAll(co => co.done);
		}

		internal static void Resume(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext())
				{
					co.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				co.done = true;
				Fail(e);
				return;
			}
			co.yieldFrame = frame;
			WaitForSeconds wfs = co.routine.Current as WaitForSeconds;
			if (wfs != null)
				co.resumeAt = Time.time + wfs.seconds;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int yieldFrame;
		internal float resumeAt;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
