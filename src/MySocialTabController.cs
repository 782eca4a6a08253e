/*
 * Shows a two-tab social panel, tribute and social log, built from a prefab. Create instantiates
 * it, and Init makes both tab controllers, parents them under the panel in an inactive state and
 * activates the one chosen by isSocialLog; NextFrame applies the same choice again. Switching tabs
 * deactivates the current one, activates the other and swaps the tab background sprites, and
 * closing ends both tabs before the panel.
 */
using UnityEngine;




public class MySocialTabController : UIRootComponent {
#region Prefab
    private static string GUI_PATH = "GUI/Friend/MySocialTabPanel";
    public LanguageFriendSocialTextPair tributeTabTitle;
    public LanguageFriendSocialTextPair logTabTitle;
    public LanguageBasicTextPair closeLabel;


    public Transform tributeTabTitleBg;
    public Transform logTabTitleBg;

#endregion
    private TabItemController activeTab_;
    private TabItemController tributeController_;
    private TabItemController logController_;
    private bool isSocialLog_;

    public static MySocialTabController Create(bool isSocialLog){
	GameObject go = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		MySocialTabController result = go.GetComponent<MySocialTabController>();
		result.Init(isSocialLog);
		return result;
    }


    private void Init(bool isSocialLog){
	isSocialLog_ = isSocialLog;
	tributeTabTitle.Refresh();
	logTabTitle.Refresh();
	closeLabel.Refresh();
	tributeController_ = FriendTributeController.Create(false);
	AddTab(tributeController_);
	logController_ = FriendSocialLogController.Create();
	AddTab(logController_);
	if(!isSocialLog_){
		activeTab_ = tributeController_;
		tributeController_.ActiveTab();
		AssignTabs();
	}else{
		activeTab_ = logController_;
		activeTab_.ActiveTab();
		AssignTabs();
	}
    }

    public override void NextFrame(){
    	base.NextFrame();
	if(!isSocialLog_){
		activeTab_ = tributeController_;
		tributeController_.ActiveTab();
		AssignTabs();
	}else{
		activeTab_ = logController_;
		activeTab_.ActiveTab();
		AssignTabs();
	}

    }

    public void OnClose(){
	// Closing is refused while ExecutionManager reports a pending task.
	if(ExecutionManager.GetInstance().HasTask())
		return;
	tributeController_.End();
	logController_.End();
	End();
    }

    public void OnTabTribute(){
	// Tapping the tab that is already active does nothing, so it isn't deactivated and
	// reactivated.
	if(activeTab_ == tributeController_)
		return;
	activeTab_.InActiveTab();
	activeTab_ = tributeController_;
	activeTab_.ActiveTab();
	AssignTabs();
    }
    public void OnTabLogs(){
	if(activeTab_ == logController_)
		return;
	activeTab_.InActiveTab();
	activeTab_ = logController_;
	activeTab_.ActiveTab();
	AssignTabs();
    }

    private void AssignTabs(){
	// Exactly one background gets the selected sprite, the one whose controller is activeTab_.
	NGUIUtility.SetSprite(activeTab_ == tributeController_? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL, tributeTabTitleBg);
	NGUIUtility.SetSprite(activeTab_ == logController_? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL, logTabTitleBg);
    }

    private void AddTab(TabItemController tabItem){
	NGUIUtility.SetParent(tabItem.gameObject, gameObject);
	// Only z is overridden to -1; the tab keeps the x and y it has after parenting.
	Vector3 localPos = tabItem.transform.localPosition;
	localPos.z = -1f;
	tabItem.transform.localPosition = localPos;
	tabItem.InActiveTab();
    }

}
