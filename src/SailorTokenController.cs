/*
 * Shows the sailor token exchange list: it reloads tokens from SailorTokenManager and builds one
 * sorted row per token, and the player can switch a token or redeem it. A row tap calls
 * OnSelectItem with a flag that chooses between the switch dialog and the redeem request, and
 * OnExchangeTopItem redeems the first row. On a successful redeem the sailor in the reply is
 * recruited, then the list is reloaded, rebuilt and offered for sharing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SailorTokenController : UIRootComponent 
{
	public Transform titleTrans;
	public UIGrid uiGrid;
	public Transform closeTrans;
	public Transform numLabelTrans;

	SailorTokenItemController currentItem_ = null;
	/// <summary>
	/// The first row after sorting; set back to null at the start of each rebuild.
	/// </summary>
	SailorTokenItemController topItem_ = null;
	List<SailorTokenItemController> tokenItems_ = new List<SailorTokenItemController>();

	static string	GUI_PATH			= "GUI/Sailor/SailorTokenPanel";

	public static SailorTokenController Create()
	{
		GameObject go = (GameObject)GameObject.Instantiate( Resources.Load( GUI_PATH ) );
		
		SailorTokenController exchangeCtrl = go.GetComponent<SailorTokenController>();
		exchangeCtrl.Init();
		
		return exchangeCtrl;
	}
	
	void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_sailor_token_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeTrans);

		// Tokens are reloaded before the list is built, and again in OnResume.
		SailorTokenManager.GetInstance().ReLoad();
		RefreshList();
	}

	public override void OnResume()
	{
		base.OnResume();
		SailorTokenManager.GetInstance().ReLoad();
		RefreshList();
	}

	void RefreshList()
	{
		foreach (SailorTokenItemController item in tokenItems_) {
			item.End();
		}
		tokenItems_.Clear();
		topItem_ = null;
		List<SailorTokenInfo> infos = SailorTokenManager.GetInstance().GetTokens();
		// Sort uses SailorTokenInfo's own ordering, so topItem_ is the first token in that order.
		infos.Sort();
		foreach (SailorTokenInfo info in infos) {
			SailorTokenItemController item = SailorTokenItemController.Create(info, OnSelectItem, uiGrid.gameObject);
			tokenItems_.Add(item);
			if (topItem_ == null) {
				topItem_ = item;
			}
		}

		uiGrid.Reposition();
		// The count label is filled from the manager's token number through a localized format
		// string.
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_label_sailor_token_num"), SailorTokenManager.GetInstance().GetNum()), numLabelTrans);
	}

	#region items
	public void OnExchangeTopItem()
	{
		// Passing false makes OnSelectItem redeem instead of opening the switch dialog; this needs
		// at least one row.
		OnSelectItem(topItem_, false);
	}

	void OnSelectItem(SailorTokenItemController target, bool isSwitch)
	{
		SailorTokenInfo item = target.GetItem();
		currentItem_ = target;
		// The flag comes from the row: true opens the switch dialog, false sends the redeem
		// request.
		if (isSwitch) {
			OnSwitchItem();
		} else {
			RequestReward();
		}
	}

	public void OnSwitchItem()
	{
		SailorTokenSwitchController.Create(currentItem_.GetItem());
	}
	
	public void RequestReward()
	{
		// Blocked only when the token has no sailor and the ship cannot take on another one.
		if (!currentItem_.GetItem().HasSailor() && !PlayerInfo.GetInstance().GetCurShip().CanEmploy()) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_living_room"));
			return;
		}
		
		// No failure callback is given, so a failed redeem leaves the list as it is.
		SocketNetCommand loadCommand = new SocketNetCommand((short)21210, OnReceiveRewardSuccess);
		loadCommand.AddField("id", currentItem_.GetItem().GetID());
		SocketManager.GetInstance().Send(loadCommand);
	}

	void OnReceiveRewardSuccess(MiniJson.JsonValue jsonData)
	{
		NetUtility.ProcessCurrency(jsonData, true);

		// The token is read before currentItem_ is cleared and the rows are destroyed.
		SailorTokenInfo token = currentItem_.GetItem();
		SailorInfo sailor = new SailorInfo();
		sailor.Init(jsonData.Get("sailor"));
		SailorManager.GetInstance().RecruitSailor(sailor);
		WeakTipManager.GetInstance().AddTipMessage(LanguageManager.GetInstance().GetText("dialog_exchange_token_sailor_notify"));

		// Cleared because RefreshList destroys the row it points to.
		currentItem_ = null;
		
		SailorInfo findResult = SailorTokenManager.GetInstance().GetSailorByIcon(token.GetIconId());
		SailorTokenManager.GetInstance().ReLoad();
		RefreshList();
		// Sharing is offered only after the list has been rebuilt.
		SailorShareHelper.Share(sailor);
	}
	#endregion

	public void OnClose()
	{
		End();
	}
}
