/*
 * Pause menu: the mute button flips the menu's mute flag and swaps its icon to match. Quitting
 * hides the panel behind a confirm popup; OK stops the game and Cancel shows the panel again.
 */
using UnityEngine;

public class GamePausePanel : MonoBehaviour, ModalPopupDelegate
{
	public UIButton toggleMuteBtn;

	protected void	RefreshMuteState()
	{
		UISprite sp = toggleMuteBtn.transform.FindChild("Glyphicon").GetComponent<UISprite>();
		// The icon shows the action a tap will take, so when muted it shows the unmute icon.
		sp.spriteName = GameMainMenu.Instance.Mute ? "IconUnmute" : "IconMute";
	}

	public void OnMuteToggle()
	{
		GameMainMenu.Instance.Mute = !GameMainMenu.Instance.Mute;
		RefreshMuteState();
	}

	public void	OnQuitActiveGame()
	{
		ModalPopup.ShowOkCancelMsg("QUIT GAME?", "Are you sure you want to quit?\nAll coins earned on this level will be lost.", this, "QuitGame");
		NGUITools.SetActive(gameObject, false);
	}

	public void	OnPanelAboutToShow()
	{
		RefreshMuteState();
	}

	#region ModalPopupDelegate implementation
	
	public void OnModalPopupOk (string userData)
	{
		GamePanel.Instance.StopGame();
	}

	public void OnModalPopupCancel (string userData)
	{
		NGUITools.SetActive(gameObject, true);
	}

	#endregion
}
