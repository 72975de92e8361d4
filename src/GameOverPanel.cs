/*
 * Game-over screen: shows the game panel's score when displayed, and its buttons either stop the
 * game or stop it and restart.
 */
using UnityEngine;

public class GameOverPanel : MonoBehaviour
{
	public UILabel earnedLbl;

	public void OnAboutToShow()
	{
		int earned = GamePanel.Instance.Score;
		earnedLbl.text = earned.ToString();
	}

	public void OnMenuBtn()
	{
		GamePanel.Instance.StopGame();
	}

	public void OnReplayBtn()
	{
		GamePanel.Instance.StopGame();
		GameMainMenu.Instance.OnRestartGame();
	}
}
