/// <summary>
/// Told which button closed a ModalPopup, with the userData given when it was shown.
/// </summary>
public interface ModalPopupDelegate
{
	void OnModalPopupOk(string userData);
	void OnModalPopupCancel(string userData);
}
