/*
 * Tab for rerolling a sailor's dream work with a refresh card and then saving the result.
 * Selecting a sailor redraws the panel and discards any pending roll. OnWorkReset sends a
 * RESET_DREAM_WORK request whose reply stores the rolled id in currentWorkId_ and shows it beside
 * the current work. OnSave then sends ENTER_DREAM_WORK with that id, and the success handler
 * writes it to the sailor locally. currentWorkId_ is the shared pending state: it is 0 when
 * nothing is rolled, and IsNotify reports true while a roll waits to be saved.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class SailorWorkResetController : TabItemController
{
    public Transform resetButtonTrans;
	public Transform enterButtonTrans;
	
	public GameObject moneyObj;
	public Transform moneyIconTrans;
	
    public Transform sailorIconTrans;
    public Transform sailorNameTrans;
    public Transform currentWorkNameTrans;
	public Transform resetWorkNameTrans;
	
    public UIGrid uiGrid;
    public GameObject headShadowObj;
	
    static string GUI_PATH = "GUI/Sailor/SailorWorkResetPanel";
	
	static string MONEY_NOTIFY_KEY = "SailorWork";
    static string JSON_FREE_REFRESH = "freeRefresh";
    static string JSON_DREAM_WORK_ID = "dreamWorkId";
    static string JSON_SAILOR_ID = "sailorId";

    private SailorWorkResetListItemController currentItem_ = null;
    protected List<SailorWorkResetListItemController> sailorItems_ = new List<SailorWorkResetListItemController>();
    /// <summary>
    /// Work id from the last reset reply; 0 or less means there is nothing to save. Every
    /// ReSelectSailor clears it.
    /// </summary>
    private int currentWorkId_ = 0;
    private SocketNetCommand loadCommand_;
    /// <summary>
    /// Captured when the save request is sent, so the reply updates that sailor with that id even
    /// if the selection or the roll changed meanwhile.
    /// </summary>
    private SailorInfo savingSailor_ = null;
    private int savingWorkId_ = 0;

    public static SailorWorkResetController Create()
    {
        GameObject go = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        SailorWorkResetController sailorUpgradeController = go.GetComponent<SailorWorkResetController>();
        sailorUpgradeController.Init();
        return sailorUpgradeController;
    }
	
    private void Init()
    {
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_work_reset"), resetButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_work_enter"), enterButtonTrans);
		currentWorkId_ = 0;
        SetResetButtonNotify();
    }
	
	public override void  ActiveTab()
	{
		NGUITools.SetActive(gameObject, true);
		currentItem_ = null;
		ReSelectSailor();
		ResetShineAnchor();
		// RefreshSailors only appends, so the old rows are destroyed here to keep each sailor
		// listed once.
		ClearSailors();
		
		base.ActiveTab();
	}
	
	public override void  NextFrame()
	{
		base.NextFrame();
		RefreshSailors();
	}
	
	public override void  NextSecFrame()
	{
		DetectDragPanelMove();
	}
	
	public override void InActiveTab()
	{
		base.InActiveTab();
		StopAnchorAction();
		NGUITools.SetActive(gameObject, false);
	}
	
    private void ClearSailors()
    {
        foreach(SailorWorkResetListItemController item in sailorItems_)
        {
            item.End();
        }
        sailorItems_.Clear();
    }

    private void RefreshSailors()
    {
        ShipInfo ship =  PlayerInfo.GetInstance().GetCurShip();
        List<SailorInfo> sailors = ship.GetSailorList();
        foreach(SailorInfo sailor in sailors)
        {
			// Sailors with a star value of 5 get no row, so they cannot be selected here.
			if(sailor.GetStar() != 5)
			{
				SailorWorkResetListItemController item = SailorWorkResetListItemController.Create(sailor, SelectItem, uiGrid.gameObject);
				sailorItems_.Add(item);
			}
        }
		uiGrid.Reposition();
    }
	
    private void SelectItem(SailorWorkResetListItemController item)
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
		// Expects at least one row; with every sailor filtered out or none aboard, index 0 throws
		// ArgumentOutOfRangeException.
		SelectItem(sailorItems_[0]);
	}
	
    public void OnWorkReset()
    {
        if(currentItem_ == null){
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_select_sailor"));
            return ;
        }
		// A reset needs a SailorWorkRefreshCard; without one only a tip is shown and no request
		// goes out.
		if(!KnapsackManager.GetInstance().HasItem(KnapsackType.SailorWorkRefreshCard))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_dream_work_card"));
			return ;
		}
		ResetWorkRequest();
    }
	
    private void ResetWorkRequest()
    {
        // Both reply handlers call SetResetButtonNotify, so the card icon follows the card count
        // whether the reset succeeded or failed.
        loadCommand_ = new SocketNetCommand((short)NetCommand.l_RESET_DREAM_WORK, ResetWorkSuccess, ResetWorkFail);
        loadCommand_.AddField("gpId", PlayerInfo.GetInstance().GetUserId()); 
        loadCommand_.AddField(JSON_SAILOR_ID, currentItem_.GetSailor().GetID()); 
		if(KnapsackManager.GetInstance().HasItem(KnapsackType.SailorWorkRefreshCard))
		{
        	// The card flag is added only while the player holds a card; OnWorkReset has checked
        	// this just before.
        	loadCommand_.AddField("card", 1); 
		}
        SocketManager.GetInstance().Send(loadCommand_);
    }

    private void ResetWorkSuccess(JsonValue jsonData)
    {
		NetUtility.ProcessCurrency(jsonData, true);
		// The rolled id is only shown, not applied; the sailor keeps its work until OnSave
		// succeeds.
		currentWorkId_ = jsonData.Get(JSON_DREAM_WORK_ID).GetInt();
		SetResetWorkDetail();
		SetResetButtonNotify();
    }
    
    private void ResetWorkFail(JsonValue jsonData)
    {
        SetResetButtonNotify();
    }

    public void OnSave()
    {
        if(currentItem_ == null){
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_select_sailor"));
			return ;
		}
        // Saving needs a roll for the current selection; since ReSelectSailor clears
        // currentWorkId_, changing sailor after a reset blocks the save.
        if(currentWorkId_ <= 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_dream_work_reset_no_request_save"));
            return ;
        }
        EnterResetWorkRequest();
    }

    private void EnterResetWorkRequest()
    {
        savingSailor_ = currentItem_.GetSailor();
        savingWorkId_ = currentWorkId_;
        loadCommand_ = new SocketNetCommand((short)NetCommand.l_ENTER_DREAM_WORK, EnterResetWorkSuccess, EnterResetWorkFail);
        loadCommand_.AddField(JSON_SAILOR_ID, currentItem_.GetSailor().GetID()); 
        loadCommand_.AddField(JSON_DREAM_WORK_ID, currentWorkId_); 
        SocketManager.GetInstance().Send(loadCommand_);
    }

    /// <summary>
    /// The rolled id is written to the sailor it was saved for only after the server confirms.
    /// ReSelectSailor then clears the pending roll when that sailor is still selected.
    /// </summary>
    private void EnterResetWorkSuccess(JsonValue jsonData)
    {
		savingSailor_.SetDreamWork(savingWorkId_);
        foreach(SailorWorkResetListItemController item in sailorItems_)
        {
            if(item.GetSailor() == savingSailor_)
            {
                item.Refresh();
            }
        }
        if(currentItem_ != null && currentItem_.GetSailor() == savingSailor_)
        {
            ReSelectSailor();
        }
    }

    /// <summary>
    /// A failed save leaves currentWorkId_ set, so the same roll can be saved again.
    /// </summary>
    private void EnterResetWorkFail(JsonValue jsonData)
    {
    }

    private void SetResetButtonNotify()
    {
		// With a card held, the cost icon shows the card's icon. Without one, the cost widget is
		// hidden and the reset button's local position is recomputed along x through GetRefineVec.
		if(KnapsackManager.GetInstance().HasItem(KnapsackType.SailorWorkRefreshCard))
		{
			NGUITools.SetActive(moneyObj, true);
			NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(KnapsackType.SailorWorkRefreshCard), moneyIconTrans);
		}else
		{
			NGUITools.SetActive(moneyObj, false);
			resetButtonTrans.transform.localPosition = NGUIUtility.GetRefineVec(resetButtonTrans.transform.localPosition, Vector3Flag.x, 0);
		}
    }

	/// <summary>
	/// Chooses the label for the rolled id. A business cabin id is named through its model prefab's
	/// localisation id, 99 uses the dialog_all_dream_work text, and any other id is looked up by
	/// its own number as a string.
	/// </summary>
	private void SetResetWorkDetail()
	{
        if(currentWorkId_ <= 0)
        {
            NGUIUtility.SetLabelText(string.Empty, resetWorkNameTrans);
        }else{
            string name;
            if(CabinConfigManager.GetInstance().IsBusinessCabin(currentWorkId_)){
                string prefabName = CabinFactory.GetInstance().GetModelObjectName(currentWorkId_);
                name = LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalId(prefabName));
            }else if(currentWorkId_ == 99){
                name = LanguageManager.GetInstance().GetText("dialog_all_dream_work");
            }else
            {
                name = LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalId(currentWorkId_.ToString()));
            }
			NGUIUtility.SetLabelText(name, resetWorkNameTrans);
            NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().GetDreamWorkColor(currentWorkId_), resetWorkNameTrans);
            if(currentWorkId_ == 99){
                NGUIUtility.SetLabelEffect(UILabel.Effect.Outline, resetWorkNameTrans);
            }else{
                NGUIUtility.SetLabelEffect(UILabel.Effect.Shadow, resetWorkNameTrans);
            }
        }
	}

    private void ReSelectSailor()
    {
        if(currentItem_ == null)
        {
            NGUITools.SetActive(sailorIconTrans.gameObject, false);
            NGUITools.SetActive(headShadowObj, true);
            NGUIUtility.SetLabelText(string.Empty, sailorNameTrans);
            NGUIUtility.SetLabelText(string.Empty, currentWorkNameTrans);
        }else
        {
            NGUITools.SetActive(sailorIconTrans.gameObject, true);
            NGUITools.SetActive(headShadowObj, false);
            NGUIUtility.SetSprite(currentItem_.GetSailor().GetIconImage(), sailorIconTrans);
            NGUIUtility.SetLabelText(currentItem_.GetSailor().GetLocalName(), sailorNameTrans);
            // Sets the UILabel color directly, so the name label must carry a UILabel component;
            // the star value indexes sailorQualityColors.
            sailorNameTrans.GetComponent<UILabel>().color = ColorsFactory.GetInstance().sailorQualityColors[currentItem_.GetSailor().GetStar()];
            NGUIUtility.SetLabelText(currentItem_.GetSailor().GetDreamWorkText(), currentWorkNameTrans);
            NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().GetDreamWorkColor(currentItem_.GetSailor().GetDreamWork()), currentWorkNameTrans);
            if(currentItem_.GetSailor().GetDreamWork() == 99){
                NGUIUtility.SetLabelEffect(UILabel.Effect.Outline, currentWorkNameTrans);
            }else{
                NGUIUtility.SetLabelEffect(UILabel.Effect.Shadow, currentWorkNameTrans);
            }
        }
        // Runs on every selection change and on each tab activation, so a roll made for one sailor
        // is dropped when another is selected.
        currentWorkId_ = 0;
		SetResetWorkDetail();
    }

	public override bool IsNotify()
	{
		return IsRefreshedWork();
	}

	public bool IsRefreshedWork()
	{
		return currentWorkId_ > 0;
	}

}
