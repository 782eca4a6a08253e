/*
 * Hosts the armament screen's level and step tabs and routes UI events to the active one. Create
 * instantiates the panel, and Init labels the tab buttons and the close button. NextFrame
 * registers the level tab and schedules the step tab in a coroutine, and NextSecFrame then shows
 * the level tab. ActiveTab keeps one registered tab active and swaps the tab button sprites to
 * match.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArmamentTabController : UIRootComponent {
  private const string GUI_PATH = "GUI/Armament/ArmamentTabPanel";

  public Transform closeTrans;

  public GameObject levelObj;

  public GameObject stepObj;

  public GameObject preKnapsackObj;

  private GameObject selectedObj;

  /// <summary>
  /// Maps each tab button object to the controller it shows. AddTab fills this map and ActiveTab
  /// reads it.
  /// </summary>
  private Dictionary<GameObject, TabItemController> tabs_ = new Dictionary<GameObject, TabItemController>();

  private TabItemController currentTab_;

  public static ArmamentTabController Create() {
    GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
    ArmamentTabController instance = obj.GetComponent<ArmamentTabController>();
    instance.Init();
    return instance;
  }

  public override void NextFrame() {
    AddTab(levelObj, ArmamentLevelController.Create());
    StartCoroutine(LoadStep());
  }

  public IEnumerator LoadStep() {
    // Yields once so the step tab is created on a later frame than the level tab.
    yield return 5;
    AddTab(stepObj, ArmamentStepController.Create());
  }

  public override void NextSecFrame() {
    ActiveTab(levelObj);
  }

  public void Init() {
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_armament_level_title"), levelObj.transform.FindChild("Label"));
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_armament_step_title"), stepObj.transform.FindChild("Label"));
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"),closeTrans);
  }
  
  public void OnTab(GameObject target) {
    // Switching and closing wait until the current tab allows it, for example until the step tab's
    // animation has finished.
    if (currentTab_.IsPermiteSwitch())
    {
      ActiveTab(target);
    }
  }

  public void OnClose(GameObject target) {
    if (currentTab_.IsPermiteSwitch())
    {
      End();
    }
  }

  public override void End() {
    // Unactive is called on every registered tab before the base End runs.
    foreach (var item in tabs_.Values) {
      item.Unactive();
    }
    base.End();
  }

  public void OnKnapsack() {
    // Collects armament items and step-book knapsack items into one new list for the detail popup.
    List<KnapsackItem> items = new List<KnapsackItem>(KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.Armament));
    items.AddRange(KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.ArmamentStepBook));
    KnapsackDetailController.Create(preKnapsackObj, items);
  }

  public override void OnResume() {
    base.OnResume();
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

  public void OnSelectTab(GameObject tabObj)
  {
    ActiveTab(tabObj);
  }
  
  public void OnStronger() {
    ActiveTab(levelObj);
    selectedObj = levelObj;
  }

  public void OnUpgrade() {
    ActiveTab(stepObj);
    selectedObj = stepObj;
  }

  private void ActiveTab(GameObject tabObj) {
    // Only a tabObj registered through AddTab switches tabs. All other tabs are deactivated and
    // get the normal sprite before the target tab is activated.
    if (tabs_.TryGetValue(tabObj, out currentTab_ )) {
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

  private void AddTab(GameObject tabObj, TabItemController tabItem) {
    // Dictionary.Add throws if the same tab object is added twice.
    tabs_.Add(tabObj, tabItem);
    NGUIUtility.SetParent(tabItem.gameObject, this.gameObject);
    tabItem.transform.localPosition = NGUIUtility.GetRefineVec(tabItem.transform.localPosition, Vector3Flag.z,-1);
    // New tabs start inactive until ActiveTab picks one.
    tabItem.InActiveTab();
  }

  private void SelectTab(GameObject tabObj, bool isSelect) {
    UISprite sprite = tabObj.GetComponentInChildren<UISprite>();
    if (sprite != null) {
      sprite.spriteName = isSelect?NGUIUtility.SPRITE_TAB_SELECTED:NGUIUtility.SPRITE_TAB_NORMAL;
    }
  }
}
