/*
 * Lists cabin types that can be built or rebuilt at a given level, one item per military value
 * config. One type may be left out. Choosing an item passes its level config to the caller's
 * callback and closes the list. KnapsackType.Coin means building; any other type means rebuilding.
 * This type decides the title and how the panel closes.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class CabinBuildListController : UIRootComponent
{
    public Transform titleTrans;
    public UIGrid uiGrid;
    public Transform closeTrans;

    private CabinBuildListItemController currentItem_;
    private int level_;
    private KnapsackType type_;
    public delegate void CabinDelegate(CabinValueConfig config);
    private CabinDelegate callback_;
    private int originCabinId_;

    protected List<CabinBuildListItemController> items_ = new List<CabinBuildListItemController>();
    private static string LIST_PATH = "GUI/Cabin/CabinBuildListPanel";

    public static CabinBuildListController Create(int level, KnapsackType type, CabinDelegate callback)
    {
        // -1 means no cabin id is left out of the list.
        return Create(-1, level, type, callback);
    }

    public static CabinBuildListController Create(int cabinId, int level, KnapsackType type, CabinDelegate callback)
    {
        GameObject prefab = (GameObject)GameObject.Instantiate(Resources.Load(LIST_PATH));
        CabinBuildListController control = prefab.GetComponent<CabinBuildListController>();
        control.Init(cabinId, level, type, callback);
        return control;
    }

    /// <summary>
    /// The fields are stored before RefreshList runs, because the list reads originCabinId_, level_
    /// and type_.
    /// </summary>
    public void Init(int cabibId, int level, KnapsackType type, CabinDelegate callback)
    {
        originCabinId_ = cabibId;
        level_ = level;
        type_ = type;
        callback_ = callback;

        if (type_ == KnapsackType.Coin)
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_cabin_list_title"), titleTrans);
        }
        else
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_cabin_rebuild_list_title"), titleTrans);
        }
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeTrans);
        RefreshList();
    }

    public override void NextFrame()
    {
        this.ResetShineAnchor();
        DetectDragPanelMove();
    }

    /// <summary>
    /// This requires at least one item in the list.
    /// </summary>
    public void OnBuildFirst()
    {
        OnSelectItem(items_[0]);
    }

    /// <summary>
    /// Only items whose type is still Money get the money check. An item swapped to CabinChangeCard
    /// pays with the card, so it skips the check.
    /// </summary>
    public void OnSelectItem(CabinBuildListItemController item)
    {
        if (item.GetItemType() == KnapsackType.Money)
        {
            if (!PlayerInfo.GetInstance().IsMoneyEnough(item.RebuildCostMoney()))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
                return;
            }
        }

        callback_(item.GetConfig());
        // Building closes with End. Rebuilding closes with EndWithMask, the same as OnClose.
        if (type_ == KnapsackType.Coin)
        {
            End();
        }
        else
        {
            EndWithMask();
        }
    }

    void RefreshList()
    {
        List<CabinValueConfig> values = CabinConfigManager.GetInstance().GetMilitaryValues();
        foreach (CabinValueConfig cfg in values)
        {
            // The current cabin's type is left out, so a rebuild cannot pick the same cabin.
            if ((originCabinId_ != -1) && (originCabinId_ == cfg.id_))
            {
                continue;
            }
            // Each type's row shows that type's config at level_, not the base entry from the
            // list.
            CabinValueConfig config = CabinConfigManager.GetInstance().GetLevelValueConfigByType(cfg.type_, level_);
            CabinBuildListItemController _item = CabinBuildListItemController.Create(type_, config, OnSelectItem, uiGrid.gameObject);
            items_.Add(_item);
        }
        // Reposition lays out the items added under the grid.
        uiGrid.Reposition();
    }

    public void OnClose(GameObject target)
    {
        if (type_ == KnapsackType.Coin)
        {
            End();
        }
        else
        {
            EndWithMask();
        }
    }

    public void OnKnapsack()
    {
        KnapsackDetailController.Create(KnapsackGroupType.Card);
    }
}
