// Stand-in for UnityEngine's object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour): a plain object tree with components, activation and messages, run by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objName;

		public virtual string name { get { return objName; } set { objName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone = Cloner.CloneTree(source, null, map);
			Cloner.CopyFields(map);
			clone.name = source.name + "(Clone)";
			Engine.Awaken(clone);
			return (Object)map[original];
		}

		public static void Destroy(Object o)
		{
			if (o != null)
				Engine.pendingDestroy.Add(o);
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			go.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.AllLive())
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && go.activeInHierarchy)
						return c;
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelfFlag = true;
		[NonSerialized] internal bool keepOnLoad;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] Transform tf;
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			tf = new Transform();
			tf.go = this;
			components.Add(tf);
			Engine.roots.Add(this);
		}

		public Transform transform { get { return tf; } }
		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelfFlag || destroyed)
					return false;
				Transform p = tf.parentTf;
				return p == null ? !isAsset : p.go.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfFlag)
				return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			Engine.ActivationChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.go = this;
			components.Add(c);
			if (activeInHierarchy)
				Engine.AwakenComponent(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T[] GetComponents<T>() where T : class { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() where T : class { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = new List<T>();
			// Inactive objects are searched too, unlike Unity, whose GetComponentsInChildren and
			// GetComponentInChildren skip inactive objects unless includeInactive is passed.
			foreach (GameObject go in Engine.Tree(this))
				found.AddRange(go.GetComponents<T>());
			return found.ToArray();
		}

		public T GetComponentInParent<T>() where T : class
		{
			for (Transform t = tf; t != null; t = t.parentTf)
			{
				T c = t.go.GetComponent<T>();
				if (c != null)
					return c;
			}
			return null;
		}

		/// <summary>Calls the named method, public or not, on every component that has it.</summary>
		public void SendMessage(string methodName)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MethodInfo m = Engine.FindMethod(c.GetType(), methodName);
				if (m != null)
				{
					received = true;
					Engine.Call(c, m);
				}
			}
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal bool awoken;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public AudioSource audio { get { return go.audio; } }
		public Renderer renderer { get { return go.renderer; } }

		public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : class { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : class { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return go.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() where T : class { return go.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		[NonSerialized] internal bool onEnableCalled;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
					return;
				enabledFlag = value;
				if (go.activeInHierarchy && awoken)
					Engine.SetEnabledState(this, value);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because " + name + " is inactive");
				return null;
			}
			Coroutine co = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(co);
			Engine.Resume(co);
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Engine.coroutines)
				if (co.owner == (object)this)
					co.done = true;
		}
	}

	public sealed class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentTf;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTf; }
			set
			{
				if (value == parentTf)
					return;
				bool was = go.activeInHierarchy;
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				if (parentTf != null)
					parentTf.children.Remove(this);
				else
					Engine.roots.Remove(go);
				parentTf = value;
				if (value != null)
					value.children.Add(this);
				else
					Engine.roots.Add(go);
				position = pos;
				rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				Engine.ActivationChanged(go, was);
			}
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Vector3 position
		{
			get { return parentTf == null ? localPosition : parentTf.TransformPoint(localPosition); }
			set { localPosition = parentTf == null ? value : parentTf.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTf == null ? localRotation : parentTf.rotation * localRotation; }
			set { localRotation = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentTf == null ? localScale : Vector3.Scale(parentTf.lossyScale, localScale); }
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		/// <summary>
		/// Only direct children are matched by exact name, unlike Unity's Find, which also follows
		/// a path such as "a/b" down the hierarchy.
		/// </summary>
		public Transform Find(string childName) { return children.FirstOrDefault(c => c.name == childName); }
		public Transform FindChild(string childName) { return Find(childName); }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }
		public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - position); }
	}

	/// <summary>Clones a tree of objects as Instantiate does and re-points references inside it.</summary>
	static class Cloner
	{
		internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject clone = new GameObject(source.name);
			map[source] = clone;
			clone.layer = source.layer;
			clone.tag = source.tag;
			clone.activeSelfFlag = source.activeSelfFlag;
			Transform st = source.transform, ct = clone.transform;
			map[st] = ct;
			if (parent != null)
			{
				Engine.roots.Remove(clone);
				ct.parentTf = parent;
				parent.children.Add(ct);
				ct.localPosition = st.localPosition;
				ct.localRotation = st.localRotation;
				ct.localScale = st.localScale;
			}
			else
			{
				ct.localPosition = st.position;
				ct.localRotation = st.rotation;
				ct.localScale = st.lossyScale;
			}
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType());
				cc.go = clone;
				clone.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in st.children)
				CloneTree(child.go, ct, map);
			return clone;
		}

		/// <summary>Copies public fields and the engine's own fields, as Unity copies serialized state.</summary>
		internal static void CopyFields(Dictionary<object, object> map)
		{
			foreach (KeyValuePair<object, object> pair in map.ToList())
			{
				if (!(pair.Key is Component) || pair.Key is Transform)
					continue;
				for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						// Private fields of scripts are never copied, even those marked
						// [SerializeField], and public fields of any type are, such as a
						// Dictionary. Unity copies [SerializeField] fields and gives the clone an
						// unserializable field's initial value, not the original's.
						bool serialized = f.IsPublic || t.Assembly == typeof(Object).Assembly;
						if (serialized && !f.IsNotSerialized && !f.IsInitOnly)
							f.SetValue(pair.Value, Copy(f.GetValue(pair.Key), map));
					}
				}
			}
		}

		static object Copy(object value, Dictionary<object, object> map)
		{
			object mapped;
			if (value == null)
				return null;
			if (value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			EventDelegate ed = value as EventDelegate;
			if (ed != null)
				return ed.CloneFor(map);
			Array arr = value as Array;
			if (arr != null)
			{
				Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++)
					copy.SetValue(Copy(arr.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(Copy(item, map));
				return copy;
			}
			// Any other value, such as an instance of a serializable class or a Dictionary, is
			// shared with the original, unlike Unity, which gives the clone its own copy of
			// serialized class fields.
			return value;
		}
	}
}
