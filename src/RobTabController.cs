/*
 * Runs a two-tab panel with a rob tab and a convoy tab. Create instantiates the prefab, and Init
 * fills the localized title and close labels. NextFrame then builds both tab controllers, parents
 * them under this panel and makes the rob tab active. OnTabRob and OnTabConvoy swap the active
 * tab, and AssignTabs repaints the two header backgrounds to match. activeTab_ stays null until
 * NextFrame has run, so tab switching, OnResume and OnClose depend on that call coming first.
 */
using UnityEngine;
using System.Collections.Generic;

public class RobTabController : UIRootComponent {
	private static string GUI_PATH = "GUI/Warfare/Pirate/RobTabPanel";
	
	public UILabel robLabel;
	public UILabel convoyLabel;
	public UILabel closeLabel_;
	public Transform robTitleBg;
	public Transform convoyTitleBg;
	
	public GameObject preRobInfoSimpleItem;
	public GameObject preRobInfoItem;
	public GameObject preRankList;
	
	private TabItemController robTabController_;
	private TabItemController convoyTabController_;
	
	private TabItemController activeTab_;
	private List<RobInfoSimpleItemController> infoBarItemControllers_ = new List<RobInfoSimpleItemController>(); 
	
	/// <summary>
	/// The prefab is loaded from GUI_PATH and Init runs before the controller is returned, so
	/// callers receive filled labels.
	/// </summary>
	public static RobTabController Create() {
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		RobTabController ctrl = go.GetComponent<RobTabController>();
		ctrl.Init();
		return ctrl;
	}
	
	private void Init() {
		robLabel.text = LanguageManager.GetInstance().GetText("dialog_rob_title");
		convoyLabel.text = LanguageManager.GetInstance().GetText("dialog_convoy_title");
		closeLabel_.text = LanguageManager.GetInstance().GetText("dialog_button_close");
	}
	
	/// <summary>
	/// The tabs are built here rather than in Init, and this is where activeTab_ first gets a
	/// value.
	/// </summary>
	public override void NextFrame() {
		robTabController_ = RobController.Create(this);
		AddTab(robTabController_);
		
		convoyTabController_ = ConvoyController.Create(this);
		AddTab(convoyTabController_);
		
		// AddTab left both tabs inactive, so the rob tab is activated explicitly as the starting
		// tab.
		robTabController_.ActiveTab();
		activeTab_ = robTabController_;
		
		AssignTabs();
	}
	
	public void OnTabRob() {
		// Clicking the tab that is already active returns early, so that tab is not deactivated
		// and reactivated.
		if (activeTab_==robTabController_) {
			return;
		}
		
		activeTab_.InActiveTab();
		activeTab_ = robTabController_;
		activeTab_.ActiveTab();
		
		AssignTabs();
	}
	
	public void OnTabConvoy() {
		if (activeTab_==convoyTabController_) {
			return;
		}
		
		activeTab_.InActiveTab();
		activeTab_ = convoyTabController_;
		activeTab_.ActiveTab();
		
		AssignTabs();
	}
	
	/// <summary>
	/// Rebuilds the info bar from newest to oldest log, skipping entries where IsAttack is true,
	/// with one item per placeholder. Example: 5 logs, 2 placeholders, log 4 an attack: items come
	/// from logs 3 and 2.
	/// </summary>
	public void RefreshRobInfoBar(RobLogInfo[] robInfos, GameObject[] robInfoSimpleObjects) {
		// Items from the previous refresh are destroyed immediately, before new ones are created
		// under the same parents.
		foreach (RobInfoSimpleItemController ctrl in infoBarItemControllers_) {
			DestroyImmediate(ctrl.gameObject);
		}
		infoBarItemControllers_.Clear();
		
		int robInfoBarIndex = 0;
		
		for (int i=robInfos.Length-1; i>=0; i--) {
			if (robInfoBarIndex>=robInfoSimpleObjects.Length) {
				break;
			}
			
			RobLogInfo robInfo = robInfos[i];
			if (robInfo.IsAttack()) {
				continue;
			}
			
			// Each item is parented to the placeholder's parent and copies its local position, so
			// it sits in the placeholder's slot.
			RobInfoSimpleItemController robInfoBarController = RobInfoSimpleItemController.Create(preRobInfoSimpleItem, 
				robInfo, 
				robInfoSimpleObjects[robInfoBarIndex].transform.parent.gameObject);
			
			robInfoBarController.transform.localPosition = robInfoSimpleObjects[robInfoBarIndex].transform.localPosition;
			robInfoBarController.transform.localScale = new Vector3(1,1,1);
			infoBarItemControllers_.Add(robInfoBarController);
			
			robInfoBarIndex++;
		}
	}
	
	/// <summary>
	/// The active tab's header gets the selected sprite and the other header the normal one.
	/// </summary>
	private void AssignTabs() {
		NGUIUtility.SetSprite(activeTab_==robTabController_?NGUIUtility.SPRITE_TAB_SELECTED:NGUIUtility.SPRITE_TAB_NORMAL, robTitleBg);
		NGUIUtility.SetSprite(activeTab_==convoyTabController_?NGUIUtility.SPRITE_TAB_SELECTED:NGUIUtility.SPRITE_TAB_NORMAL, convoyTitleBg);
	}
	
	private void AddTab(TabItemController tabItem) {
		NGUIUtility.SetParent(tabItem.gameObject, gameObject);
		
		tabItem.transform.localPosition = NGUIUtility.GetRefineVec(tabItem.transform.localPosition, Vector3Flag.z, -1);
		tabItem.InActiveTab();
	}
	
	/// <summary>
	/// Only the visible tab is told to resume.
	/// </summary>
	public override void OnResume() {
		base.OnResume();
		activeTab_.OnResume();
	}
	
	/// <summary>
	/// Closing is ignored while ExecutionManager has a task. Otherwise the active tab ends before
	/// the panel itself.
	/// </summary>
	public void OnClose() {
		if (ExecutionManager.GetInstance().HasTask()) {
			return;
		}
		
		activeTab_.End();
		End();
	}
}
