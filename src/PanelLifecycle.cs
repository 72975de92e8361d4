/// <summary>
/// A panel that MainMenu pushes on its stack. OnPanelWillAppear runs right after the panel is shown.
/// </summary>
public interface PanelLifecycle
{
	void OnPanelWillAppear();
}
