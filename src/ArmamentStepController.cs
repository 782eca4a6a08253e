/*
 * Drives the step-up tab of the armament screen: it lists the player's armaments, shows the
 * selected one beside a preview of its next step, and requests the upgrade from the server. Create
 * instantiates the panel, and Init fills its static labels. The tab host then calls ActiveTab,
 * NextFrame and InActiveTab. NextFrame builds the rows once through RefreshItems, and clicking a
 * row runs SelectItem, which sets currentItem_ and redraws the detail area through
 * RefreshSelectItem. OnMoveStep checks materials and sends the request. The success handler
 * updates the shared item, redraws the display and plays the animation that IsPermiteSwitch waits
 * on.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class ArmamentStepController : TabItemController
{
    private static string GUI_PATH = "GUI/Armament/ArmamentStepPanel";
    /// <summary>
    /// Number of material icon slots in the next-step preview, matching the size of
    /// knapsackItemObjs.
    /// </summary>
    private static int MAX_KNAPSACK_SIZE = 3;

    private static string NAME_FORMAT = "{0} ";
    private static string ADD_VALUE_FORMAT = "+{0}";
    private static string ICON_FRAME_SPRITE = "frame_2";
    private static string ICON_SPRITE_NAME = "IconSprite";
    private static string ITEM_ICON_SPRITE_NAME = "ItemIconSprite";

    /// <summary>
    /// Lowest level shown in the preview for the item after a step-up.
    /// </summary>
    private static int MIN_REINFORCE_LEVEL = 1;

    private const short MOVE_STEP_PROTO_ID = 22401;

    // 舰装图标
    public Transform iconTrans;

    // 舰装名称
    public Transform nameTrans;

    // 阶级
    public Transform stepTrans;

    // 等级
    public Transform levelTrans;

    // 属性
    public WidgetsSequence widgetsSequence;

    public Transform stepTipLabelTrans;

    public GameObject nextStepInfoObj;

    public Transform nextStepLabelTrans;

    // 下一阶舰装名称
    public Transform nextNameTrans;

    // 下一阶阶级
    public Transform nextStepTrans;

    // 下一阶等级
    public Transform nextLevelTrans;

    public Transform stepKnapsackLabelTrans;

    public GameObject knapsackObj;

    public UIGrid uiGrid;

    public ArmamentAnim armamentAnim;

    public GameObject preArmamentItemObj;

    public WidgetsSequence nextWidgetsSequence;

    public Transform knapsackLabelTrans;

    public Transform knapsackIconTrans;

    public Transform knapsackNumTrans;

    public GameObject knapsackSelectObj;

    public ArmamentIconController[] knapsackItemObjs = new ArmamentIconController[MAX_KNAPSACK_SIZE];

    public Transform stepButtonTrans;

    protected List<ArmamentListItemController> items_ = new List<ArmamentListItemController>();

    private ArmamentListItemController currentItem_;

    /// <summary>
    /// When true, OnMoveStep checks only for the step-stone item from GetKnapsackTypeForStep and
    /// flags the request with card = 1. When false, it checks the next config's upgrade materials.
    /// It is reset to false on every ActiveTab.
    /// </summary>
    private bool isUsingKnapsack;

    public static ArmamentStepController Create()
    {
        GameObject obj = Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        ArmamentStepController instance = obj.GetComponent<ArmamentStepController>();
        instance.Init();
        return instance;
    }

    public void Init()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_next_step"), nextStepLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_armament_step_max_step_notify"), stepTipLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_armament_step_consume_knapsack_notify"), stepKnapsackLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_armament_step_knapsack_notify"), knapsackLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_step_up"),stepButtonTrans);
    }

    public override void ActiveTab()
    {
        NGUITools.SetActive(gameObject, true);
        base.ActiveTab();
        // Reset before the refresh so the knapsack marker starts hidden whenever the tab is shown.
        isUsingKnapsack = false;
        RefreshKnapsack();
        RefreshSelectItem();
    }

    public override bool IsPermiteSwitch()
    {
        // Tab switching and closing wait until the step-up animation has finished.
        return armamentAnim.IsFinishAnim();
    }

    public override void NextFrame()
    {
        base.NextFrame();
        // Rows are created on the first NextFrame rather than in Init. Later calls only refresh
        // them.
        RefreshItems();
    }

    public override void InActiveTab()
    {
        base.InActiveTab();
        NGUITools.SetActive(gameObject, false);
        // Stops the step-up animation so it does not keep running on the hidden panel.
        armamentAnim.StopAnim();
    }

    public void OnSelectKnapsack() {
      isUsingKnapsack = !isUsingKnapsack;
      RefreshKnapsack();
    }

    public void OnMoveStep()
    {
        if (currentItem_ == null)
        {
            return;
        }

        ArmamentItem item = currentItem_.GetItem();

        // A missing next-step config means the item is already at its final step, so a notice is
        // shown and nothing is sent.
        if (!HasNextStep(item))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_armament_step_max_step_notify"));
            return;
        }

        // The step-stone type depends on the quality of the next config, so it is worked out
        // before either material check.
        KnapsackType type = GetKnapsackTypeForStep(currentItem_.GetItem());

        if (isUsingKnapsack)
        {
            if (!KnapsackManager.GetInstance().HasItem(type))
            {
              string typeText = KnapsackManager.GetInstance().GetItemName(type);
                WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("basic_no_enough_knapsack_item"), typeText));
                return;
            }
        }
        else
        {
            ArmamentConfig config = GetNextConfig(item);
            // Every upgrade item needs at least its required count in the knapsack. The first
            // shortfall shows that item's name and aborts; for example, needing 5 of an item with
            // 3 owned stops here.
            foreach (var upgradeItem in config.GetUpgradeItems())
            {
                if (KnapsackManager.GetInstance().GetItemNum(upgradeItem.GetItemType()) < upgradeItem.GetNum())
                {
                    KnapsackItemHelper knapsackItemHelper = KnapsackItemHelper.Create(upgradeItem);
                    WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("basic_no_enough_knapsack_item"), knapsackItemHelper.GetName()));
                    return;
                }
            }
        }

        SocketNetCommand command = new SocketNetCommand(MOVE_STEP_PROTO_ID,
                            new SystemDelegate.NetDelegate(OnRequestMoveStepSuccess),
                            new SystemDelegate.NetDelegate(OnRequestMoveStepFail));
        // The card flag is sent only when paying with the knapsack item. The armament is
        // identified by its ID.
        if (isUsingKnapsack) {
          command.AddField("card", 1);
        }
        command.AddField("id", item.GetID());
        SocketManager.GetInstance().Send(command);
    }

    private void OnRequestMoveStepSuccess(MiniJson.JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData, true);

        // Re-initialises the shared ArmamentItem from the response and re-links its configs, so
        // the list row, the detail area and ArmamentManager all see the new step.
        ArmamentItem item = currentItem_.GetItem();
        item.Init(jsonData);
        ArmamentManager.GetInstance().Assemble(item);
        currentItem_.Refresh();
        RefreshSelectItem();
        // IsPermiteSwitch reports armamentAnim.IsFinishAnim, so tab switching waits on this
        // animation.
        StartCoroutine(armamentAnim.PlayAnimation());
    }

    private void OnRequestMoveStepFail(MiniJson.JsonValue jsonData)
    {
       
    }

    private void RefreshKnapsack() {
      NGUITools.SetActive(knapsackSelectObj, isUsingKnapsack);
    }

    private void RefreshItems()
    {
        // Rows are built only when none exist. After that, the existing rows are refreshed in
        // place.
        if (items_.Count == 0)
        {
            List<ArmamentItem> items = ArmamentManager.GetInstance().GetItems();
            foreach (var item in items)
            {
                ArmamentListItemController itemController = ArmamentListItemController.Create(preArmamentItemObj, item, SelectItem, uiGrid.gameObject);
                items_.Add(itemController);
            }
            uiGrid.Reposition();
            // The first row is selected automatically so the detail area has content. An empty
            // list leaves currentItem_ null.
            if (items_.Count != 0)
            {
                SelectItem(items_[0]);
            }
        }
        else
        {
            foreach (var item in items_)
            {
                item.Refresh();
            }
        }

    }


    private void SelectItem(ArmamentListItemController item)
    {
        // Clears the old highlight before switching. Passing null deselects everything and blanks
        // the detail area.
        if (currentItem_ != null)
        {
            currentItem_.SetSelect(false);
        }
        currentItem_ = item;
        if (currentItem_ != null)
        {
            currentItem_.SetSelect(true);
        }
        RefreshSelectItem();
    }

    private void RefreshSelectItem()
    {
        // With no selection, every detail widget is hidden or cleared.
        if (currentItem_ == null)
        {
            NGUITools.SetActive(iconTrans.gameObject, false);
            NGUIUtility.SetLabelText(string.Empty, nameTrans);
            NGUITools.SetActive(stepTrans.gameObject, false);
            NGUIUtility.SetLabelText(string.Empty, levelTrans);
            NGUITools.SetActive(nextStepInfoObj, false);
            NGUITools.SetActive(stepTipLabelTrans.gameObject, false);
            NGUITools.SetActive(knapsackObj, false);
        }
        else
        {
            ArmamentItem item = currentItem_.GetItem();
            NGUITools.SetActive(iconTrans.gameObject, true);
            NGUIUtility.SetSprite(item.GetIcon(), iconTrans);
            
            NGUIUtility.SetLabelText(string.Format(NAME_FORMAT, item.GetName()), nameTrans);
            NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().GetArmamentColor((int)(item.GetQuality())), nameTrans);
            if (item.GetStep() > 0)
            {
                NGUIUtility.SetSprite(item.GetStep().ToString(), stepTrans, true);
                NGUITools.SetActive(stepTrans.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(stepTrans.gameObject, false);
            }
            NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, item.GetLevel()), levelTrans);
            
            if (HasNextStep(item))
            {
                NGUITools.SetActive(nextStepInfoObj, true);
                NGUITools.SetActive(stepTipLabelTrans.gameObject, false);

                ArmamentConfig nextConfig = GetNextConfig(item);
                
                SetNextStepKnapsackItems(nextConfig.GetUpgradeItems());

                NGUIUtility.SetLabelText(string.Format(NAME_FORMAT, nextConfig.GetLocalName()), nextNameTrans);
                NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().GetArmamentColor((int)(nextConfig.GetQuality())), nextNameTrans);
                if (nextConfig.GetStep() > 0)
                {
                    NGUIUtility.SetSprite(nextConfig.GetStep().ToString(), nextStepTrans, true);
                    NGUITools.SetActive(nextStepTrans.gameObject, true);
                }
                else
                {
                    NGUITools.SetActive(nextStepTrans.gameObject, false);
                }
                // The preview level is the current level minus the configured reduction, floored
                // at MIN_REINFORCE_LEVEL. For example, with a reduction of 3, level 5 previews as
                // +2 and level 2 previews as +1.
                NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, Mathf.Max(MIN_REINFORCE_LEVEL,
                  item.GetLevel() - GlobalConfigManager.ArmamentMoveStepReduceLevel)), nextLevelTrans);
                nextWidgetsSequence.Refresh();
            }
            else
            {
                NGUITools.SetActive(nextStepInfoObj, false);
                NGUITools.SetActive(stepTipLabelTrans.gameObject, true);
            }
            NGUITools.SetActive(knapsackObj, true);
            // The owned count of the step stone for this item is shown whether or not a next step
            // exists.
            NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(GetKnapsackTypeForStep(item)), knapsackIconTrans);
            NGUIUtility.SetLabelText(KnapsackManager.GetInstance().GetItemNum(GetKnapsackTypeForStep(item)).ToString(), knapsackNumTrans);

            widgetsSequence.Refresh();
        }
    }

    private void SetNextStepKnapsackItems(List<KnapsackItem> upgradeItems)
    {
        for (int i = 0; i < MAX_KNAPSACK_SIZE; ++i)
        {
            // Slots beyond the number of upgrade items are cleared with null; two items, for
            // example, fill slots 0 and 1 and empty slot 2. Items past the third are not shown.
            if (i > upgradeItems.Count - 1)
            {
                knapsackItemObjs[i].SetItem(null);
            }
            else
            {
                knapsackItemObjs[i].SetItem(upgradeItems[i]);
            }
        }
    }

    private KnapsackType GetKnapsackTypeForStep(ArmamentItem item) {
      KnapsackType knapsackType = KnapsackType.None;

      // 根据下一阶级数
      ArmamentQuality quality;
      // Uses the next config's quality when a next step exists, and the item's own quality
      // otherwise.
      if (HasNextStep(item)) {
        ArmamentConfig nextConfig = GetNextConfig(item);
        quality =  nextConfig.GetQuality();
      } else {
        quality = item.GetQuality();
      }

      // White through Gold map to StepStone1 through StepStone5. Any other quality leaves
      // KnapsackType.None.
      switch (quality) {
        case ArmamentQuality.White:
          knapsackType = KnapsackType.StepStone1;
          break;
        case ArmamentQuality.Green:
          knapsackType = KnapsackType.StepStone2;
          break;
        case ArmamentQuality.Blue:
          knapsackType = KnapsackType.StepStone3;
          break;
        case ArmamentQuality.Purple:
          knapsackType = KnapsackType.StepStone4;
          break;
        case ArmamentQuality.Gold:
          knapsackType = KnapsackType.StepStone5;
          break;
      }
      return knapsackType;
    }

    private ArmamentConfig GetNextConfig(ArmamentItem item) {
      return ArmamentManager.GetInstance().GetNextConfig(item);
    }

    private bool HasNextStep(ArmamentItem item) {
      // Relies on GetNextConfig returning null when neither the next-step nor the next-quality
      // config exists.
      return (GetNextConfig(item) != null);
    }
}
