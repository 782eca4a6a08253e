/*
 * Lists the sailors held in prison and lets the player recruit one, free one, or free all of them.
 * Init sets labels and sends command 21202, whose reply fills SailorManager's prison list.
 * RefreshSailors then rebuilds one item per sailor in uiGrid and updates the capacity text, the
 * slider and the empty-list panel. Selecting an item stores it in currentItem_ and opens a detail
 * panel whose recruit and free callbacks act on that stored item, and the server replies clear it
 * again. loadCommand_ is reused for every request, so it holds only the latest one.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrisonController : UIRootComponent {
	/// <summary>
	/// The item that the detail panel's actions refer to. OnSelectItem sets it, and a recruit
	/// reply, a free reply or a failed reply clears it.
	/// </summary>
	private PrisonListItemController currentItem_;
	private SocketNetCommand loadCommand_;
	private SailorInfo rewardSailor_;
	
	protected List<PrisonListItemController> sailorItems_ = new List<PrisonListItemController>();
	
	public Transform titleTrans;
	public UIGrid uiGrid;
	public Transform closeTrans;
	public Transform extendTrans;
	public Transform capacityTxt;
	public UISlider capacityProgress;
	
	private static string LIST_PATH = "GUI/Sailor/PrisonPanel";
	
    public static PrisonController Create()
    {
        GameObject gameObject = (GameObject)Instantiate((GameObject)Resources.Load(LIST_PATH));
        PrisonController prisonController = gameObject.GetComponent<PrisonController>();
        prisonController.Init();
        
        return prisonController;
    }	
	
	private void Init() {
		// language		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_prison_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText ("dialog_button_free_all"), extendTrans);		
		RequestSailors();
	}
	
	public override void PostStart() {
		ResetShineAnchor();	
	}
	
	private void RequestSailors() {
		loadCommand_ = new SocketNetCommand(21202,
											new SystemDelegate.NetDelegate(OnLoadSailorsSuccess),
											new SystemDelegate.NetDelegate(OnLoadSailorsFail));
		loadCommand_.UseSign();
		SocketManager.GetInstance().Send(loadCommand_);
	}
	
	private void OnLoadSailorsSuccess(MiniJson.JsonValue jsonData) {
		SailorManager.GetInstance().SetPrisonSailors(jsonData.Get("sailors"));
		RefreshSailors();
	}
	
	private void OnLoadSailorsFail(MiniJson.JsonValue jsonData) {
		int sc = jsonData.Get("sc").GetInt();
		// An sc of -2000 closes the panel without rebuilding. Any other failure still rebuilds the
		// list from whatever SailorManager already holds.
		if (sc == -2000) {
			End();
			return;	
		} 
		RefreshSailors();
	}
	
	private void RefreshSailors() {
		// Old items are ended and cleared before new ones are created, so the grid never holds
		// both sets at once.
		foreach (PrisonListItemController item in sailorItems_) {
			item.End();
		}
		
		sailorItems_.Clear();
		List<SailorInfo> sailors = SailorManager.GetInstance().GetPrisonSailors();
		foreach (SailorInfo sailor in sailors) {
			PrisonListItemController item = PrisonListItemController.Create(sailor, 
											new PrisonListItemController.PrisonDelegate(OnSelectItem), uiGrid.gameObject);				
			sailorItems_.Add(item);
		}
		// Reposition lays out the newly parented items. RefreshCapacity then updates the count,
		// the slider and the no-data panel.
		uiGrid.Reposition();
		RefreshCapacity();
	}

	public void OnFreeAll() {
		UIConfirmController.CreateWithText(new SystemDelegate.GoDelegate(OnFreeAllConfirm), null,
			LanguageManager.GetInstance().GetText("dialog_prison_free_all_notify"));
	}

	private void OnFreeAllConfirm(GameObject go) {
		// With an empty list nothing is sent, although the confirm dialog has already been shown.
		if (sailorItems_.Count <= 0) {
			return;
		}
		loadCommand_ = new SocketNetCommand(21211, 
			new SystemDelegate.NetDelegate(OnFreeAllConfirmSuccess));
		SocketManager.GetInstance().Send(loadCommand_);
	}

	private void OnFreeAllConfirmSuccess(MiniJson.JsonValue jsonData) {
		NetUtility.ProcessCurrency(jsonData, true);
		// Low-star sailors are dropped locally instead of asking for the list again, and the items
		// are then rebuilt from what remains.
		SailorManager.GetInstance().RemoveLowStarSailors();
		RefreshSailors();		
		RefreshCapacity();		
		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Free);
	}

	public void OnClose() {	
		// Clears the living-cabin recruit flag that SailorListController sets before opening the
		// recruit flow. Later recruits from other places then leave out sailorCabinId.
		SessionManager.GetInstance().SetLivingCabinRecruit(false);	
		End();
	}	
	
	public void OnRecruitFirst() {
		// Needs at least one item in sailorItems_.
		OnSelectItem(sailorItems_[0]);
	}
	
	public void OnSelectItem(PrisonListItemController item) {
		currentItem_ = item;
		GameObject panel = PrisonSailorDetailController.Create(currentItem_.GetSailor(), 
			new SystemDelegate.VoidDelegate(OnRecruitSailor),
			new SystemDelegate.VoidDelegate(OnFreeSailor)).gameObject;
		// While a guide is running, the detail panel is also pushed onto the navigator stack.
		if (GuideManager.GetInstance().IsWorking()) {
			NavigatorManager.GetInstance().PushUI(panel);
		}
	}
	
	public void OnRecruitSailor() {
		// Two local checks run before any request: first a free living room on the current ship,
		// then enough coin for this sailor's cost. Either failure shows a short tip and sends
		// nothing.
		if (!PlayerInfo.GetInstance().GetCurShip().CanEmploy()) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_living_room"));
			return;
		}
		
		if (!PlayerInfo.GetInstance().IsCoinEnough(currentItem_.GetSailor().GetCostCoin())) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
			return;
		}
		
		RequestRecruit();
	}
	
	public void OnCancelRequest() {
		Debug.Log ("cancel request");	
	}
	
	public void RequestRecruit() {
		loadCommand_ = new SocketNetCommand(21216, 
											new SystemDelegate.NetDelegate(OnRecruitSuccess),
											new SystemDelegate.NetDelegate(OnFail));
		loadCommand_.AddField("id", currentItem_.GetSailor().GetID());
		loadCommand_.AddField("type", 1);
        // sailorCabinId 0 is added only when the recruit began from the living-cabin flow.
        if (SessionManager.GetInstance().IsLivingCabinRecruit()) {
            loadCommand_.AddField("sailorCabinId", 0);
        }
		SocketManager.GetInstance().Send(loadCommand_);
	}
	
	private void OnRecruitSuccess(MiniJson.JsonValue jsonData) {
		NetUtility.ProcessCurrency(jsonData, true);	
		// The recruited sailor is built from the reply's sailor object. The prison entry is
		// removed from SailorManager separately.
		SailorInfo sailor = new SailorInfo();
		sailor.Init(jsonData.Get("sailor"));
		SailorManager.GetInstance().RecruitSailor(sailor);
		SailorManager.GetInstance().RemovePrisonSailor(currentItem_.GetSailor());
		DeleteItem(currentItem_);
		SailorShareHelper.Share(sailor);
		// Cleared only after DeleteItem, which works on currentItem_.
		currentItem_ = null;
	}

	public void OnFreeSailor() {
		OnFreeSailorRequest();
	}

	public void OnFreeSailorRequest() {
		loadCommand_ = new SocketNetCommand(21208, 
				new SystemDelegate.NetDelegate(OnFreeSuccess),
				new SystemDelegate.NetDelegate(OnFail));
		loadCommand_.AddField("id", currentItem_.GetSailor().GetID());
		SocketManager.GetInstance().Send(loadCommand_);
	}
	
	private void OnFreeSuccess(MiniJson.JsonValue jsonData) {
		NetUtility.ProcessCurrency(jsonData, true);
		SailorManager.GetInstance().RemovePrisonSailor(currentItem_.GetSailor());
		DeleteItem(currentItem_);
		currentItem_ = null;
		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Free);
	}
	
	/// <summary>
	/// On failure only the selection is cleared, and the item stays in the list.
	/// </summary>
	private void OnFail(MiniJson.JsonValue jsonData) {
		currentItem_ = null;
	}
	
	private void DeleteItem(PrisonListItemController item) {
		// Removes and ends currentItem_, so callers must still have it set. They clear it only
		// after this returns.
		sailorItems_.Remove(currentItem_);
        currentItem_.End();
		uiGrid.Reposition();
		RefreshCapacity();
	}
	
	private void RefreshCapacity() {
		NGUIUtility.SetLabelText(sailorItems_.Count + "/" + PlayerInfo.GetInstance().GetJailCapacity(), capacityTxt);
		// A capacity of 0 or less gives an empty slider instead of a division. For example, 3
		// items with a capacity of 10 give 0.3, and the label reads 3/10.
		capacityProgress.sliderValue = PlayerInfo.GetInstance().GetJailCapacity() <= 0 ?
									0.0f : System.Convert.ToSingle(sailorItems_.Count) /
									System.Convert.ToSingle(PlayerInfo.GetInstance().GetJailCapacity());
		DetectDragPanelMove();		
		RefreshDataPanel ();
	}

	private void RefreshDataPanel () {
        // The no-data panel is shown exactly when the list is empty and removed otherwise.
        if (sailorItems_.Count == 0) {
            AddNoDataPanel();
        } else {
            RemoveNoDataPanel();        
        }
	}
}
