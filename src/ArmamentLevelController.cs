/*
 * A tab panel for reinforcing armaments. Create loads the prefab and fills the static labels.
 * ActiveTab resets the stone toggle and redraws the details. NextFrame builds the armament list
 * once, selecting the first entry, and later only refreshes its rows. OnReinforce checks the
 * player level cap, the max level, coins and the optional stone, then sends command 22400. On
 * success the item is re-read from the reply, the UI is refreshed and the success animation plays.
 * The reinforce-fail code plays the fail animation and shows a delayed tip. Tab switching waits
 * until the animation ends.
 */
using UnityEngine;
using System.Collections;
using MiniJson;

public class ArmamentLevelController : TabItemController {
  private const string GUI_PATH = "GUI/Armament/ArmamentLevelPanel";

  public Transform iconTrans;
  public Transform nameTrans;
  public Transform stepTrans;
  public Transform levelTrans;
  public WidgetsSequence widgetsSequence;
  public Transform levelTipLabelTrans;
  public GameObject nextLevelInfoObj;
  public Transform nextLabelTrans;
  public Transform reinforceMulLabelTrans;
  public Transform reinforceMulTrans;
  public Transform costCoinLabelTrans;
  public Transform costCoinTrans;
  /// <summary>
  /// Two slots for bonus rows, matching the one or two bonuses an ArmamentLevelConfig holds.
  /// </summary>
  public GameObject[] bonusValues = new GameObject[2];
  public GameObject knapsackObj;
  public Transform knapsackLabelTrans;
  public Transform knapsackIconTrans;
  public Transform knapsackNumTrans;
  public GameObject knapsackSelectObj;
  public Transform reinforceButtonTrans;
  public UIGrid uiGrid;
  public ArmamentAnim armamentAnim;
  public GameObject preArmamentItemObj;
  public  WidgetsSequence sequence;

  private ArmamentListItemController currentItem_ = null;
  /// <summary>
  /// Set by OnSelectKnapsack and reset on every ActiveTab. It adds the "card" field to the request
  /// and requires the stone to be owned.
  /// </summary>
  private bool isUsingKnapsack = false;

  private const int MAX_ATTR_SIZE = 2;

  private static string NAME_FORMAT = "{0} ";
  private static string LABEL_FORMAT = "{0}: ";
  private static string ADD_VALUE_FORMAT = "+{0}";
  private static string PERCENT_FORMAT = "{0}%";
  private const string LABEL_NAME = "Label";
  private const string VALUE_NAME = "Value";

  /// <summary>
  /// Built on the first NextFrame, then only refreshed.
  /// </summary>
  protected System.Collections.Generic.List<ArmamentListItemController> 
    items_ 
      = new System.Collections.Generic.List<ArmamentListItemController>();

  /// <summary>
  /// Loads the panel prefab from Resources and runs Init to set its localized static labels.
  /// </summary>
  public static ArmamentLevelController Create() {
    GameObject obj = (GameObject)Object.Instantiate(
                Resources.Load(GUI_PATH));
    ArmamentLevelController item 
        = obj.GetComponent<ArmamentLevelController>();
    item.Init();
    return item;
  }

  public void Init() {
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(
        "dialog_label_next_level"), nextLabelTrans);
    NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,
                                           LanguageManager.GetInstance().GetText(
                                               "dialog_label_reinforce_mul")),
                             reinforceMulLabelTrans);
    NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, 
                                           LanguageManager.GetInstance().GetText(
                                               "dialog_label_upgrade_cost")),
                             costCoinLabelTrans);
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(
        "dialog_button_reinforce"), reinforceButtonTrans);
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(
        "dialog_armament_level_max_level_notify"), levelTipLabelTrans);
    // Starts with a count of 1. RefreshSelectItem may replace this text with the stone count when
    // the cut version qualifies.
    NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText(
                                               "dialog_armament_level_knapsack_notify"),
                                           1),
                             knapsackLabelTrans);
  }

  // Tab
  public override void ActiveTab() {
    NGUITools.SetActive(gameObject, true);
    base.ActiveTab();
    // Reset each time the tab opens, so a stone choice does not carry over between visits.
    isUsingKnapsack = false;
    RefreshKnapsack();
    RefreshSelectItem();
  }

  public override void NextFrame() {
    base.NextFrame();
    RefreshItems();
  }

  public override void InActiveTab() {
    base.InActiveTab();
    NGUITools.SetActive(gameObject, false);
    // Stops the effect so it is back at rest when the tab is left.
    armamentAnim.StopAnim();
  }

  /// <summary>
  /// Blocks leaving the tab while an effect is running.
  /// </summary>
  public override bool IsPermiteSwitch() {
    return armamentAnim.IsFinishAnim();
  }

  public void OnReinforce() {
    if (null == currentItem_)
      return;
    ArmamentItem item = currentItem_.GetItem();
    // The checks run in order and the first that fails shows a tip and returns. The armament level
    // must stay below the player's, e.g. a level 30 player cannot reinforce a level 30 armament.
    if (item.GetLevel() >= PlayerInfo.GetInstance().GetLevel()) {
      WeakTipController.Create(LanguageManager.GetInstance().GetText(
          "dialog_armament_level_cannt_over_player_notify"));
      return;
    }
    if (!HasNextLevel(item)) {
      WeakTipController.Create(LanguageManager.GetInstance().GetText(
          "dialog_armament_level_max_level_notify"));
      return;
    }
    // The same discounted cost is shown in RefreshSelectItem, so the check matches the displayed
    // price.
    int costCoins = SessionManager.GetInstance().GetDiscountResult(
        (int)DiscountType.AdvancedReinforce,
        GetNextLevelConfig(item).GetCostCoin());
    if (!PlayerInfo.GetInstance().IsCoinEnough(costCoins)) {
      WeakTipController.Create(LanguageManager.GetInstance().GetText(
          "basic_no_coin"));
      return;
    }
    KnapsackType type 
        = ArmamentUtility.GetKnapsackTypeForLevel(currentItem_.GetItem());
    // Only matters when the stone toggle is on; it checks that the player holds the stone type for
    // this armament.
    if (isUsingKnapsack && !KnapsackManager.GetInstance().HasItem(type)) {
      WeakTipController.Create(string.Format(
          LanguageManager.GetInstance().GetText(
              "basic_no_enough_knapsack_item"),
          KnapsackManager.GetInstance().GetItemName(type)));
      return;
    }
    // Command 22400 carries the armament id, plus "card" = 1 when a stone is used.
    SocketNetCommand command = new SocketNetCommand(
        this, 22400, OnRequestReinForceSuccess, OnRequestReinForceFail);
    if (isUsingKnapsack) {
      command.AddField("card", 1);
    }
    command.AddField("id", item.GetID());
    SocketManager.GetInstance().Send(command);
  }
  
  void OnRequestReinForceSuccess(JsonValue jsonData)
  {
    NetUtility.ProcessCurrency(jsonData, true);
    ArmamentItem item = currentItem_.GetItem();
    // The reply holds the new id, step and level, which are re-read into the same ArmamentItem the
    // list row holds, so the row refresh below shows them.
    item.Init(jsonData);
    RecipeTaskManager.GetInstance().UpdateTask(
        (int)RecipeTaskType.ArmamentReinforceTo, item.GetLevel());
    ArmamentManager.GetInstance().Assemble(item);
    currentItem_.Refresh();
    RefreshSelectItem();
    // Started after the UI refresh so the new values are visible while the effect plays.
    StartCoroutine(armamentAnim.PlayAnimation());
  }

  /// <summary>
  /// Currency is processed for every failure, but only the reinforce-fail code gets the animation
  /// and tip.
  /// </summary>
  private void OnRequestReinForceFail(JsonValue jsonData) {
    NetUtility.ProcessCurrency(jsonData, true);
    int statusCode = NetUtility.GetStatusCode(jsonData);
    if ((int)ReturnCode.ArmamentReinforceFail == statusCode) {
      StartCoroutine(armamentAnim.PlayFailAnimation());
      StartCoroutine(DelayShowFail());
    }
  }

  /// <summary>
  /// The 0.5 s delay lets the fail animation start before the tip appears.
  /// </summary>
  private IEnumerator DelayShowFail() {
    yield return new WaitForSeconds(0.5f);
    WeakTipManager.GetInstance().AddTipMessage(LanguageManager.GetInstance().GetText(
        "dialog_armament_reinforce_fail_notify"));
  }
  public void OnSelectKnapsack() {
    isUsingKnapsack = !isUsingKnapsack;
    RefreshKnapsack();
  }

  private void RefreshKnapsack() {
    NGUITools.SetActive(knapsackSelectObj, isUsingKnapsack);
  }

  private void RefreshItems() {
    // The first call creates one row per owned armament and selects the first. After that the row
    // set stays fixed and each row is only refreshed.
    if (items_.Count == 0)
    {
      System.Collections.Generic.List<ArmamentItem> 
          datas = ArmamentManager.GetInstance().GetItems();
      foreach(ArmamentItem data in datas)
      {
        ArmamentListItemController item 
            = ArmamentListItemController.Create(
                preArmamentItemObj, data, SelectItem, uiGrid.gameObject);
        items_.Add(item);
      }
      uiGrid.Reposition();
      if (items_.Count != 0) {
        SelectItem(items_[0]);
      }
    }
    else
    {
      foreach (ArmamentListItemController item in items_)
      {
        item.Refresh();
      }
    }
  }

  /// <summary>
  /// Passing null clears the selection and blanks the detail area through RefreshSelectItem.
  /// </summary>
  private void SelectItem(ArmamentListItemController item) {
    if (null != currentItem_) {
      currentItem_.SetSelect(false);
    }
    currentItem_ = item;
    if (null != currentItem_) {
      currentItem_.SetSelect(true);
    }
    RefreshSelectItem();
  }

  private void RefreshSelectItem() {
    if (null == currentItem_) {
      NGUITools.SetActive(iconTrans.gameObject, false);
      NGUIUtility.SetLabelText(string.Empty, nameTrans);
      NGUITools.SetActive(stepTrans.gameObject, false);
      NGUIUtility.SetLabelText(string.Empty, levelTrans);
      NGUITools.SetActive(nextLevelInfoObj, false);
      NGUITools.SetActive(levelTipLabelTrans.gameObject, false);
      NGUITools.SetActive(knapsackObj, false);
    } else {
      ArmamentItem item = currentItem_.GetItem();
      NGUITools.SetActive(iconTrans.gameObject, true);
      NGUIUtility.SetSprite(item.GetIcon(), iconTrans);
      NGUIUtility.SetLabelText(string.Format(NAME_FORMAT, item.GetName()), 
                               nameTrans);
      NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().GetArmamentColor(
          (int)item.GetQuality()), nameTrans);
      // Step 0 hides the step badge; step n uses the sprite named n.
      if (item.GetStep() > 0) {
        NGUIUtility.SetSprite(item.GetStep().ToString(), stepTrans, true);
        NGUITools.SetActive(stepTrans.gameObject, true);
      } else {
        NGUITools.SetActive(stepTrans.gameObject, false);
      }
      NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, item.GetLevel()), levelTrans);
      // A missing next level config means the max level, so the next-level info is hidden and the
      // max tip is shown.
      if (HasNextLevel(item)) {
        NGUITools.SetActive(nextLevelInfoObj, true);
        NGUITools.SetActive(levelTipLabelTrans.gameObject, false);

        ArmamentLevelConfig levelConfig = GetNextLevelConfig(item);
        ShowBonusInfo(levelConfig.GetBonus());
        NGUIUtility.SetLabelText(string.Format(PERCENT_FORMAT,
                                               levelConfig.GetUpgradeMul()), reinforceMulTrans);
        NGUIUtility.SetLabelText(SessionManager.GetInstance().GetDiscountResult(
            (int)DiscountType.AdvancedReinforce,
            levelConfig.GetCostCoin()).ToString(),
                                 costCoinTrans);
        sequence.Refresh();
      } else {
        NGUITools.SetActive(nextLevelInfoObj, false);
        NGUITools.SetActive(levelTipLabelTrans.gameObject, true);
      }
      NGUITools.SetActive(knapsackObj, true);
      // The stone count text changes only from cut version VERSION_CODE_26 on. At or above
      // ArmamentAdvancedReinforceMaxLevel it shows ThanEightyNeedStone, otherwise 1.
      if (SessionManager.GetInstance().GetCutVersion() 
          >= GlobalConfig.VERSION_CODE_26) {
        if (item.GetLevel() 
            >= GlobalConfigManager.ArmamentAdvancedReinforceMaxLevel) {
          NGUIUtility.SetLabelText(
              string.Format(
                  LanguageManager.GetInstance().GetText(
                      "dialog_armament_level_stone_count"), 
                  GlobalConfigManager.ThanEightyNeedStone), 
              knapsackLabelTrans);
        }  else {
          NGUIUtility.SetLabelText(
              string.Format(
                  LanguageManager.GetInstance().GetText(
                      "dialog_armament_level_stone_count"), 
                  1), 
              knapsackLabelTrans);        
        }
      }
      NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(
          ArmamentUtility.GetKnapsackTypeForLevel(item)), 
                            knapsackIconTrans);
      NGUIUtility.SetLabelText(KnapsackManager.GetInstance().GetItemNum(
          ArmamentUtility.GetKnapsackTypeForLevel(item)).ToString(),
                               knapsackNumTrans);
      widgetsSequence.Refresh();
    }
  }

  /// <summary>
  /// Fills at most two slots and returns early on a third bonus. With one bonus, index ends at 1
  /// and the second slot is hidden. With two bonuses, both slots stay shown.
  /// </summary>
  private void ShowBonusInfo(
      System.Collections.Generic.List<BattlePropInfo> bonuses) {
    int index = 0;
    foreach (BattlePropInfo info in bonuses) {
      if (index > 1)
        return;
      ShowBonus(info, bonusValues[index]);
      ++index;
    }
    if (index == 1) {
      NGUITools.SetActive(bonusValues[index], false);
    }
  }

  private void ShowBonus(BattlePropInfo bonus, GameObject bonusValueObj) {
    // Each slot must have children named "Label" and "Value".
    Transform labelTrans = bonusValueObj.transform.FindChild(LABEL_NAME);
    Transform valueTrans = bonusValueObj.transform.FindChild(VALUE_NAME);
    NGUIUtility.SetLabelText(string.Format(
        LABEL_FORMAT, bonus.GetPropTypeText()), labelTrans);
    // Shows only the base value, without the additional value that GetBonusValue adds.
    NGUIUtility.SetLabelText(bonus.GetValue().ToString(), valueTrans);
    NGUITools.SetActive(bonusValueObj, true);
  }

  /// <summary>
  /// ArmamentManager returns null once the item has no further level, which this reads as the max
  /// level.
  /// </summary>
  private bool HasNextLevel(ArmamentItem item) {
    return null != GetNextLevelConfig(item);
  }

  private ArmamentLevelConfig GetNextLevelConfig(ArmamentItem item) {
    return ArmamentManager.GetInstance().GetNextLevelConfig(item);
  }
}
