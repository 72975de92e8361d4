/*
 * Redeem screen. On show, it loads the saved balance into the labels and selector and hides the
 * redeem controls. Two taps on each hidden corner button reveal them, and confirming the popup
 * subtracts the selector's value from the saved balance and refreshes. Other buttons open web
 * pages or a map link and log analytics events.
 */
using UnityEngine;

public class GameRedeemPanel : MonoBehaviour, ModalPopupDelegate
{
	public UILabel earnedLbl;
	public UILabel redeemEarnedLbl;
	public UILabel infoLbl;
	public UIButton redeemBtn;
	public UIWidget contentWidget;
	public UIWidget redeemWidget;
	public Selector selector;

	protected int topLeftCnt = 0;
	protected int topRightCnt = 0;

	public void OnAboutToShow()
	{
		int earned = GamePanel.EarnedCoins();
		earnedLbl.text = earned.ToString();
		redeemEarnedLbl.text = earnedLbl.text;
		// Corner tap counts reset on every show, so the redeem view needs four fresh taps each
		// time.
		topLeftCnt = 0;
		topRightCnt = 0;
		NGUITools.SetActive(redeemBtn.gameObject, false);
		NGUITools.SetActive(contentWidget.gameObject, true);
		NGUITools.SetActive(redeemWidget.gameObject, false);
		selector.CurrVal = earned;
		selector.MaxVal = earned;
		infoLbl.text = infoLbl.text.Replace("Apple", "Google");
	}

	public void OnBackBtn()
	{
		GameMainMenu.Instance.ReturnFromSubMenu();
	}

	public void	OnRulesBtn()
	{
		Application.OpenURL("http://www.tourism.example/app/game-rules");
		ParseHandler.AnalyticsEvent("Rules");
	}

	public void	OnPrizesBtn()
	{
		Application.OpenURL("http://www.tourism.example/app/game-prizes");
		ParseHandler.AnalyticsEvent("Prizes");
	}

	public void	OnDirectionsBtn()
	{
		ModalPopup.ShowOkCancelMsg("Driving Directions", "You will now be taken to driving directions to the Harborview Tourism Office.", this, "Directions");
	}

	public void OnRedeemBtn()
	{
		ModalPopup.ShowOkCancelMsg("REDEEM?", "This will remove the selected amount of coins and should only be done by the Harborview Tourism Office.  Are you sure?", this, "Redeem");
	}

	/// <summary>
	/// Two popups share this handler: Redeem subtracts coins, and any other userData opens
	/// directions.
	/// </summary>
	public void OnModalPopupOk(string userData)
	{
		if (userData == "Redeem")
		{
			GamePanel.RedeemCoins(selector.CurrVal);
			OnAboutToShow();
		}
		else
		{
			string address = "http://maps.google.com/maps/";
			address += "?daddr=100+Main+St,+Harborview";
			Application.OpenURL(address);
			ParseHandler.AnalyticsEvent("Directions");
		}
	}

	public void OnModalPopupCancel(string userData)
	{
	}

	protected void	CheckShowRedeem()
	{
		// Each corner needs two taps, in any order; extra taps on one corner do not count toward
		// the other.
		if (topLeftCnt >= 2 && topRightCnt >= 2)
		{
			NGUITools.SetActive(contentWidget.gameObject, false);
			NGUITools.SetActive(redeemWidget.gameObject, true);
			NGUITools.SetActive(redeemBtn.gameObject, true);
		}
	}

	public void OnTopLeftGhostBtn()
	{
		topLeftCnt++;
		CheckShowRedeem();
	}

	public void OnTopRightGhostBtn()
	{
		topRightCnt++;
		CheckShowRedeem();
	}
}
