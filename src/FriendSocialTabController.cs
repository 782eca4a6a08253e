/*
 * Two-tab panel for a friend's social view. Init builds a tribute tab and a store tab for the
 * current friend player and parents both, hidden, under this panel; the next frame activates the
 * tribute tab. activeTab_ tracks which tab is shown, and switching hides the old tab, shows the
 * new one and updates both header sprites through AssignTabs. The store tab opens only once the
 * friend's level reaches the configured minimum.
 */
using UnityEngine;

public class FriendSocialTabController : UIRootComponent {

	private static string GUI_PATH = "GUI/Friend/FriendSocialTabPanel";
 	
	public LanguageFriendSocialTextPair tributeTabTitle;
	public Transform tributeTabTitleBg;
	public Transform storeTabTitleBg;
	
	public LanguageFriendSocialTextPair friendStoreTabTitle;
	public LanguageBasicTextPair closeLabel;
	
	private TabItemController activeTab_;
	private TabItemController tributeController_;
	private TabItemController storeController_;
	
	public static FriendSocialTabController Create() {
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		FriendSocialTabController friendStoreTabController = obj.GetComponent<FriendSocialTabController>();
		friendStoreTabController.Init();
		return friendStoreTabController;
	}
	
	private void Init() {
		tributeTabTitle.Refresh();
		friendStoreTabTitle.Refresh();
		closeLabel.Refresh();
		
		tributeController_ = FriendTributeController.Create(true);
		AddTab(tributeController_);
		// The store is created for the friend's user id, not for the local player.
		storeController_ = StoreController.Create(FriendManager.GetInstance().GetFriendPlayerInfo().GetUserId());
		AddTab(storeController_);
	}
	
	public override void NextFrame() {
		base.NextFrame();
		activeTab_ = tributeController_;
		tributeController_.ActiveTab();
		AssignTabs();
	}
	
	public void OnClose() {
		// Closing is ignored while ExecutionManager still has a task pending.
		if (ExecutionManager.GetInstance().HasTask()) {
			return;
		} 
		// Both tabs are ended before the panel itself.
		tributeController_.End();
		storeController_.End();
		End();
	}
	
	public void OnTabTribute() {
		if (activeTab_ == tributeController_) {
			return;
		}
		activeTab_.InActiveTab();
		activeTab_ = tributeController_;
		activeTab_.ActiveTab();
		AssignTabs();
	}
	
	public void OnTabStore() {
		if (activeTab_ == storeController_) {
			return;
		}
		// Below the minimum level, a tip names the required level and the current tab stays
		// active.
		if (FriendManager.GetInstance().GetFriendPlayerInfo().GetLevel() < GlobalConfigManager.BaseLevelOfFriendStore) {
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_no_store.ToString()), GlobalConfigManager.BaseLevelOfFriendStore));
			return;
		}
		activeTab_.InActiveTab();
		activeTab_ = storeController_;
		activeTab_.ActiveTab();
		AssignTabs();
	}
	
	
	private void AssignTabs() {
		// Each header gets the selected sprite only if its controller is the active one, so at
		// most one header appears selected.
		NGUIUtility.SetSprite((activeTab_ == tributeController_) ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL, tributeTabTitleBg);
		NGUIUtility.SetSprite((activeTab_ == storeController_) ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL, storeTabTitleBg);
	}
	
	private void AddTab(TabItemController tabItem) {
		NGUIUtility.SetParent(tabItem.gameObject, gameObject);
		Vector3 pos = tabItem.transform.localPosition;
		pos.z = -1f;
		tabItem.transform.localPosition = pos;
		// New tabs start hidden; NextFrame decides which one is shown first.
		tabItem.InActiveTab();
	}
}
