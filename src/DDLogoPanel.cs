using System.Collections;
using UnityEngine;

/// <summary>
/// The main scene's intro: fades in from black, holds, then lets MainMenu show its buttons. With
/// skipAll, set when returning from the game, it hides at once.
/// </summary>
public class DDLogoPanel : MonoBehaviour
{
	public static bool skipAll = false;

	public float fadeInSecs = 0.7f;
	public float holdSecs = 1.5f;

	IEnumerator Start()
	{
		if (!skipAll)
		{
			JovianUtils.FadeIn(0.0f, fadeInSecs);
			yield return new WaitForSeconds(fadeInSecs + holdSecs);
			MainMenu.Instance.OnInitialAnimDone();
		}
		NGUITools.SetActive(gameObject, false);
	}
}
