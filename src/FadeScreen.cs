/*
 * Fades a persistent full-screen sprite into or out of black using tweens and coroutines, then
 * runs a callback once. FadeIn sets the start alpha, optionally holds, and tweens to 0 before
 * calling Remove. FadeOut waits, tweens from 0 to 1, and then FadeOutComplete either holds black
 * for holdSeconds or calls Remove directly. finishedCallback and holdSeconds are shared by both
 * paths, so starting a new fade replaces the pending callback.
 */
using System.Collections;
using UnityEngine;

public class FadeScreen : MonoBehaviour
{
	public UISprite bkgnd;
	protected FinishedCallback finishedCallback;
	protected float holdSeconds;

	private void Awake ()
	{
		Object.DontDestroyOnLoad (gameObject);
	}

	public void SetBlackScreen (bool set)
	{
		bkgnd.alpha = set ? 1f : 0f;
	}

	public void FadeIn (float holdBlackSeconds, float fadeInSeconds, FinishedCallback cb)
	{
		FadeIn (1f, holdBlackSeconds, fadeInSeconds, cb);
	}

	//if used to fade in, pass startAlpha=1.
	public void FadeIn (float startAlpha, float holdBlackSeconds, float fadeInSeconds, FinishedCallback cb)
	{
		finishedCallback = cb;
		StartCoroutine (HoldThenFadeIn (startAlpha, holdBlackSeconds, fadeInSeconds));
	}

	protected IEnumerator HoldThenFadeIn (float startAlpha, float holdBlackSeconds, float fadeInSeconds)
	{
		bkgnd.alpha = startAlpha;
		// A hold of zero or less starts the tween on the same frame.
		if (holdBlackSeconds > 0f)
		{
			yield return new WaitForSeconds (holdBlackSeconds);
		}
		TweenAlpha ta = TweenAlpha.Begin (bkgnd.gameObject, fadeInSeconds, 0f);//tween alpha from startAlpha to 0 in fadeInSeconds;
		ta.from = startAlpha;//ensure chaining tweenings tweens from the proper value
		ta.to = 0f;
		EventDelegate.Add (ta.onFinished, Remove);
	}

	public void FadeOut (float delay, float fadeOutSeconds, float holdBlackSeconds, FinishedCallback cb)
	{
		finishedCallback = cb;
		this.holdSeconds = holdBlackSeconds;
		StartCoroutine (HoldThenFadeOut (delay, fadeOutSeconds));
	}

	protected IEnumerator HoldThenFadeOut (float delay, float fadeOutSeconds)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds (delay);
		}
		TweenAlpha ta = TweenAlpha.Begin (bkgnd.gameObject, fadeOutSeconds, 1f);//tween alpha from 0 to 1 in fadeOutSeconds
		ta.from = 0f;//ensure chaining tweenings tweens from the proper value
		EventDelegate.Add (ta.onFinished, FadeOutComplete);
	}

	public void FadeOutComplete ()
	{
		UITweener.current.RemoveOnFinished (new EventDelegate (FadeOutComplete)); //this callback is good only once. so, remove it
		if (holdSeconds > 0f)
		{
			StartCoroutine (HoldThenRemove (holdSeconds));
		}
		else
		{
            Remove();
        }
	}

	protected IEnumerator HoldThenRemove (float delay)
	{
		yield return new WaitForSeconds (delay);
		Remove ();
	}

	protected void Remove ()
	{
		// When Remove runs as a tween's finish handler, this detaches it so that tween won't call
		// it again. The check skips this step for calls made outside a finish notification.
		if (UITweener.current != null)
		{
			UITweener.current.RemoveOnFinished (new EventDelegate (Remove));
		}
		// Alpha always ends at 0. For example, FadeOut(0, 1, 2, cb) turns black over 1s, holds for
		// 2s, then clears the screen and calls cb.
		bkgnd.alpha = 0f;
		if (finishedCallback != null)
		{
			finishedCallback ();
			finishedCallback = null;
		}
	}

	public delegate void FinishedCallback ();
}
