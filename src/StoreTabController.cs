/*
 * Hosts the store and knapsack-info tabs in one window. Init refreshes the text labels, creates
 * the StoreController for the given friend id (null through the parameterless Create) and builds a
 * tab from preKnapsackInfoObj, parenting both as inactive. NextFrame activates the store tab, and
 * the tab handlers swap the active tab and update the title sprites.
 */
using UnityEngine;

public class StoreTabController : UIRootComponent {
	private const string GUI_PATH = "GUI/Store/StoreTabPanel";

	public LanguageTitlesTextPair storeTitleLabel;
	public LanguageTitlesTextPair knapsackInfoLabel;
	public LanguageBasicTextPair closeBtnLabel;

	public GameObject preKnapsackInfoObj;
	public Transform storeTabTitleBg;
	public Transform knapsackTabTitleBg;
	
	private StoreController storeController_;
	private TabItemController knapsackInfoController_;
	/// <summary>
	/// This is set only in NextFrame, so the tab handlers and OnClose depend on NextFrame having
	/// run first.
	/// </summary>
	private TabItemController activeTab_;
	
	public static StoreTabController Create(string friendId) {
		GameObject gameObj = GameObject.Instantiate((GameObject)Resources.Load(GUI_PATH)) as GameObject;
		StoreTabController controller = gameObj.GetComponent<StoreTabController>() as StoreTabController;
		controller.Init(friendId);
		return controller;
	}

	public static StoreTabController Create() {
		return Create(null);
	}
	
	public void Init(string friendId) {
		storeTitleLabel.Refresh();
		knapsackInfoLabel.Refresh();
		closeBtnLabel.Refresh();
		
		storeController_ = StoreController.Create(friendId);
		AddTab(storeController_);
		knapsackInfoController_ = TabItemController.Create(preKnapsackInfoObj, gameObject);
		AddTab(knapsackInfoController_);
	}

	public override void NextFrame() {
		base.NextFrame();

		activeTab_ = storeController_;
		storeController_.ActiveTab();
		AssignTabs();
	}
	
	public void OnTabStore() {
		// Switching deactivates and hides the current tab before showing and activating the new
		// one. Pressing the tab that is already active does nothing.
		if(activeTab_ == storeController_)
			return;
		
		activeTab_.InActiveTab();
		activeTab_.gameObject.SetActive(false);
		activeTab_ = storeController_;
		activeTab_.gameObject.SetActive(true);
		activeTab_.ActiveTab();
		AssignTabs();
	}
	
	public void OnTabKnapsack() {
		if(activeTab_ == knapsackInfoController_)
			return;
		
		activeTab_.InActiveTab();
		activeTab_.gameObject.SetActive(false);
		activeTab_ = knapsackInfoController_;
		activeTab_.gameObject.SetActive(true);
		activeTab_.ActiveTab();
		AssignTabs();
	}
	
	public void OnClose() {
		// The active tab is deactivated before the window ends.
		activeTab_.InActiveTab();
		End();
	}

	private void AddTab(TabItemController tabItem) {
		NGUIUtility.SetParent(tabItem.gameObject, gameObject);
		tabItem.transform.localPosition = NGUIUtility.GetRefineVec(tabItem.transform.localPosition, Vector3Flag.z, -1);
		tabItem.InActiveTab();
	}
	
	private void AssignTabs() {	
		// Exactly one title background gets the selected sprite, the one matching activeTab_.
		NGUIUtility.SetSprite(activeTab_ == storeController_ ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL, storeTabTitleBg);
		NGUIUtility.SetSprite(activeTab_ == knapsackInfoController_ ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL, knapsackTabTitleBg);
	}
}
