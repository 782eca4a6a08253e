/*
 * Hosts the sailor panel of the living cabin: five tabs (list, train, upgrade, skill, work) plus
 * the cabin upgrade and capacity display inherited from CabinController. Tabs are stored in tabs_
 * keyed by their button object. NextFrame adds the list tab and starts a coroutine chain that adds
 * the others one frame apart, while tab buttons create a missing tab on demand. NextSecFrame
 * activates the remembered tab or the list, and ActiveTab hides every other tab and swaps button
 * sprites. Update polls the cabin while it is building so the panel switches back once the build
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SailorTabController : CabinController
{
	public Transform closeTrans;
	public Transform expandRateTxt;
	public UISlider capacityProgress;
	public GameObject capacityObj;
	public Transform capacityTxt;
	public Transform expandIntroTxt;

	public GameObject listObj;
	public GameObject trainObj;
	public GameObject upgradeObj;
	public GameObject skillObj;
	public GameObject workObj;

	/// <summary>
	/// The tab to restore when NextSecFrame runs; the tab handlers below set it after switching.
	/// </summary>
	public GameObject selectedObj = null;

	/// <summary>
	/// Null until ActiveTab finds a registered tab; OnResume, OnPrePage and OnNextPage forward to
	/// it.
	/// </summary>
	TabItemController currentTab_ = null;
	Dictionary<GameObject, TabItemController> tabs_ = new Dictionary<GameObject, TabItemController>();
	public delegate void StateChgDelegate();
	/// <summary>
	/// Called at the end of every RefreshCabinState, including the state flip done from Update.
	/// </summary>
	public StateChgDelegate stateChgDelegate = null;
	
	static string	GUI_PATH				= "GUI/Sailor/SailorTabPanel";

	public static SailorTabController Create()
	{
		GameObject go = (GameObject)GameObject.Instantiate( (GameObject)Resources.Load( GUI_PATH ) );
		SailorTabController ctrl = go.GetComponent<SailorTabController>();
		ctrl.Init();

		return ctrl;
	}

	void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_sailor_list_title"), listObj.transform.FindChild("Label"));
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_sailor_train_title"), trainObj.transform.FindChild("Label"));
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_sailor_upgrade_title"), upgradeObj.transform.FindChild("Label"));
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_sailor_skill_title"), skillObj.transform.FindChild("Label"));
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_sailor_work_title"), workObj.transform.FindChild("Label"));
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_extend"), upgradeBtnLabelTrans_);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_speedup_btn"), speedupBtnLabel_);

		// cabinInfo_ must be set before RefreshCabinState, which reads it.
		cabinInfo_ = CabinManager.GetInstance().GetLivingCabin();
		ResetShineAnchor();
		RefreshCabinState();
		RefreshCapacity();
	}

	public override void NextFrame()
	{
		// Only the list tab is built right away; the rest follow through the coroutine chain.
		AddTab(listObj, SailorListController.Create(this));
		StartCoroutine(LoadStep());
	}

	IEnumerator LoadStep()
	{
		// Yielding a plain value resumes on the next frame, so each step builds one tab per frame;
		// the 5 is not a frame count.
		yield return 5;
		AddTab(skillObj, SailorSkillResetController.Create());
		StartCoroutine(LoadSecStep());
	}
	
	IEnumerator LoadSecStep()
	{
		yield return 5;
		AddTab(upgradeObj, SailorUpgradeController.Create());
		StartCoroutine(LoadThirdStep());
	}
	
	IEnumerator LoadThirdStep()
	{
		yield return 5;
		AddTab(trainObj, SailorTrainController.Create());
		StartCoroutine(LoadFouthStep());
	}

	IEnumerator LoadFouthStep()
	{
		yield return 5;
		AddTab(workObj, SailorWorkResetController.Create());
	}

	public override void NextSecFrame()
	{
		if (selectedObj == null) {
			ActiveTab(listObj);
		} else {
			ActiveTab(selectedObj);
		}
	}

	protected override void RefreshCabinState()
	{
		// A cabin that is not working is treated as being built: the speed-up button and timer
		// show and the upgrade button hides.
		if (!cabinInfo_.IsWorking())	// is building...
		{
			// button
			upgradeBtnTrans_.gameObject.SetActive(false);
			speedUpBtnTrans_.gameObject.SetActive(true);
			timeObj_.SetActive(true);
			
			capacityObj.SetActive(false);
			capacityTxt.gameObject.SetActive(true);
			
			HTUtility.EnableCollider(speedUpBtnTrans_);
			
			// Makes Update poll the cabin and tick the timer.
			isBuilding_ = true;
		}
		else	// normal
		{
			// button
			upgradeBtnTrans_.gameObject.SetActive(true);
			speedUpBtnTrans_.gameObject.SetActive(false);
			timeObj_.SetActive(false);
			
			capacityObj.SetActive(true);
			capacityTxt.gameObject.SetActive(true);
			
			HTUtility.EnableCollider(upgradeBtnTrans_);
			
			isBuilding_ = false;
		}

		RefreshCapacity();

		if (stateChgDelegate != null) {
			stateChgDelegate();
		}
	}
	
	void Update()
	{
		if (isBuilding_)
		{
			// Once the cabin reports working, the state is rebuilt and isBuilding_ goes false,
			// which stops the polling.
			if (cabinInfo_.IsWorking()) {
				RefreshCabinState();
				return;
			}
			
			UpdateTime();
		}
	}

	#region Upgrade
	public void OnUpgrade()
	{
		// The level cap is read from NumOfLivingCabin at the cabin group minus one, so group 1
		// uses index 0.
		if (cabinInfo_.GetLevel() >= GlobalConfigManager.NumOfLivingCabin[CabinManager.GetInstance().GetCabinGroup()-1]) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_living_cabin_upgrade_level_limit"));
			return;
		}
		// isResponseLock_ holds back repeat upgrades while a response is pending; OnNetUpgrade
		// clears it.
		if (isResponseLock_) {
			return;
		}
		Upgrade();
	}

	public override void Upgrade()
	{
		UpgradePermitCode code = CabinManager.GetInstance().PermitUpgrade(cabinInfo_);
		if (code == UpgradePermitCode.countLimit) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_full_of_builder"));
			return;
		}
		if (code == UpgradePermitCode.levelLimit) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_player_level"));
			return;
		}

		CabinValueConfig nextLevelValue = CabinConfigManager.GetInstance().GetLevelValueConfig(cabinInfo_.GetCabinNameId(), cabinInfo_.GetLevel()+1);
		// Remaining expansions are the cap minus the current level, e.g. cap 10 and level 7 give
		// 3.
		int numOfExpand = GlobalConfigManager.NumOfLivingCabin[CabinManager.GetInstance().GetCabinGroup()-1] - cabinInfo_.GetLevel();
		string title = LanguageManager.GetInstance().GetText("dialog_upgradeCabin");
		LivingExpandController expandCtrl = LivingExpandController.Create(nextLevelValue, numOfExpand, ConfirmUpgrade);
		// The dialog is pushed onto the navigator only while the guide is running.
		if (GuideManager.GetInstance().IsWorking()) {
			NavigatorManager.GetInstance().PushUI(expandCtrl.gameObject);
		}
	}

	public override void OnNetUpgrade(MiniJson.JsonValue json)
	{
		// The lock is released first, before the reply is processed.
		isResponseLock_ = false;
		
		NetUtility.ProcessCurrency(json, true);

		CabinValueConfig nextLevelValue = CabinConfigManager.GetInstance().GetLevelValueConfig(cabinInfo_.GetCabinNameId(), cabinInfo_.GetLevel()+1);
		int buildEndTime = json.Get("buildEndTime").GetInt();
		// Stores the new build end time; RefreshCabinState then reads the cabin state again.
		CabinManager.GetInstance().UpdateLivingCabin(buildEndTime);

		RefreshCabinState();
	}
	#endregion

	public void RefreshCapacity()
	{
		CabinInfo cabinInfo = CabinManager.GetInstance().GetLivingCabin();
		int cabinCapacity = CabinManager.GetInstance().GetLivingCapacity();
		List<SailorInfo> sailors = PlayerInfo.GetInstance().GetCurShip().GetSailorList();
		int maxCapacity = GlobalConfigManager.NumOfLivingCabin[CabinManager.GetInstance().GetCabinGroup()-1];

		string expandIntro = LanguageManager.GetInstance().GetText("cabin_living_expand_intro");
		NGUIUtility.SetLabelText(expandIntro, expandIntroTxt);
		NGUIUtility.SetLabelText(cabinCapacity.ToString() + "/" + maxCapacity.ToString(), expandRateTxt);
		// Multiplying by 1f avoids integer division: capacity 20 against a maximum of 40 gives
		// 0.5.
		capacityProgress.sliderValue = (1f*cabinCapacity) / (1f*maxCapacity);
		string capacityIntro = LanguageManager.GetInstance().GetText("cabin_living_capacity_intro");
		// Shows sailors on board against cabin capacity, e.g. 12 sailors in a 20 capacity cabin
		// give "12/20".
		NGUIUtility.SetLabelText(capacityIntro + sailors.Count.ToString() + "/" + cabinCapacity.ToString(), capacityTxt);
	}

	#region Tab
	public void OnSailorTab()
	{
		OnTab(listObj);
		selectedObj = listObj;
	}

	/// <summary>
	/// This builds a tab controller only when the tab has not been added yet. AddTab parents and
	/// hides the new object.
	/// </summary>
	public void OnUpgradeTab()
	{
		OnTab(upgradeObj);
		// Built here when the coroutine chain has not reached this tab yet.
		if (!tabs_.ContainsKey(upgradeObj)) {
			AddTab(upgradeObj, SailorUpgradeController.Create());
		}

		selectedObj = upgradeObj;
	}

	public void OnSkillTab()
	{
		OnTab(skillObj);
		if (!tabs_.ContainsKey(skillObj)) {
			AddTab(skillObj, SailorSkillResetController.Create());
		}

		selectedObj = skillObj;
	}

	public void OnWorkTab()
	{
		OnTab(workObj);
		if (!tabs_.ContainsKey(workObj)) {
			AddTab(workObj, SailorWorkResetController.Create());
		}

		selectedObj = workObj;
	}

	public void OnTrain()
	{
		OnTab(trainObj);
		if (!tabs_.ContainsKey(trainObj)) {
			AddTab(trainObj, SailorTrainController.Create());
		}

		selectedObj = trainObj;
	}

	public void OnUpgradeTabSelectFirst()
	{
		// SendMessage calls OnSelectFirst by name on the tab's GameObject; the tab must already be
		// in tabs_.
		tabs_[upgradeObj].SendMessage("OnSelectFirst");
	}

	public void OnUpgradeTabUpgradeA()
	{
		tabs_[upgradeObj].SendMessage("OnUpgradeA");
	}
	
	public void OnUpgradeTabUpgradeB()
	{
		tabs_[upgradeObj].SendMessage("OnUpgradeB");
	}
	
	public void OnUpgradeTabUpgradeC()
	{
		tabs_[upgradeObj].SendMessage("OnUpgradeC");
	}

	public void OnSkillTabSelectFirst()
	{
		tabs_[skillObj].SendMessage("OnSelectFirst");
	}

	public void OnSkillTabSkillReset()
	{
		// Reaches SailorSkillResetController.OnSkillReset by method name.
		tabs_[skillObj].SendMessage("OnSkillReset");
	}

	public void OnSkillTabSkillSave()
	{
		tabs_[skillObj].SendMessage("OnSave");
	}
	#endregion

	public void OnTab( GameObject target )
	{
		ActiveTab(target);
	}

	public void OnClose( GameObject target )
	{
		End();
	}

	#region Lifecycle
	public override void End()
	{
		// Every tab is told Unactive before the panel itself ends.
		foreach (TabItemController item in tabs_.Values) {
			item.Unactive();
		}

		base.End();
	}
	#endregion

	public void OnKnapsack()
	{
		KnapsackDetailController.Create(KnapsackGroupType.Card);
	}

	#region ControllerForMulitplePages
	public override void OnResume()
	{
		base.OnResume();
		RefreshCapacity();
		// Forwards to the tab that is showing.
		currentTab_.OnResume();
	}

	public override void OnPrePage()
	{
		currentTab_.OnPrePage();
	}
	
	public override void OnNextPage()
	{
		currentTab_.OnNextPage();
	}
	#endregion

	#region Private
	void ActiveTab(GameObject tabObj)
	{
		// The previous tab is kept because TryGetValue overwrites currentTab_.
		TabItemController temp = currentTab_;

		// When tabObj is not registered, TryGetValue sets currentTab_ to null and no tab is shown
		// or hidden.
		if (tabs_.TryGetValue(tabObj, out currentTab_)) {
			// Activating the tab already showing does nothing, so its ActiveTab setup is not run
			// twice.
			if (currentTab_ == temp) {
				return;
			}
			foreach (KeyValuePair<GameObject, TabItemController> pair in tabs_) {
				if (pair.Key != tabObj) {
					pair.Value.InActiveTab();
					SelectTab(pair.Key, false);
				}
			}
			currentTab_.ActiveTab();
			SelectTab(tabObj, true);
		}
	}

	void AddTab(GameObject tabObj, TabItemController tabItem)
	{
		// The first controller added for a button stays registered; later adds for the same key do
		// not replace it.
		if (!tabs_.ContainsKey(tabObj)) {
			tabs_.Add(tabObj, tabItem);
		}
		NGUIUtility.SetParent(tabItem.gameObject, gameObject);
		// Only z changes, to -1, keeping x and y.
		tabItem.transform.localPosition = NGUIUtility.GetRefineVec(tabItem.transform.localPosition, Vector3Flag.z, -1f);
		tabItem.rightAnchor = rightAnchor;
		tabItem.leftAnchor = leftAnchor;
		// Every added tab starts hidden until ActiveTab selects it.
		tabItem.InActiveTab();
	}

	void SelectTab(GameObject tabObj, bool isSelect)
	{
		// Uses the first UISprite under the button as its background.
		UISprite bg = tabObj.GetComponentInChildren<UISprite>();
		if (bg != null) {
			bg.spriteName = isSelect ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL;
		}
	}
	#endregion
}
