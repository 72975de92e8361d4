// Stand-in for the Unity editor's scenes and prefabs: the helpers that build them in code, each
// object with the components and inspector wiring that the scripts read.
using UnityEngine;

public static class Build
{
	public static GameObject Go(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
	{
		return Go(parent, name, active).AddComponent<T>();
	}

	public static UILabel Label(GameObject parent, string name, string text)
	{
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	public static UISprite Sprite(GameObject parent, string name, string spriteName)
	{
		UISprite sprite = Add<UISprite>(parent, name);
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>A button whose onClick calls target's method, with a label when text is given.</summary>
	public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method, string text = null)
	{
		UIButton button = Add<UIButton>(parent, name);
		button.gameObject.AddComponent<BoxCollider>();
		if (target != null)
			button.onClick.Add(new EventDelegate(target, method));
		if (text != null)
			Label(button.gameObject, "Label", text);
		return button;
	}

	public static void OnFinished(UITweener tween, MonoBehaviour target, string method)
	{
		tween.onFinished.Add(new EventDelegate(target, method));
	}

	/// <summary>The UI root, sized for the screen's height, with its camera.</summary>
	public static GameObject UIRootWithCamera()
	{
		UIRoot root = Add<UIRoot>(null, "UI Root");
		root.transform.localScale = Vector3.one * (2f / Screen.height);
		Camera cam = Add<Camera>(root.gameObject, "Camera");
		cam.orthographicSize = 1;
		cam.gameObject.AddComponent<UICamera>();
		return root.gameObject;
	}

	/// <summary>A panel with its title and back button, the back button calling the panel's OnBackBtn.</summary>
	public static T Panel<T>(GameObject parent, string name, string title) where T : MonoBehaviour
	{
		T panel = Add<T>(parent, name, false);
		Label(panel.gameObject, "TitleLbl", title);
		Button(panel.gameObject, "BackBtn", panel, "OnBackBtn", "Back");
		return panel;
	}
}
