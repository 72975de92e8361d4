using UnityEngine;

/// <summary>
/// A message with OK, or OK and Cancel, shown over everything under the first UIRoot. The popup
/// comes from a prefab; the game swaps in its own with OverrideModalPopupResource.
/// </summary>
public class ModalPopup : MonoBehaviour
{
	protected const string DEFAULT_RESOURCE = "__ModalPopup";

	public UILabel titleLbl;
	public UILabel messageLbl;
	public UIButton cancelBtn;

	protected static string resourceName = DEFAULT_RESOURCE;

	protected ModalPopupDelegate popupDelegate;
	protected string userData;

	/// <summary>
	/// Null restores the default popup.
	/// </summary>
	public static void OverrideModalPopupResource(string resource)
	{
		resourceName = (resource != null) ? resource : DEFAULT_RESOURCE;
	}

	public static void ShowOkMsg(string title, string msg)
	{
		Show(title, msg, null, null, false);
	}

	public static void ShowOkMsg(string title, string msg, ModalPopupDelegate del, string userData)
	{
		Show(title, msg, del, userData, false);
	}

	public static void ShowOkCancelMsg(string title, string msg, ModalPopupDelegate del, string userData)
	{
		Show(title, msg, del, userData, true);
	}

	protected static void Show(string title, string msg, ModalPopupDelegate del, string userData, bool showCancel)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load(resourceName));
		go.transform.parent = UIRoot.list[0].transform;
		go.transform.localPosition = new Vector3(0, 0, -600);
		go.transform.localScale = Vector3.one;

		ModalPopup popup = go.GetComponent<ModalPopup>();
		popup.titleLbl.text = title;
		popup.messageLbl.text = msg;
		popup.popupDelegate = del;
		popup.userData = userData;
		NGUITools.SetActive(popup.cancelBtn.gameObject, showCancel);
	}

	public void OnOkBtn()
	{
		Destroy(gameObject);
		if (popupDelegate != null)
		{
			popupDelegate.OnModalPopupOk(userData);
		}
	}

	public void OnCancelBtn()
	{
		Destroy(gameObject);
		if (popupDelegate != null)
		{
			popupDelegate.OnModalPopupCancel(userData);
		}
	}
}
