// Stand-in for NGUI, the UI library the scripts are written against: widgets that hold their
// state, buttons and event delegates, tweens that play and finish, lists laid out in a column,
// popup lists, localization languages and NGUITools.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha { get { return color.a; } set { color.a = value; } }

	/// <summary>Bottom-left, top-left, top-right, bottom-right, around the widget's centre.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			float w = width / 2f, h = height / 2f;
			return new Vector3[] { transform.TransformPoint(-w, -h, 0), transform.TransformPoint(-w, h, 0),
				transform.TransformPoint(w, h, 0), transform.TransformPoint(w, -h, 0) };
		}
	}

	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1;
	public bool invert;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	public override void MakePixelPerfect()
	{
		if (mainTexture != null)
		{
			width = mainTexture.width;
			height = mainTexture.height;
		}
	}
}

public class UIPanel : MonoBehaviour
{
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();
	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

public class UICamera : MonoBehaviour
{
	static List<UICamera> list = new List<UICamera>();
	public static Camera mainCamera { get { return list.Count > 0 ? list[0].GetComponent<Camera>() : null; } }
	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }
	public State state;
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	bool disabled;

	public bool isEnabled
	{
		get { return enabled && !disabled; }
		// In this stub only a flag and the colour state change, whereas NGUI's button turns its
		// collider on or off.
		set { disabled = !value; state = value ? State.Normal : State.Disabled; }
	}

	protected virtual void OnClick()
	{
		if (!isEnabled)
			return;
		UIButton prev = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = prev; }
	}
}

public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	Callback callback;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public EventDelegate(Callback call) { callback = call; }

	public void Execute()
	{
		if (callback != null)
			callback();
		else if (target != null)
			Engine.Invoke(target, methodName);
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
			d.Execute();
	}

	public static void Add(List<EventDelegate> list, Callback call) { Add(list, new EventDelegate(call)); }

	public static void Add(List<EventDelegate> list, EventDelegate ed)
	{
		if (!list.Contains(ed))
			list.Add(ed);
	}

	public override bool Equals(object o)
	{
		EventDelegate other = o as EventDelegate;
		if (other == null)
			return false;
		return callback != null ? callback.Equals(other.callback)
			: other.callback == null && (object)target == other.target && methodName == other.methodName;
	}

	public override int GetHashCode() { return methodName == null ? 0 : methodName.GetHashCode(); }

	/// <summary>The same call on the clone's object, for Instantiate.</summary>
	public EventDelegate CloneFor(Dictionary<object, object> map)
	{
		object mapped;
		if (callback != null)
			return map.TryGetValue(callback.Target ?? this, out mapped)
				? new EventDelegate((Callback)Delegate.CreateDelegate(typeof(Callback), mapped, callback.Method)) : this;
		return new EventDelegate(map.TryGetValue(target ?? (object)this, out mapped) ? (MonoBehaviour)mapped : target, methodName);
	}
}

public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public float duration = 1;
	public float delay;
	public int tweenGroup;
	[NonSerialized] float factor;
	[NonSerialized] bool begun;
	[NonSerialized] float startAt;

	protected abstract void OnUpdate(float f);

	/// <summary>
	/// This stub advances the factor linearly and stops after one pass, whereas NGUI's tweener also
	/// shapes it with its animation curve and can loop or ping-pong.
	/// </summary>
	void Update()
	{
		if (!begun)
		{
			begun = true;
			startAt = Time.time - Time.deltaTime + delay;
		}
		if (Time.time < startAt)
			return;
		factor = duration > 0 ? Mathf.Clamp01(factor + Time.deltaTime / duration) : 1;
		OnUpdate(factor);
		if (factor >= 1)
		{
			enabled = false;
			UITweener prev = current;
			current = this;
			try { EventDelegate.Execute(onFinished); }
			finally { current = prev; }
		}
	}

	public void ResetToBeginning()
	{
		begun = false;
		factor = 0;
		OnUpdate(0);
	}

	public void PlayForward() { enabled = true; }

	public void RemoveOnFinished(EventDelegate ed) { onFinished.Remove(ed); }

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
		comp.begun = false;
		comp.factor = 0;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1;
	public float to = 1;

	public float value
	{
		get { return GetComponent<UIWidget>().alpha; }
		set { GetComponent<UIWidget>().alpha = value; }
	}

	protected override void OnUpdate(float f) { value = Mathf.Lerp(from, to, f); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	protected override void OnUpdate(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	protected override void OnUpdate(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}

public class UIScrollView : MonoBehaviour
{
	/// <summary>
	/// In this stub this does nothing, whereas NGUI's scroll view moves its content back to its
	/// starting position.
	/// </summary>
	public void ResetPosition() { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIStretch : MonoBehaviour
{
	public GameObject container;
}

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 60;

	/// <summary>Lays the children out in a column, each a widget's height (or a cell) below the last.</summary>
	public virtual void Reposition()
	{
		float y = 0;
		foreach (Transform child in transform)
		{
			child.localPosition = new Vector3(0, -y, 0);
			UIWidget w = child.GetComponentInChildren<UIWidget>();
			y += w != null && this is UITable ? w.height : cellHeight;
		}
	}
}

public class UITable : UIGrid
{
	public delegate void OnReposition();
	public OnReposition onReposition;

	public override void Reposition()
	{
		base.Reposition();
		if (onReposition != null)
			onReposition();
	}
}

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string selected;

	public string value
	{
		get { return selected; }
		set
		{
			if (selected == value)
				return;
			selected = value;
			UIPopupList prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}
}

/// <summary>Languages are the header row of the text asset "Localization" after its KEY column.</summary>
public static class Localization
{
	static string lang;

	public static string[] knownLanguages
	{
		get
		{
			TextAsset asset = Resources.Load("Localization") as TextAsset;
			return asset == null ? null : asset.text.Split('\n')[0].Trim().Split(',').Skip(1).ToArray();
		}
	}

	public static string language
	{
		get { return lang ?? PlayerPrefs.GetString("Language", knownLanguages[0]); }
		set
		{
			if (knownLanguages.Contains(value))
			{
				lang = value;
				PlayerPrefs.SetString("Language", value);
			}
		}
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject("GameObject");
		Attach(go, parent);
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		go.name = prefab.name;
		Attach(go, parent);
		return go;
	}

	static void Attach(GameObject go, GameObject parent)
	{
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static void AddWidgetCollider(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null)
			box.size = new Vector3(w.width, w.height, 0);
	}
}
