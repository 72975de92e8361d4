/*
 * Steps through splash logos, then loads the Main scene. Awake holds a black screen while Parse
 * starts, and Start lifts it.
 */
using System.Collections;
using System.Collections.Generic;
using Parse;
using UnityEngine;

public class LogosPanel : MonoBehaviour {
	public UIWidget[] logosToDisplay;
	protected int currIdx = 0;
	public float holdTime = 1.6f;

	private void Awake() {
		JovianUtils.BlackScreen(true);		
		ParseHandler.EnsureParseRunning();
	}
    
	private void Start() {
		JovianUtils.BlackScreen(false);
	}
    
	private void ContinueToMainMenu() {
		JovianUtils.BlackScreen(true);
		Application.LoadLevel("Main");
	}
    
	public void StartNextLogo() {
		// Advances only while a later logo exists. With three logos, calls move 0 to 1 and then 1
		// to 2; the second call starts the final hold, and later calls do nothing.
		if (currIdx < logosToDisplay.Length-1) {
			NGUITools.SetActive(logosToDisplay[currIdx++].gameObject, false);
			NGUITools.SetActive(logosToDisplay[currIdx].gameObject, true);
			if (currIdx >= logosToDisplay.Length-1) {
				StartCoroutine(HoldAtEnd());
			}
		}
	}
    
	protected IEnumerator HoldAtEnd() {
		yield return new WaitForSeconds(holdTime);
		ContinueToMainMenu();
	}
    
	public void FadeOutCurrLogo() {
		TweenAlpha[] alphas = logosToDisplay[currIdx].GetComponents<TweenAlpha>();
        
		foreach (TweenAlpha a in alphas) {
			if (a.tweenGroup==1) {
				a.PlayForward();
			}
		}
	}
}
