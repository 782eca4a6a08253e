/*
 * Panel tab that spends experience books to level up a sailor on the current ship. Each sailor
 * gets a list item whose click calls SelectItem, which moves the highlight and redraws the detail
 * panel through ReSelectSailor. The upgrade handlers check UpgradeCondition and adventure state.
 * They then either send an ADD_EXP_BY_EXPBOOK request directly or, when the player has no book of
 * that type, ask for money first and send the same request with useMoney set. currentBookType_
 * carries the book type from the check to the send, and upgradeSailor_ carries the sailor from the
 * send to the reply handler.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class SailorUpgradeController : TabItemController
{
    public Transform sailorIconTrans;
    public Transform sailorNameTrans;
    public Transform militaryTrans;
	
	public Transform dreamWorkLabelTrans;
	public Transform dreamWorkTrans;
	public Transform levelTrans;
    public Transform expTrans;
    public UISlider expProgress;
	public Transform smallBookTrans;
    public Transform largeBookTrans;
    public UIGrid uiGrid;
    public GameObject headShadowObj;
	
    static string GUI_PATH = "GUI/Sailor/SailorUpgradePanel";
    static string MONEY_NOTIFY_KEY = "SailorUpgrade";
	static string LABEL_FORMAT = "{0}: {1}";
	/// <summary>
	/// Book type codes stored in currentBookType_; in MoneyUpgrade and Upgrade any value other than
	/// SMALL_BOOK is sent as the large book.
	/// </summary>
	static int SMALL_BOOK = 1;
	static int LARGE_BOOK = 3;

    private SailorUpgradeListItemController currentItem_ = null;
    protected List<SailorUpgradeListItemController> sailorItems_ = new List<SailorUpgradeListItemController>();
    /// <summary>
    /// 0 means no book chosen yet; it is set just before a request or money confirm and reset each
    /// time the tab opens.
    /// </summary>
    private int currentBookType_ = 0;
    private SailorInfo upgradeSailor_ = null;
	
    public static SailorUpgradeController Create()
    {
        GameObject go = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        SailorUpgradeController sailorUpgradeController = go.GetComponent<SailorUpgradeController>();
        sailorUpgradeController.Init();
        return sailorUpgradeController;
    }
	
    private SocketNetCommand loadCommand_;
	
    private void Init()
    {
        RefreshBooks();
    }
	
	public override void  ActiveTab(){
		NGUITools.SetActive(gameObject, true);
		currentItem_ = null;
		ReSelectSailor();
		currentBookType_ = 0;
		ResetShineAnchor();
		// RefreshSailors only appends, so the old items must be destroyed here or every activation
		// would add a second copy of each sailor.
		ClearSailors();
		
		base.ActiveTab();
	}
	
	public override void  NextFrame(){
		base.NextFrame();
		// Builds one item per sailor of the current ship, in ship order, after the base frame
		// step.
		RefreshSailors();
	}
	
	public override void  NextSecFrame(){
		DetectDragPanelMove();
	}
	
	public override void InActiveTab(){
		base.InActiveTab();
		StopAnchorAction();
		NGUITools.SetActive(gameObject, false);
	}
	
    private void ClearSailors()
    {
        foreach(SailorUpgradeListItemController item in sailorItems_)
        {
            item.End();
        }
        sailorItems_.Clear();
    }

    private void RefreshSailors()
    {
        ShipInfo ship = PlayerInfo.GetInstance().GetCurShip();
		List<SailorInfo> sailors = ship.GetSailorList();
        foreach(SailorInfo sailor in sailors)
        {
            SailorUpgradeListItemController item = SailorUpgradeListItemController.Create(sailor, SelectItem, uiGrid.gameObject);
            sailorItems_.Add(item);
        }
		uiGrid.Reposition();
    }
	
    /// <summary>
    /// Clears the previous highlight before taking the new one, so at most one item is highlighted;
    /// selecting the same item again just redraws it.
    /// </summary>
    private void SelectItem(SailorUpgradeListItemController item)
    {
		if(currentItem_ != null){
			currentItem_.SetSelect(false);
		}
		currentItem_ = item;
		currentItem_.SetSelect(true);
        ReSelectSailor();
    }
	
	public void OnSelectFirst()
	{
		// Expects RefreshSailors to have filled the list; on an empty list index 0 throws
		// ArgumentOutOfRangeException.
		SelectItem(sailorItems_[0]);
	}
	
    public void OnUpgradeA()
    {
        // UpgradeCondition also rejects a null selection, so it must run before currentItem_ is
        // used below.
        if(!UpgradeCondition(GlobalConfigManager.FirstBookTypeExp)){
            return ;
        }
        if(currentItem_.GetSailor().GetIsRisking())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialor_not_upgrade_sailor_in_adventure"));
            return;
        }
        if(PlayerInfo.GetInstance().GetSmallExpBook() <= 0)
        {
            MoneyUpgradeConfirm(GlobalConfigManager.FirstBookTypeMoneyNum, SMALL_BOOK);
        }else
        {
            Upgrade(SMALL_BOOK);
        }
    }
	
    public void OnUpgradeC()
    {
        if(!UpgradeCondition(GlobalConfigManager.ThirdBookTypeExp)){
            return ;
        }
        if(currentItem_.GetSailor().GetIsRisking())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialor_not_upgrade_sailor_in_adventure"));
            return;
        }
        if(PlayerInfo.GetInstance().GetLargeExpBook() <= 0)
        {
            MoneyUpgradeConfirm(GlobalConfigManager.ThirdBookTypeMoneyNum, LARGE_BOOK);
        }else
        {
            Upgrade(LARGE_BOOK);
        }
    }
	
    /// <summary>
    /// Returns false after showing a tip when there is no selection, when the sailor is at max
    /// level, or when the sailor's level is at or above the player's and IsSailorUpgrade is true
    /// for exp. For example, a level 20 sailor with a level 20 player is still allowed when
    /// IsSailorUpgrade returns false.
    /// </summary>
    private bool UpgradeCondition(int exp)
    {
        if(currentItem_ == null){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_select_sailor"));
            return false;
        }
        if(currentItem_.GetSailor().IsMaxLevel()){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_upgrade_sailor_max_level"));
            return false;
        }
        if(currentItem_.GetSailor().GetLevel() >= PlayerInfo.GetInstance().GetLevel() && SailorManager.GetInstance().IsSailorUpgrade(currentItem_.GetSailor(), exp)){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_player_level"));
            return false;
        }
        return true;
    }
	
    private void MoneyUpgradeConfirm(int money, int type)
    {
        // Stored now because MoneyUpgrade runs later from the dialog callback and takes the book
        // type only from this field.
        currentBookType_ = type;
        // The price shown in the text goes through GetDiscountResult, while the undiscounted money
        // is passed as the dialog's amount.
        UIMoneyConfirmController.Create(MONEY_NOTIFY_KEY, MoneyUpgrade, null, string.Format(LanguageManager.GetInstance().GetText("dialog_upgrade_sailor_no_book_notify") , 
            SessionManager.GetInstance().GetDiscountResult(4 ,money)), money);
    }
	
    private void MoneyUpgrade(GameObject go)
    {
        // Same request as Upgrade plus useMoney set to 1; the sailor comes from the selection at
        // confirm time, not from when the dialog opened.
        loadCommand_ = new SocketNetCommand((short)NetCommand.l_ADD_EXP_BY_EXPBOOK, OnUpgradeSuccess);
        JsonValue json = new JsonValue();
        json.Add("id", currentItem_.GetSailor().GetID());
        upgradeSailor_ = currentItem_.GetSailor();
        KnapsackType type;
        if(currentBookType_ == SMALL_BOOK){
            type = KnapsackType.ExpBook1;
        }else{
            type = KnapsackType.ExpBook3;
        }
        json.Add("type", (int)type);
        json.Add("useMoney", 1);
        loadCommand_.SetField(json);
        SocketManager.GetInstance().Send(loadCommand_);
    }
	
    private void Upgrade(int type)
    {
        // Nothing local changes before the reply; OnUpgradeSuccess applies the exp and redraws
        // book counts after NetUtility.ProcessCurrency has handled the reply.
        currentBookType_ = type;
        loadCommand_ = new SocketNetCommand((short)NetCommand.l_ADD_EXP_BY_EXPBOOK, OnUpgradeSuccess);
        JsonValue json = new JsonValue();
        json.Add("id", currentItem_.GetSailor().GetID());
        upgradeSailor_ = currentItem_.GetSailor();
        KnapsackType bookType;
        if(currentBookType_ == SMALL_BOOK){
            bookType = KnapsackType.ExpBook1;
        }else{
            bookType = KnapsackType.ExpBook3;
        }
        json.Add("type", (int)bookType);
        loadCommand_.SetField(json);
        SocketManager.GetInstance().Send(loadCommand_);
    }

    /// <summary>
    /// Applies the server's exp amount locally to the sailor the request was sent for, instead of
    /// reloading it, then refreshes its list item, the detail panel and the book counts.
    /// </summary>
    private void OnUpgradeSuccess(JsonValue jsonData)
    {
        int addExp = jsonData.Get("addSailorExp").GetInt();
        upgradeSailor_.AddExp(addExp);
        foreach (SailorUpgradeListItemController item in sailorItems_)
        {
            if (item.GetSailor() == upgradeSailor_)
            {
                item.Refresh();
            }
        }
        // Redraws the panel for the current selection, which may differ from upgradeSailor_ if the
        // player clicked another sailor before the reply.
        ReSelectSailor();
        WeakTipManager.GetInstance().AddTipMessage(string.Format(LanguageManager.GetInstance().GetText("dialog_upgrade_sailor_add_exp_notify"), addExp));
        // Runs before RefreshBooks, so the counts drawn read PlayerInfo after the reply's currency
        // data has been processed.
        NetUtility.ProcessCurrency(jsonData, true);
        RefreshBooks();
    }

    private void ReSelectSailor()
    {
        if(currentItem_ == null)
        {
            NGUITools.SetActive(sailorIconTrans.gameObject, false);
            NGUITools.SetActive(headShadowObj, true);
            NGUIUtility.SetLabelText(string.Empty, sailorNameTrans);
            NGUIUtility.SetLabelText(string.Empty, militaryTrans);
			NGUIUtility.SetLabelText(string.Empty, dreamWorkLabelTrans);
			NGUIUtility.SetLabelText(string.Empty, dreamWorkTrans);
			NGUIUtility.SetLabelText(string.Empty, levelTrans);
            NGUIUtility.SetLabelText(string.Empty, expTrans);
            expProgress.sliderValue = 0;
        }else
        {
            NGUITools.SetActive(sailorIconTrans.gameObject, true);
            NGUITools.SetActive(headShadowObj, false);
            NGUIUtility.SetSprite(currentItem_.GetSailor().GetIconImage(), sailorIconTrans);
            NGUIUtility.SetLabelText(currentItem_.GetSailor().GetLocalName(), sailorNameTrans);
            NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[currentItem_.GetSailor().GetStar()], sailorNameTrans);
            // The fill is the fraction of exp earned within the current level: prevExp 100,
            // nextExp 300 and exp 150 give 50 / 200 = 0.25. A nextExp of 0 or less short-circuits
            // to 0, and the label below then shows Max.
            expProgress.sliderValue = currentItem_.GetSailor().GetNextExp() <= 0 ? 0 : 1.0f * (currentItem_.GetSailor().GetExp() - currentItem_.GetSailor().GetPrevExp()) / (1.0f * (currentItem_.GetSailor().GetNextExp() - currentItem_.GetSailor().GetPrevExp()));
            NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("sailor_attribute_ability"), currentItem_.GetSailor().GetMilitary()), militaryTrans);
			NGUIUtility.SetLabelText(currentItem_.GetSailor().GetLevel().ToString(), levelTrans);
            if(currentItem_.GetSailor().GetNextExp() > 0)
            {
                NGUIUtility.SetLabelText(currentItem_.GetSailor().GetExp() + "/" + currentItem_.GetSailor().GetNextExp(), expTrans);
            }else
            {
                NGUIUtility.SetLabelText(currentItem_.GetSailor().GetExp() + "/" + "Max", expTrans);
            }
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_attribute_dream_work"), dreamWorkLabelTrans);
			NGUIUtility.SetLabelText(currentItem_.GetSailor().GetDreamWorkText(), dreamWorkTrans);
			NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().GetDreamWorkColor(currentItem_.GetSailor().GetDreamWork()), dreamWorkTrans);
			// Dream work id 99 gets an outline effect on its label; every other id gets a shadow.
			if(currentItem_.GetSailor().GetDreamWork() == 99){
				NGUIUtility.SetLabelEffect(UILabel.Effect.Outline, dreamWorkTrans);
			}else{
				NGUIUtility.SetLabelEffect(UILabel.Effect.Shadow, dreamWorkTrans);
			}
        }
    }
	
	/// <summary>
	/// Both labels format localised strings with the current book counts from PlayerInfo; this runs
	/// once at Init and after each successful upgrade.
	/// </summary>
	private void RefreshBooks()
	{
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_exp_small_book"), PlayerInfo.GetInstance().GetSmallExpBook()), smallBookTrans);
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_exp_large_book"), PlayerInfo.GetInstance().GetLargeExpBook()), largeBookTrans);
	}


}
