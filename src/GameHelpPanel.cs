/*
 * Help screen whose back button hands control to GameMainMenu.ReturnFromSubMenu.
 */
using UnityEngine;

public class GameHelpPanel : MonoBehaviour {

	public void OnBackBtn()
	{
		GameMainMenu.Instance.ReturnFromSubMenu();
	}
	
}
