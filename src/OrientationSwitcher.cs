using System.Collections;
using UnityEngine;

/// <summary>
/// Runs in its own scene between the app and the game: turns the screen, then loads loadScene.
/// Both statics are set by whoever loads this scene.
/// </summary>
public class OrientationSwitcher : MonoBehaviour
{
	public static bool goLandscape = false;
	public static string loadScene = "Main";

	IEnumerator Start()
	{
		Screen.orientation = goLandscape ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
		// The turn takes effect over a frame before the next scene is built for it.
		yield return null;
		Application.LoadLevel(loadScene);
	}
}
