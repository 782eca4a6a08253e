/*
 * Runs the military cabin panel on top of the shared work-cabin panel. It shows up to two battle
 * bonuses with their sailor additions and four crystal slots with their lock state. It also has a
 * rebuild button that is visible only while the cabin is working. Rebuilding opens a build list
 * and sends the chosen config to the server. On success the cabin is refreshed and regenerated, a
 * new panel is made for it, and this panel ends without its close animation. RefreshUI rereads
 * bonuses and crystals from the cabin info each time.
 */
using UnityEngine;
using System.Collections.Generic;

public class MilitaryCabinController : WorkCabinController
{
    private const string GUI_PATH       = "GUI/Cabin/MilitaryCabinPanel";
    private const int    MAX_ATTR_SIZE  = 2;

    private const string LABEL_NAME = "Label";
    private const string VALUE_NAME = "Value";

    private const string ICON_NAME = "IconSprite";
    private const string LOCK_NAME = "LockSprite";

    /// <summary>
    /// Crystal label: the prop name, then the added value wrapped in an NGUI color tag.
    /// </summary>
    private const string CRYSTAL_ADD_FORMAT = "{0} [6DDD28]+{1}[-]";

    /// <summary>
    /// Slot objects come from the prefab; ShowBonusInfo fills at most MAX_ATTR_SIZE of them.
    /// </summary>
    public GameObject[] bonusValues = new GameObject[MAX_ATTR_SIZE];
    public GameObject[] sailorBonusValues = new GameObject[MAX_ATTR_SIZE];
    /// <summary>
    /// One object per crystal slot; ShowCrystalInfo walks exactly four.
    /// </summary>
    public GameObject[] crystalObjs = new GameObject[4]; 
    public Transform resetBtnLabelTrans_;
    public Transform resetBtnTrans_;


    public static MilitaryCabinController Create(CabinBehavior activeCabin)
    {
        // The panel prefab is loaded from Resources and must carry this component, since Init is
        // called on it right away.
        GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        MilitaryCabinController controller = obj.GetComponent<MilitaryCabinController>();
        controller.Init(activeCabin);
        return controller;
    }

    public override void Init(CabinBehavior activeCabin)
    {
        base.Init(activeCabin);
    }

    public void OnResetCabin()
    {
        // The list starts from the cabin's current name id and level and charges money; the chosen
        // config comes back through OnRebuildCabin.
        CabinBuildListController.Create(cabinInfo_.GetCabinNameId(), cabinInfo_.GetLevel(),
                                        KnapsackType.Money, new CabinBuildListController.CabinDelegate(OnRebuildCabin));
    }

    public void OnExtraInfo()
    {
       CrystalTabController.Create(cabinInfo_);
    }

    protected override void RefreshCabinState()
    {
        base.RefreshCabinState();
        if (!this.cabinInfo_.IsWorking())
        {
            resetBtnTrans_.gameObject.SetActive(false);
            // The collider is enabled in both branches; only the button's visibility depends on
            // the working state.
            HTUtility.EnableCollider(resetBtnTrans_);
        }
        else
        {
            resetBtnTrans_.gameObject.SetActive(true);
            HTUtility.EnableCollider(resetBtnTrans_);
        }
    }

    public void OnRebuildCabin(CabinValueConfig cabinValueConfig)
    {
        SocketNetCommand cmd = new SocketNetCommand((short)NetCommand.CABIN_REBUILD, OnNetResponseRebuildCabin, OnNetRebuildCabinFail);
        cmd.AddField("index", cabinInfo_.GetIndex());
        cmd.AddField("cabinNameId", cabinValueConfig.id_);
        // The card flag is sent only when the chosen rebuild costs money and the knapsack holds a
        // change card; a free rebuild never sends it.
        if ((cabinValueConfig.rebuildCostMoney_ > 0) && KnapsackManager.GetInstance().HasItem(KnapsackType.CabinChangeCard))
        {
            cmd.AddField("card", 1);
        }
        SocketManager.GetInstance().Send(cmd);
    }

    private void OnNetResponseRebuildCabin(MiniJson.JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);
        cabinInfo_.Refresh(json);

        //移除小屋，并重新生成小屋
        CabinManager.GetInstance().RebuildCabin(cabinInfo_);

        // The cabin behavior is fetched after RebuildCabin so the new panel binds to the
        // regenerated cabin.
        CabinBehavior cabin       = CabinManager.GetInstance().GetCabin(cabinInfo_);

        //生成新的界面流
        WorkCabinController controller  = CreateUI(cabin);

        //停止播放关闭动画、直接进入界面流的资源释放部分
        controller.openAnimName = null;
        RemoveCloseAnimation();
        EndWithMask();
        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cabin_rebuild_success_notify"));
    }

    private void OnNetRebuildCabinFail(MiniJson.JsonValue json)
    {
    }

    public void ShowBonusInfo(BattlePropInfo[] bonuses)
    {
        int index = 0;
        foreach (BattlePropInfo bonus in bonuses)
        {
            // Stops after two bonuses, matching the two slots.
            if (index > 1)
                break;

            ShowBonus(bonus, bonusValues[index], sailorBonusValues[index]);
            index++;
        }
        // With exactly one bonus, the second slot pair is hidden; with none, neither slot changes.
        // For example, one bonus leaves index at 1, which hides bonusValues[1] and
        // sailorBonusValues[1].
        if (index == 1)
        {
            NGUITools.SetActive(bonusValues[index], false);
            NGUITools.SetActive(sailorBonusValues[index], false);
        }
    }

    public void ShowBonus(BattlePropInfo bonus, GameObject bonusValueObj, GameObject bonusAddValueObj)
    {
        Transform label = bonusValueObj.transform.FindChild(LABEL_NAME);
        Transform value = bonusValueObj.transform.FindChild(VALUE_NAME);

        Transform addLabel = bonusAddValueObj.transform.FindChild(LABEL_NAME);
        Transform addValue = bonusAddValueObj.transform.FindChild(VALUE_NAME);

        // Both rows share the prop name; the first row shows the base value and the second the
        // additional value through ADD_VALUE_FORMAT.
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, bonus.GetPropTypeText()), label);
        NGUIUtility.SetLabelText(bonus.GetValue().ToString(), value);

        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, bonus.GetPropTypeText()), addLabel);
        NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, bonus.GetAdditionalValue()), addValue);

        NGUITools.SetActive(bonusValueObj, true);
        NGUITools.SetActive(bonusAddValueObj, true);
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        BattlePropInfo[] props = CabinManager.GetInstance().GetMilitaryProps(cabinInfo_, cabinInfo_.GetLevel());
        ShowBonusInfo(props);

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_cabin_rebuild"), resetBtnLabelTrans_);
        ShowCrystalInfo(cabinInfo_.GetCrystals());

    }

    private void ShowCrystalInfo(Dictionary<int, CrystalItem> data)
    {
        // Slots past the unlock count are locked. With openNum 2, slots 3 and 4 (i = 2, 3) lock
        // and show their unlock level.
        int openNum = GlobalConfigManager.GetCrystalSlotUnlockNum(this.cabinInfo_.GetLevel());
        for (int i = 0; i < 4; i++)
        {
            // Crystal data is keyed 1 to 4, one past the slot index, so every key must be present.
            ShowCrystal(data[i + 1], this.crystalObjs[i], (i + 1 > openNum), GlobalConfigManager.CabinCrystalSlotUnlockLevels[i]);
        }
    }

    private void ShowCrystal(CrystalItem item, GameObject crystalObj, bool isLock, int level)
    {
        Transform label = crystalObj.transform.FindChild(LABEL_NAME);
        Transform icon = crystalObj.transform.FindChild(ICON_NAME);
        Transform lockSprite = crystalObj.transform.FindChild(LOCK_NAME);

        if (item != null)
        {
            NGUIUtility.SetLabelText(string.Format(CRYSTAL_ADD_FORMAT, item.GetBattleProp().GetPropTypeText(), item.GetBattleProp().GetValue()), label);
            NGUIUtility.SetSprite(KnapsackItemHelper.Create(item.GetItem()).GetIcon(), icon, true);
            NGUITools.SetActive(icon.gameObject, true);
        }
        else
        {
            NGUIUtility.SetLabelText(string.Empty, label);
            NGUITools.SetActive(icon.gameObject, false);
        }
        
        NGUITools.SetActive(lockSprite.gameObject, isLock);
        // A locked slot's label is replaced by the unlock-level notice, whatever crystal text was
        // set above.
        if (isLock)
        {
            NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_unlock_level_notify"),level), label);
        }

    }
}
