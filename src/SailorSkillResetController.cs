/*
 * Drives the sailor skill reroll tab: the player picks a sailor from a list, rolls a candidate
 * skill with one server request, then keeps it with a second request. The tab host calls
 * ActiveTab, then NextFrame, which rebuilds the list rows and asks the server how many free rolls
 * remain. The rolled candidate lives only in currentSkillId_ until OnSave succeeds, and every call
 * to ReSelectSailor sets it back to 0. A roll is paid by a free refresh first, then a reset card,
 * then discounted money behind a confirm dialog, and SetResetButtonNotify shows whichever of these
 * applies.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class SailorSkillResetController : TabItemController 
{
	public Transform resetButtonTrans;
	public Transform enterButtonTrans;
	public Transform resetButtonNotifyTrans;
	public Transform resetSkillIconTrans;
	public GameObject moneyObj;
	public Transform moneyIconTrans;
	public Transform sailorIconTrans;
	public Transform sailorNameTrans;
	public Transform sailorSkillTrans;
	public Transform currentSkillNameTrans;
	public Transform resetSkillNameTrans;
	public UIGrid uiGrid;
	public GameObject headShadowObj;

	/// <summary>
	/// The row whose sailor fills the detail area; null until the player taps one, and set back to
	/// null each time the tab is activated.
	/// </summary>
	SailorSmallListItemController currentItem_ = null;
	/// <summary>
	/// Candidate skill id from the latest roll accepted for the selected sailor; 0 or less means no
	/// pending roll, which OnSave, OnResetSkillShow and IsRefreshedSkill all test.
	/// </summary>
	int currentSkillId_ = 0;
	/// <summary>
	/// Copy of currentItem_ taken when a roll request is sent, so the reply can tell whether the
	/// player has since picked another sailor.
	/// </summary>
	SailorSmallListItemController resetItem_ = null;
	/// <summary>
	/// Sailor captured when the keep request is sent; EnterResetSkillSuccess writes to this sailor
	/// even if the selection changed while waiting.
	/// </summary>
	SailorInfo enterSailor_ = null;
	/// <summary>
	/// Skill id captured alongside enterSailor_, so a later roll cannot change what the keep reply
	/// applies.
	/// </summary>
	int enterSkillId_ = 0;
	/// <summary>
	/// Only the latest command is held; each request replaces it.
	/// </summary>
	SocketNetCommand loadCommand_ = null;
	protected List<SailorSmallListItemController> sailorItems_ = new List<SailorSmallListItemController>();

	static string	GUI_PATH						= "GUI/Sailor/SailorSkillResetPanel";
	static string	MONEY_NOTIFY_KEY				= "SailorSkill";
	static string	JSON_FREE_REFRESH			= "freeRefresh";
	static string	JSON_SKILL_ID						= "skillId";
	static string	JSON_SAILOR_ID					= "sailorId";

	public static SailorSkillResetController Create()
	{
		GameObject go = (GameObject)GameObject.Instantiate( Resources.Load( GUI_PATH ) );
		SailorSkillResetController resetCtrl = go.GetComponent<SailorSkillResetController>();
		// Init runs before the controller is returned, so button labels and the payment indicator
		// are already set when the tab host parents it.
		resetCtrl.Init();
		
		return resetCtrl;
	}

	void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_skill_reset"), resetButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_skill_enter"), enterButtonTrans);
		currentSkillId_ = 0;
		SetResetButtonNotify();
	}

	public override void ActiveTab()
	{
		NGUITools.SetActive(gameObject, true);
		// Dropping the selection before ReSelectSailor blanks the detail area and discards any
		// unsaved candidate from an earlier visit.
		currentItem_ = null;
		ReSelectSailor();
		ResetShineAnchor();
		// Old rows are destroyed here and new ones are built a frame later in NextFrame; without
		// this clear every activation would append a second copy of each sailor.
		ClearSailors();
		base.ActiveTab();
	}
	
	public override void NextFrame()
	{
		base.NextFrame();
		RefreshSailors();
		// The free-roll count is fetched again on each activation; the reply updates PlayerInfo
		// and then the button indicator.
		GetRefreshCountRequest();
	}
	
	public override void NextSecFrame()
	{
		DetectDragPanelMove();
	}
	
	public override void InActiveTab()
	{
		base.InActiveTab();
		StopAnchorAction();
		NGUITools.SetActive(gameObject, false);
	}

	public void OnCurrentSkillShow(GameObject target)
	{
		if (currentItem_ == null) {
			return;
		}
		// Shows the sailor's saved skill, not the rolled candidate.
		SkillManager.GetInstance().ShowSkill(currentItem_.GetSailor().GetSkillId());
	}

	public void OnResetSkillShow(GameObject target)
	{
		if (currentSkillId_ <= 0) {
			return;
		}
		SkillManager.GetInstance().ShowSkill(currentSkillId_);
	}
	
	#region SailorList
	void ClearSailors()
	{
		foreach (SailorSmallListItemController item in sailorItems_) {
			// End detaches and destroys each row's GameObject.
			item.End();
		}
		sailorItems_.Clear();
	}
	
	void RefreshSailors()
	{
		List<SailorInfo> sailorList = PlayerInfo.GetInstance().GetCurShip().GetSailorList();
		foreach (SailorInfo sailor in sailorList) {
			// Every row gets SelectItem as its tap callback, so a tap on any row lands in
			// SelectItem.
			SailorSmallListItemController item = SailorSmallListItemController.Create(sailor, SelectItem, uiGrid.gameObject);
			sailorItems_.Add(item);
		}
		uiGrid.Reposition();
	}
	
	void SelectItem(SailorSmallListItemController item)
	{
		// Clearing the old highlight first keeps exactly one row highlighted.
		if (currentItem_ != null) {
			currentItem_.SetSelect(false);
		}
		currentItem_ = item;
		currentItem_.SetSelect(true);
		// ReSelectSailor zeroes currentSkillId_, so switching sailors throws away an unsaved roll.
		ReSelectSailor();
	}

	public void OnSelectFirst()
	{
		// Expects sailorItems_ to hold at least one row, which NextFrame fills from the current
		// ship's sailors.
		SelectItem(sailorItems_[0]);
	}
	#endregion

	#region RefreshCount
	void GetRefreshCountRequest()
	{
		loadCommand_ = new SocketNetCommand((short)21602, GetRefreshCountSuccess, GetRefreshCountFail);
		
		SocketManager.GetInstance().Send(loadCommand_);
	}
	
	void GetRefreshCountSuccess(JsonValue jsonData)
	{
		// The server's freeRefresh value replaces the local count.
		PlayerInfo.GetInstance().SetRefreshSkillTimes(jsonData.Get(JSON_FREE_REFRESH).GetInt());
		
		SetResetButtonNotify();
	}
	
	/// <summary>
	/// On failure nothing changes and the indicator keeps its last state.
	/// </summary>
	void GetRefreshCountFail(JsonValue jsonData)
	{}
	#endregion

	#region SkillReset
	public void OnSkillReset()
	{
		if (currentItem_ == null) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_select_sailor"));
			return;
		}
		// Money is charged only when there is no free roll and no reset card. Example: 0 free
		// rolls and no card leads to the money check; 0 free rolls with a card goes straight to
		// ResetSkillRequest, which then adds the card flag.
		if (PlayerInfo.GetInstance().GetRefreshSkillTimes() <= 0 &&
		    !KnapsackManager.GetInstance().HasItem(KnapsackType.SkillResetCard))
		{
			// The configured price is passed through the session discount before the balance
			// check, so the check uses the price actually charged.
			if (!PlayerInfo.GetInstance().IsMoneyEnough(SessionManager.GetInstance().GetDiscountResult(0, GlobalConfigManager.RefreshSailorSkillMoneyNum))) {
				WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
				
				return;
			}
			
			int needNum = SessionManager.GetInstance().GetDiscountResult(0, GlobalConfigManager.RefreshSailorSkillMoneyNum);
			// The request is sent only from the confirm callback, so cancelling the dialog sends
			// nothing.
			UIMoneyConfirmController.Create(MONEY_NOTIFY_KEY, ResetSkillRequest, 
			                                null,
			                                string.Format(LanguageManager.GetInstance().GetText("dialog_skill_reset_notify"), needNum),
			                                needNum);
			return;
		}
		// gameObject is passed only to match the callback signature; ResetSkillRequest does not
		// read it.
		ResetSkillRequest(gameObject);
	}
	
	void ResetSkillRequest(GameObject go)
	{
		// Checked here rather than in OnSkillReset so it also covers the path through the money
		// confirm dialog.
		if (currentItem_.GetSailor().GetIsRisking()) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_not_refresh__sailor_skill_in_adventure"));
			return;
		}
		
		loadCommand_ = new SocketNetCommand((short)21603, ResetSkillSuccess, ResetSkillFail);
		// Recorded before sending so ResetSkillSuccess can compare it with whatever is selected
		// when the reply arrives.
		resetItem_ = currentItem_;
		loadCommand_.AddField(JSON_SAILOR_ID, currentItem_.GetSailor().GetID());
		// Same test as OnSkillReset's payment choice: the card flag goes out only when no free
		// roll remains and a card is held; a money roll sends neither.
		if (PlayerInfo.GetInstance().GetRefreshSkillTimes() <= 0 &&
		    KnapsackManager.GetInstance().HasItem(KnapsackType.SkillResetCard))
		{
			loadCommand_.AddField("card", 1);
		}
		
		SocketManager.GetInstance().Send(loadCommand_);
	}
	
	void ResetSkillSuccess(JsonValue jsonData)
	{
		// Applies the currency changes carried in the reply before the UI is refreshed.
		NetUtility.ProcessCurrency(jsonData, true);
		
		// If the player switched sailors while waiting, SelectItem already zeroed currentSkillId_
		// and this roll result is not shown.
		if (currentItem_ != null && currentItem_ == resetItem_) {
			currentSkillId_ = jsonData.Get(JSON_SKILL_ID).GetInt();
		}
		PlayerInfo.GetInstance().SetRefreshSkillTimes(jsonData.Get(JSON_FREE_REFRESH).GetInt());
		// Runs even when the candidate was not applied, so the reset slot always matches
		// currentSkillId_.
		SetResetSkillDetail();
		SetResetButtonNotify();
	}
	
	void ResetSkillFail(JsonValue jsonData)
	{
		// Redraws the indicator from the free-roll count and card state held locally.
		SetResetButtonNotify();
	}
	#endregion
	
	#region EnterReset
	public void OnSave()
	{
		if (currentItem_ == null) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_select_sailor"));
			return;
		}
		// Keeping needs a pending roll; a sailor with no roll gets a tip instead of a request.
		if (currentSkillId_ <= 0) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_skill_reset_no_request_save"));
			return;
		}
		
		EnterResetSkillRequest();
	}
	
	void EnterResetSkillRequest()
	{
		loadCommand_ = new SocketNetCommand((short)21604, EnterResetSkillSuccess, EnterResetSkillFail);
		loadCommand_.AddField(JSON_SAILOR_ID, currentItem_.GetSailor().GetID());
		loadCommand_.AddField(JSON_SKILL_ID, currentSkillId_);
		enterSailor_ = currentItem_.GetSailor();
		enterSkillId_ = currentSkillId_;
		
		SocketManager.GetInstance().Send(loadCommand_);
	}
	
	/// <summary>
	/// The new skill is written to the local sailor only after the server accepts it.
	/// ReSelectSailor then clears the pending roll when that sailor is still selected.
	/// </summary>
	void EnterResetSkillSuccess(JsonValue jsonData)
	{
		enterSailor_.SetSkillId(enterSkillId_);
		foreach (SailorSmallListItemController item in sailorItems_) {
			if (item.GetSailor() == enterSailor_) {
				item.Refresh();
			}
		}
		if (currentItem_ != null && currentItem_.GetSailor() == enterSailor_) {
			ReSelectSailor();
		}
	}
	
	void EnterResetSkillFail(JsonValue jsonData)
	{}
	#endregion

	#region Secs
	void SetResetButtonNotify()
	{
		// A free roll hides the cost widget and shows the free label; otherwise the cost widget
		// shows the card icon if a card is held, else the money icon.
		if (PlayerInfo.GetInstance().GetRefreshSkillTimes() > 0) {
			NGUITools.SetActive(moneyObj, false);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_free"), resetButtonNotifyTrans);
		} else {
			NGUITools.SetActive(moneyObj, true);
			if (KnapsackManager.GetInstance().HasItem(KnapsackType.SkillResetCard)) {
				NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(KnapsackType.SkillResetCard), moneyIconTrans);
			} else {
				NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(KnapsackType.Money), moneyIconTrans);
			}
			NGUIUtility.SetLabelText(string.Empty, resetButtonNotifyTrans);
		}
	}

	void SetResetSkillDetail()
	{
		// The icon is set even for id 0, so the reset slot always shows the image for the current
		// value.
		NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(currentSkillId_), resetSkillIconTrans);
		if (currentSkillId_ <= 0) {
			NGUIUtility.SetLabelText(string.Empty, resetSkillNameTrans);
		} else {
			// The name comes from the level 1 entry of the skill.
			SkillInfo skillInfo = SkillManager.GetInstance().GetSkillInfo(currentSkillId_, 1);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(skillInfo.GetName()), resetSkillNameTrans);
		}
	}

	void ReSelectSailor()
	{
		if (currentItem_ == null) {
			NGUITools.SetActive(sailorIconTrans.gameObject, false);
			NGUITools.SetActive(headShadowObj, true);
			NGUIUtility.SetLabelText(string.Empty, sailorNameTrans);
			// With no sailor the saved-skill slot gets the image for id 0, the same one the reset
			// slot shows with no roll.
			NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(0), sailorSkillTrans);
			NGUIUtility.SetLabelText(string.Empty, currentSkillNameTrans);
		} else {
			NGUITools.SetActive(sailorIconTrans.gameObject, true);
			NGUITools.SetActive(headShadowObj, false);
			NGUIUtility.SetSprite(currentItem_.GetSailor().GetIconImage(), sailorIconTrans);
			NGUIUtility.SetLabelText(currentItem_.GetSailor().GetLocalName(), sailorNameTrans);
			// The name colour is picked by indexing sailorQualityColors with the sailor's star
			// count.
			sailorNameTrans.GetComponent<UILabel>().color = ColorsFactory.GetInstance().sailorQualityColors[currentItem_.GetSailor().GetStar()];
			NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(currentItem_.GetSailor().GetSkillId()), sailorSkillTrans);
			SkillInfo skillInfo = SkillManager.GetInstance().GetSkillInfo(currentItem_.GetSailor().GetSkillId(), 1);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(skillInfo.GetName()), currentSkillNameTrans);
		}
		// Every caller (ActiveTab, SelectItem, EnterResetSkillSuccess) relies on this reset to
		// drop the pending roll.
		currentSkillId_ = 0;
		SetResetSkillDetail();
	}
	#endregion

	public override bool IsNotify()
	{
		// The tab is flagged exactly while a rolled candidate is waiting to be kept.
		return IsRefreshedSkill();
	}

	#region Public
	public bool IsRefreshedSkill()
	{
		return currentSkillId_ > 0;
	}
	#endregion
}
