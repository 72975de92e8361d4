/*
 * A panel that does nothing on appearing; back calls MainMenu.Instance.OnReturnToMain.
 */
using UnityEngine;

public class PrivacyPanel : MonoBehaviour, PanelLifecycle
{
	#region API from PanelLifecycle

	public void OnPanelWillAppear() {}

	#endregion

	public void OnBackBtn()
	{
		MainMenu.Instance.OnReturnToMain();
	}
}
