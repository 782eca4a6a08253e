/*
 * Displays one tribute row: the item's name, count, optional VIP price and icon. It sets the
 * button label and enabled state from the tribute's state (not helped, helped or fetched) and from
 * whether the owning tab is in friend mode. In friend mode, a click on an unhelped item spends one
 * of the tab's helps after help-count, VIP, confirmation and currency checks. In own mode, a click
 * on a helped item fetches the reward. Server replies update the TributeInfo state and redraw the
 * row.
 */
using UnityEngine;
using MiniJson;

public class FriendTributeItem : ListItemController {
	
	private const string GUI_PATH = "GUI/Friend/FriendTributeItem";
	/// <summary>
	/// The count is wrapped in an NGUI colour tag, so it is drawn in that colour while the name
	/// keeps the label's own colour.
	/// </summary>
	private const string NAME_FORMATE = "{0} [34e23c]x{1}[-]";
	
	public UILabel nameLabel;
	public LanguageFriendSocialTextPair needHelpBtnLabel;
	public LanguageFriendSocialTextPair helpTaBtnLabel;
	public LanguageFriendSocialTextPair helpedBtnLabel;
	public LanguageFriendSocialTextPair fetchedBtnLabel;
	public LanguageFriendSocialTextPair couldFetcheBtnLabel;
	public GameObject fetchBtnPressedObj;
	public StoryRewardController iconController;
	public UIImageButton imageBtn;
	public LanguageFriendSocialTextPair priceLabel;
	public GameObject priceObj;
	public GameObject moneyMark;
	
	
	private TributeInfo item_;
	private FriendTributeController tributeController_;
	
	public static FriendTributeItem Create(TributeInfo item, ListItemController.ListDelegate callback, FriendTributeController tributeController) {
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(obj, tributeController.GetTributesTableObj());
		obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1);
		FriendTributeItem friendTributeItem = obj.GetComponent<FriendTributeItem>();
		friendTributeItem.Init(item, tributeController, callback);
		return friendTributeItem;
	}

	public void Init(TributeInfo item, FriendTributeController tributeController, ListItemController.ListDelegate callback) {
		item_ = item;
		tributeController_ = tributeController;
		callback_ = callback;
		
		KnapsackItemHelper itemHelper = KnapsackItemHelper.Create(item.GetItem());
		
		// A count of 0 or less shows only the item name.
		if (item_.GetNum() > 0) {
			nameLabel.text = string.Format(NAME_FORMATE, itemHelper.GetName(), item_.GetNum());
		} else {
			nameLabel.text = itemHelper.GetName();
		}
		
		priceObj.SetActive(false);
		// The VIP price appears only in friend mode, and only when the item requires a VIP level
		// above 0.
		if (item_.GetVip() > 0 && tributeController_.IsFriend()) {
			priceObj.SetActive(true);
			priceLabel.Refresh(item_.GetVip().ToString());
		}
		
		iconController.Init(item_.GetItem());
		Refresh();
	}
	
	private void Refresh() {
		// The money mark is cleared first and set again only for a diamond-type item that a friend
		// can still help.
		moneyMark.SetActive(false);
		if (item_.IsNoHelp()) {
			if (item_.IsDiamondType() && tributeController_.IsFriend()) {
				moneyMark.SetActive(true);
			}
		}
		
		// In friend mode, an unhelped item gets an active help button. In own mode it gets a
		// disabled "needs help" label. A helped item is disabled for a friend but fetchable by the
		// owner, and a fetched item is disabled in both modes. A state matching none of the three
		// leaves the button as it was.
		if (item_.IsNoHelp()) {
			if (tributeController_.IsFriend()) {
				fetchBtnPressedObj.SetActive(false);
				helpTaBtnLabel.Refresh();
				imageBtn.isEnabled = true;
			} else {
				needHelpBtnLabel.Refresh();
				fetchBtnPressedObj.SetActive(true);
				imageBtn.isEnabled = false;
			}
		} else if (item_.IsHelped()) {
			if (tributeController_.IsFriend()) {
				helpedBtnLabel.Refresh();
				fetchBtnPressedObj.SetActive(true);
				imageBtn.isEnabled = false;
			} else {
				couldFetcheBtnLabel.Refresh();
				fetchBtnPressedObj.SetActive(false);
				imageBtn.isEnabled = true;
			}
		} else if (item_.IsFetch()) {
			fetchedBtnLabel.Refresh();
			fetchBtnPressedObj.SetActive(true);
			imageBtn.isEnabled = false;
		}
		
	}
	
	public void OnClick() {
		// Clicks in any other state or mode do nothing, matching the buttons Refresh disables.
		if(item_.IsHelped() && !tributeController_.IsFriend()) {
			OnClickFetch();
		} else if(item_.IsNoHelp() && tributeController_.IsFriend()) {
			OnClickHelping();
		}
	}
	
	public void OnClickHelping() {
		// Checks run in order: remaining helps, then VIP level, then a confirmation dialog for a
		// diamond cost. The currency check sits in OnSendHelpRequest, so it also runs after the
		// player confirms.
		if (!tributeController_.IsHelpTaAvailable()) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_no_help_ta_count.ToString()));
			return;
		}
		
		if (PlayerInfo.GetInstance().GetVipLevel() < item_.GetVip()) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_vip_level"));
			return;
		}
		
		if (item_.IsDiamondType()) {
			UIConfirmController.CreateWithText(
				OnSendHelpRequest,
				null,
				string.Format(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_help_ta_fee_dialog.ToString()),
					item_.GetCurrency().ToString(),
					LanguageManager.GetInstance().GetText("basic_money"))
				);
			return;
		}
		
		OnSendHelpRequest(null);
	}
	
	public void OnSendHelpRequest(GameObject go) {
		
		// On insufficient currency, only a tip is shown and no request is sent.
		if (!MoneyTypeHelper.CheckEnough(item_.GetCurrencyType(), item_.GetCurrency())) {
			WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(item_.GetCurrencyType()));
			return;
		}
		
		SocketNetCommand netCommand = new SocketNetCommand(this, 22907, OnHelpSuccess, OnHelpFail);
		// The friend id comes from FriendManager's social id rather than from the tribute data.
		netCommand.AddField("fGpId", FriendManager.GetInstance().GetFriendSocialId());
		netCommand.AddField("productId", item_.GetID());
		SocketManager.GetInstance().Send(netCommand);
	}
	
	public void OnHelpSuccess(JsonValue json) {
		NetUtility.ProcessCurrency(json, true);
		KnapsackItemHelper itemHelper = KnapsackItemHelper.Create(item_.GetItem());
		WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_help_ta_tip.ToString()), itemHelper.GetName()));
		// Local state moves to helped before the redraw; then the tab's help count drops by one
		// and its label updates.
		item_.Help();
		Refresh();
		tributeController_.HelpTaFinish();
	}
	
	public void OnHelpFail(JsonValue json) {
		int statusCode = NetUtility.GetStatusCode(json);
		// Each of the two recognised codes shows its own tip; any other code only redraws the row.
		if (statusCode == 2701) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_no_help_ta_count.ToString()));
		} else if (statusCode == 2702) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_tribute_help_state_fail.ToString()));
		}
		Refresh();
	}
	
	public void OnClickFetch() {
		// For example, 20 power on hand, an item worth 15 and a maximum of 30 give 35 > 30. The
		// player must then confirm, and RequestReward sends the same fetch request.
		if(item_.GetItem().GetItemType() == KnapsackType.PhysicalPower &&
		    item_.GetNum() + PlayerInfo.GetInstance().GetPhysicalPower() > GlobalConfigManager.MaxPhysicalPower) {
			UIConfirmController.CreateWithText(
				RequestReward,
				null,
				LanguageManager.GetInstance().GetText("dialog_get_physical_power_reward_notify"));
			return;
		}
		
		SocketNetCommand netCommand = new SocketNetCommand(this, 22908, OnFetchSuccess);
		netCommand.AddField("productId", item_.GetID());
		SocketManager.GetInstance().Send(netCommand);
		
	}
	
	public void OnFetchSuccess(JsonValue json) {
		NetUtility.ProcessCurrency(json, true);
		item_.Fetch();
		Refresh();
		// In own mode, FriendManager's tribute count is set from the helped total, so each fetch
		// lowers it by one.
		FriendManager.GetInstance().DecTributeCount();
	}
	
	public void RequestReward(GameObject go) {
		
		SocketNetCommand netCommand = new SocketNetCommand(this, 22908, OnFetchSuccess);
		netCommand.AddField("productId", item_.GetID());
		SocketManager.GetInstance().Send(netCommand);
	}
}
