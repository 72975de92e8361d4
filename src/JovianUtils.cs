/*
 * Static helpers shared across scenes: a music volume cached from PlayerPrefs, a loading popup,
 * and a fade screen that handles black-screen, fade-in, fade-out and tint calls. Both screens are
 * created on first use from Resources prefabs and parented under the first UIRoot, so a UIRoot
 * must exist before these calls. The static fields keep the instances between calls, and a screen
 * is created again once Unity reports it destroyed.
 */
using UnityEngine;

public class JovianUtils : MonoBehaviour {
	/// <summary>
	/// -1 means the value has not been loaded yet; the first MusicVolume read replaces it with the
	/// stored value, which defaults to 1.0.
	/// </summary>
	protected static float musicVolume = -1;
	public static float MusicVolume {
		get {
			if (musicVolume==-1) {
				musicVolume = PlayerPrefs.GetFloat("MusicVol", 1.0f);
			}
			return musicVolume;
		}
		set {
			if (musicVolume!=value) {
				musicVolume = value;
				PlayerPrefs.SetFloat("MusicVol", value);
			}
		}
	}

	/// <summary>
	/// Visibility is tracked apart from the object, so a repeated show or hide is ignored.
	/// </summary>
	protected static bool loadingPopupActive = false;
	protected static GameObject loadingPopup;

	public static void ShowLoadingPopup(bool show) {
		if (show) {
			if (!loadingPopupActive) {
				if (loadingPopup == null) {
					loadingPopup = (GameObject)Instantiate(Resources.Load("__LoadingPopup"));
					UIRoot root = UIRoot.list[0];
					GameObject rootgo = root.gameObject;
					loadingPopup.transform.parent = rootgo.transform;
					loadingPopup.transform.localPosition = new Vector3(0, 0, -500);
					loadingPopup.transform.localScale = Vector3.one;
				}
				NGUITools.SetActive(loadingPopup, true);
				loadingPopupActive = true;
			}
		} else {
			if (loadingPopupActive) {
				NGUITools.SetActive(loadingPopup, false);
				loadingPopupActive = false;
			}
		}
	}

	protected static GameObject fadeScreen;
	protected static void EnsureFadeScreen() {
		if (fadeScreen == null) {
			fadeScreen = (GameObject)Instantiate(Resources.Load("__FadeScreen"));
		}
		// The screen is re-parented on every call, not only when it is created, so it follows
		// whichever UIRoot the current scene has.
		fadeScreen.transform.parent = UIRoot.list[0].gameObject.transform;
	}

	public static void BlackScreen(bool black) {
		EnsureFadeScreen();
		NGUITools.SetActive(fadeScreen, black);
		fadeScreen.GetComponent<FadeScreen>().SetBlackScreen(black);
	}

	public static void FadeIn(float startAlpha, float holdBlackSeconds, float fadeInSeconds, FadeScreen.FinishedCallback cb) {
		EnsureFadeScreen();
		NGUITools.SetActive(fadeScreen, true);
		fadeScreen.GetComponent<FadeScreen>().FadeIn(startAlpha, holdBlackSeconds, fadeInSeconds, cb);
	}

	/// <summary>
	/// Passing null selects the overload below, not the startAlpha one, because null cannot convert
	/// to float.
	/// </summary>
	public static void FadeIn(float holdBlackSeconds, float fadeInSeconds) {
		FadeIn(holdBlackSeconds, fadeInSeconds, null);
	}

	public static void FadeIn(float holdBlackSeconds, float fadeInSeconds, FadeScreen.FinishedCallback cb) {
		EnsureFadeScreen();
		NGUITools.SetActive(fadeScreen, true);
		fadeScreen.GetComponent<FadeScreen>().FadeIn(holdBlackSeconds, fadeInSeconds, cb);
	}

	public static void FadeOut(float delay, float fadeOutSeconds, float holdBlackSeconds) {
		FadeOut(delay, fadeOutSeconds, holdBlackSeconds, null);
	}

	public static void FadeOut(float delay, float fadeOutSeconds, float holdBlackSeconds, FadeScreen.FinishedCallback cb) {
		EnsureFadeScreen();
		NGUITools.SetActive(fadeScreen, true);
		fadeScreen.GetComponent<FadeScreen>().FadeOut(delay, fadeOutSeconds, holdBlackSeconds, cb);
	}

	public static void SetSolidColor(Color c) {
		EnsureFadeScreen();
		// Only recolours the first UISprite under the fade screen and leaves it inactive, so the
		// tint shows once BlackScreen or a fade activates the screen.
		UISprite background = fadeScreen.GetComponentInChildren<UISprite>();
		background.color = c;
	}
}
