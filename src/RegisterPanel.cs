/*
 * Panel with an empty appear hook; its back handler returns to the main menu.
 */
using UnityEngine;

public class RegisterPanel : MonoBehaviour, PanelLifecycle
{
    #region API (PanelLifecycle)
    public void OnPanelWillAppear()
    {
    }
    #endregion

    public void OnBackBtn()
    {
        MainMenu.Instance.OnReturnToMain();
    }
}
