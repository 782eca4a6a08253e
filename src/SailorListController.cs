/*
 * Shows the current ship's sailors as a tab page in an infinite scroller, with one extra empty
 * slot while living capacity exceeds the sailor count. Init hides the page and registers
 * ReloadSailors as the tab controller's state-change delegate. The first ActiveTab installs the
 * scroller's item handler. Later activations, resumes, item refreshes and state changes call
 * ReloadSailors, which recomputes the total and repositions the scroller. Choosing the empty slot
 * marks a living-cabin recruit with cabin id 0 and opens BarOrPrisonController.
 */
using UnityEngine;
using System.Collections.Generic;

public class SailorListController : TabItemController {
	private static string GUI_PATH = "GUI/Sailor/SailorListPanel";
	
	private SailorListItemController currentItem_;

	private SocketNetCommand loadCommand_;
	private SailorTabController sailorTabController_;
	public UIGrid uiGrid;
	private float listPosX_;
	public int screenItemCount = 4;
	public UIInfiniteScroller scroller;
	public int limitItemCount1_ = 0;
	public int limitItemCount2_ = 0;

	public int itemWidth_ = 150;
	private Bounds bound_;
	private Vector2 max_;
	private Vector3 offset_;
	/// <summary>
	/// Stays false until the first activation installs the scroller handlers; later activations
	/// only reload.
	/// </summary>
	private bool isOpen = false;
	private bool isActive_;
	private int limitMax_;
	private List<SailorInfo> sailorList_;

	static UIInfiniteScroller.OnItemHandler mv;

	public static SailorListController Create(SailorTabController sailorTabController) {
		GameObject gameObject = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		SailorListController controller = gameObject.GetComponent<SailorListController>();
		controller.Init(sailorTabController);
		return controller;
	}	

	private void Init(SailorTabController sailorTabController) {
		sailorTabController_ = sailorTabController;
		sailorTabController_.stateChgDelegate = new SailorTabController.StateChgDelegate(ReloadSailors);
		isOpen = false;
		NGUITools.SetActive (gameObject, false);
		
	}
	public override void ActiveTab() {
		NGUITools.SetActive(gameObject, true);
		ResetShineAnchor();
		base.ActiveTab();
		if (!isOpen) {
			RefreshSailors();		
			isOpen = true;
			} else {
				ReloadSailors();
			}

	}

	public override void NextFrame() {
		base.NextFrame();
		dragPanel.isSpringPositive = true;
		// Records the drag panel's x after the base class's next-frame step has run.
		listPosX_ = dragPanel.transform.localPosition.x;
		isActive_ = true;
	}	

	public override void Unactive() {
		isActive_ = false;
	}

	public override void InActiveTab() {
		base.InActiveTab();
		StopAnchorAction();
		
		NGUITools.SetActive(gameObject, false);
	}
	
	private void RefreshSailors() {

		sailorList_ = PlayerInfo.GetInstance().GetCurShip().GetSailorList();
		limitMax_ = CabinManager.GetInstance().GetLivingCapacity();
		// Runs for each slot the scroller fills, and indexes at or past total are ignored. Slots
		// below the sailor count get that sailor, and the rest become empty slots. For example, a
		// capacity of 5 with 3 sailors gives a total of 4 with slot 3 empty, while a capacity of 3
		// with 3 sailors gives a total of 3 and no empty slot.
		scroller.onAddItemEventHandler = (go, index) => {
			if (index >= scroller.total){
				return;
			}
			// The total is recomputed from the current fields on each call, so a list replaced by
			// ReloadSailors is used here too.
			if (limitMax_ > sailorList_.Count){
				scroller.total = sailorList_.Count + 1;
			}else{
				scroller.total = sailorList_.Count;
			}

			SailorListItemController item = go.GetComponent<SailorListItemController>();
			// Each fill runs Init and sets both callbacks again before setting the sailor or the
			// empty state.
			item.Init();
			item.SetCallback(new SailorListItemController.SailorListDelegate(OnSelectItem));	
			item.SetRefreshCallback(new SystemDelegate.VoidDelegate(ReloadSailors));	
			if (index < sailorList_.Count){
				item.SetSailor(sailorList_[index]);
				item.SetHasData();
			}else{
				item.SetNoData();
			}
		};
		scroller.onDragDelItemEventHandler = (go, index) => {
			
			
		};

		scroller.Reposition();
	
	}
	public override void OnResume() {
		base.OnResume();
		ReloadSailors();
	}
	public void OnSelectItem(SailorListItemController item) {
		currentItem_ = item;
		// Only the empty slot starts a recruit. Selecting a sailor just records currentItem_.
		if (currentItem_.IsNoData()) {
			SessionManager.GetInstance().SetLivingCabinRecruit(true);		
            SessionManager.GetInstance().SetLivingCabinId(0);
			BarOrPrisonController.Create();
		}			
	}
	
	public void ReloadSailors() {
		limitMax_ = CabinManager.GetInstance().GetLivingCapacity();
		sailorList_ = PlayerInfo.GetInstance().GetCurShip().GetSailorList();	
		Debug.Log ("ReloadSailors..." + limitMax_ + "sailorList_" + sailorList_.Count);
		// Uses the same one-extra-slot rule as the item handler, and Reposition(false) then
		// redraws with the new total.
		if (limitMax_ > sailorList_.Count){
			scroller.total = sailorList_.Count + 1;
		}else{
			scroller.total = sailorList_.Count;
		}
		scroller.Reposition(false);
		dragPanel.isSpringPositive = true;
		// The tab controller's capacity display is updated last, after the list is redrawn.
		sailorTabController_.RefreshCapacity();

	}
}
