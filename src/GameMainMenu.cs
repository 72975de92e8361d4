/*
 * Runs the game scene's menu as a singleton. It switches NGUI panels on and off for play, pause,
 * help, redeem and game over, and tells GameMusic which track to play. The paused flag set by
 * OnPauseGame decides where sub-menus return to. Awake forces landscape autorotation and a black
 * screen. OnReturnToApp fades out and loads the OrientationSwitcher scene aimed at "Main".
 */
using UnityEngine;

public class GameMainMenu : MonoBehaviour
{
	public GamePanel gamePanel;
	public GameHelpPanel helpPanel;
	public GameRedeemPanel redeemPanel;
	public GamePausePanel pausePanel;
	public GameOverPanel gameOverPanel;
	public UIButton toggleMuteBtn;
	public GameMusic musicControl;
	
	public GameObject fadeOutPanel;
	
	protected static GameMainMenu sInstance = null;
	
	protected bool paused = false;
	
	public bool Mute
	{
		set { musicControl.Mute = value; RefreshMuteState(); }
		get { return musicControl.Mute; }
	}	
	
	public static GameMainMenu Instance
	{
		get { return sInstance; }
	}
	
	/// <summary>
	/// Registers the singleton and activates the menu before Start runs. It also overrides the
	/// popup resource for this scene, blacks the screen and limits autorotation to the two
	/// landscape orientations.
	/// </summary>
	void Awake()
	{
		sInstance = this;
		
		NGUITools.SetActive(gameObject, true);
		
		ModalPopup.OverrideModalPopupResource("__DLDModalPopup");

		// Brute force black the screen if returned here
		JovianUtils.SetSolidColor(Color.black);
		JovianUtils.BlackScreen(true);

		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
	}
	
	// Use this for initialization
	void Start ()
	{
		// The game panel starts inactive with its stage hidden; OnPlayBtn activates it.
		gamePanel.HideStage(true);
		NGUITools.SetActive(gamePanel.gameObject, false);
	
		RefreshMuteState();

		JovianUtils.FadeIn(0f, 0.6f);
	}
	
	public void OnExitFadeOutComplete()
	{
		JovianUtils.BlackScreen(true);
		
		OrientationSwitcher.goLandscape = false;
		OrientationSwitcher.loadScene = "Main";
		Application.LoadLevel("OrientationSwitcher");
	}
	
	protected void RefreshMuteState()
	{
		// The mute icon is updated only while the menu is active, so OnQuitGame calls this again
		// after reactivating the menu.
		if (gameObject.activeSelf)
		{
			// When muted the icon shows IconUnmute; when unmuted it shows IconMute.
			toggleMuteBtn.transform.FindChild("Glyphicon").GetComponent<UISprite>().spriteName = Mute ? "IconUnmute" : "IconMute";			
		}
	}

	public void OnPlayBtn()
	{
		NGUITools.SetActive(gamePanel.gameObject, true);
		gamePanel.StartGame();
		NGUITools.SetActive(gameObject, false);
		
		musicControl.SetGameMusic();
	}
	
	public void OnReturnToApp()
	{
		// Clears the override set in Awake before the fade-out leads to another scene.
		ModalPopup.OverrideModalPopupResource(null);
		
		JovianUtils.FadeOut(0f, 1f, 0f, OnExitFadeOutComplete);
	}
	
	public void OnPauseGame()
	{
		paused = true;
		NGUITools.SetActive(pausePanel.gameObject, true);
		pausePanel.OnPanelAboutToShow();
		
		musicControl.SetMenuMusic();
	}
	
	public void OnResumeGame()
	{
		// Does nothing unless OnPauseGame set paused, so a resume without a pause changes nothing.
		if (paused)
		{
			paused = false;
			NGUITools.SetActive(pausePanel.gameObject, false);
			gamePanel.OnResumeGame();
			
			musicControl.SetGameMusic();
		}
	}
	
	public void OnRestartGame()
	{
		NGUITools.SetActive(gameOverPanel.gameObject, false);
		NGUITools.SetActive(gamePanel.gameObject, true);
		gamePanel.StartGame();
		NGUITools.SetActive(gameObject,false);
		
		musicControl.SetGameMusic();
	}
	
	public void OnShowGameOver()
	{
		NGUITools.SetActive(gameOverPanel.gameObject, true);
		gameOverPanel.OnAboutToShow();
	}
	
	public void OnQuitGame()
	{
		// Quitting clears paused, so later sub-menus return to this menu rather than to the game.
		paused = false;
		
		gamePanel.HideStage(true);
		NGUITools.SetActive(gamePanel.gameObject, false);
		NGUITools.SetActive(gameOverPanel.gameObject, false);
		NGUITools.SetActive(gameObject, true);
		
		RefreshMuteState();
		
		musicControl.SetMenuMusic();
	}
	
	public void OnHelpBtn()
	{
		NGUITools.SetActive(helpPanel.gameObject, true);		
		NGUITools.SetActive(gameObject,false);	
		
		// While paused, the game and pause panels are hidden under the help screen;
		// ReturnFromSubMenu shows them again because paused is still set.
		if (paused)		
		{
			NGUITools.SetActive(gamePanel.gameObject, false);
			NGUITools.SetActive(pausePanel.gameObject, false);
		}		
	}
	
	public void OnRedeemBtn()
	{
		NGUITools.SetActive(redeemPanel.gameObject, true);
		redeemPanel.OnAboutToShow();
		NGUITools.SetActive(gameObject,false);	
	}
	
	public void ReturnFromSubMenu()
	{
		NGUITools.SetActive(helpPanel.gameObject, false);
		NGUITools.SetActive(redeemPanel.gameObject, false);
		
		// paused decides the way back: to the paused game with its pause panel, or to this menu.
		if (paused)
		{
			NGUITools.SetActive(gamePanel.gameObject, true);
			NGUITools.SetActive(pausePanel.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(gameObject, true);
		}
	}
	
	public void OnToggleMuteBtn()
	{
		Mute = !Mute;
		
		RefreshMuteState();
	}	
}
