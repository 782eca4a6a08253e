/*
 * Drives the warship upgrade tab. It listens to its TabItemController for tab events, and on
 * NextFrame it loads the ship list, picks the current ship, builds its model and wires the
 * buttons. Upgrades go through FillRequest, which sends one socket command; on success the local
 * ship info and level config advance by one step, or by one level with a model swap animation, and
 * the attribute view and buttons are redrawn. The left and right buttons cycle through the ship
 * list with the same shrink-and-grow animation. While isAnim_ is set, tab switching, closing and
 * further ship changes are refused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJson;
using Holoville.HOTween;

public class WarShipBuildController : MonoBehaviour
{
    // WidgetsSequence
    public WidgetsSequence nobilitySequence;

    // LanguageWarshipTextPair
    // 初始化需要刷新
    public LanguageWarshipTextPair nextLevelNeed;

    // UILabel
    // 初始化需要刷新
    public UILabel nobilityLabel;

    // LanguageWarshipTextPair
    // 初始化需要刷新
    public LanguageWarshipTextPair shipAttrLabel;

    // LanguageWarshipTextPair
    // 初始化需要刷新
    public LanguageWarshipTextPair fillLabel;

    // LanguageWarshipTextPair
    // 初始化需要刷新
    public LanguageWarshipTextPair stepLabel;

    // LanguageWarshipTextPair
    // 初始化需要刷新
    public LanguageWarshipTextPair highFillLabel;

    public LanguageWarshipTextPair LevelFullLabel;

    /// <summary>
    /// Six material icons, each given one config from levelConfigs_ by SetStepKnapsackItems.
    /// </summary>
    public WarShipMatIconController[] knapsackItemObjs = new WarShipMatIconController[MAX_KNAPSACK_SIZE];

    // WarShipPropView
    // 初始化需要刷新
    public WarShipPropView propView;

    /// <summary>
    /// Holds the displayed ship model; NextFrame and OnDisappearLastShip replace it.
    /// </summary>
    public UIShipContainer curShip_;

    public GameObject claspSprite;

    /// <summary>
    /// The selected dot in curShipPointLabel is wrapped in this color.
    /// </summary>
    public Color curShipSelectColor;

    public UILabel curShipPointLabel;

    public float playSpeed_;
    /// <summary>
    /// startScale_ multiplies the model scale to get the shrink target; playScaleSpeed_ is both the
    /// tween duration and the coroutine's wait, in seconds.
    /// </summary>
    public float startScale_;
    public float playScaleSpeed_;

    private TabItemController root_;

    public GameObject fillBtnObj;
    public GameObject highFillBtnObj;
    public GameObject levelUpBtnObj;

    public GameObject leftBtnObj;
    public GameObject rightBtnObj;

    public GameObject moneySprite;

    public GameObject bottomObj;
    public GameObject levelFullObj;

    // 当前战舰配置
    private WarShipLevelConfig curLevelConfig_;

    // 上一等级配置
    private WarShipLevelConfig oldLevelConfig_;

    // 同类型配件配置
    private RequireConfig typeConfig_;

    // 同级别战舰配置
    private List<WarShipLevelConfig> levelConfigs_;

    // 当前战舰信息
    private WarShipInfo curShipInfo_;

    // 战舰信息列表
    private List<WarShipInfo> shipInfos_;

    // 航海徽章ID
    private int badgeId_;

    /// <summary>
    /// True from the start of a replace animation until OnPageAnimFinish.
    /// </summary>
    private bool isAnim_;

    /// <summary>
    /// Set by a successful request so that the next SetAttrDetail shows the change from
    /// oldLevelConfig_; SetAttrDetail clears it.
    /// </summary>
    private bool isUpgrade;

    /// <summary>
    /// Static, so the field initializer for knapsackItemObjs can use it.
    /// </summary>
    private static int MAX_KNAPSACK_SIZE = 6;

    private EaseType scaleEaseType_;

    /// <summary>
    /// Wraps a single dot in an NGUI color code; "[-]" ends the color.
    /// </summary>
    private string POINT_SELECT_FORMAT = "[{0}].[-]";

    #region MonoBehaviour methods
    public void Awake()
    {
        // The listeners are registered under this component's instance id.
        root_ = this.gameObject.GetComponent<TabItemController>();
        root_.AddEventListener("NextFrame", NextFrame, this.GetInstanceID().ToString());
        root_.AddEventListener("ActiveTab", ActiveTab, this.GetInstanceID().ToString());
        root_.AddEventListener("preChangeTab", PreSwitchTab, this.GetInstanceID().ToString());
        root_.SetCloseFun(OnClose);
        // A global event; OnDestroy removes this listener.
        EventNotificationCenter.GetInstance().AddListener("WarShipManager_Refresh_Event", RefreshData);

        // Hidden until NextFrame finds at least one ship.
        curShip_.gameObject.SetActive(false);
        claspSprite.SetActive(false);
    }

    private void ActiveTab(GameObject go)
    {
        // Reactivating the tab clears the animation and upgrade flags, and the clasp stays hidden
        // until NextFrame decides.
        isAnim_ = false;
        claspSprite.SetActive(false);
        isUpgrade = false;
    }

    private void PreSwitchTab(GameObject go)
    {
        Debug.Log("PreSwitchTab");
        //动画当中则不能切换tab
        if (isAnim_)
        {
            // Refuses the tab switch while the ship swap animation runs.
            root_.SetPermiteSwitch(false);
            return;
        }
        root_.SetPermiteSwitch(true);
    }

    private bool OnClose()
    {
        Debug.Log("close it ");        
        if(isAnim_)
        {
            // Returning false keeps the tab open during an animation; otherwise the carpenter ship
            // id is reset before the tab may close.
            return false;
        }
        WarShipManager.GetInstance().ResetCarpenterShipId();
        return true;
    }

    public void NextFrame(GameObject go)
    {
        shipInfos_ = WarShipManager.GetInstance().GetWarShipInfo();
        // With no ships the whole tab object is deactivated.
        if (shipInfos_ == null || shipInfos_.Count == 0)
        {
            NGUITools.SetActive(this.gameObject,false);
            return;
        }
        curShip_.gameObject.SetActive(true);
        badgeId_ = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyLogoID();
        // A carpenter id of 0 starts from the selected ship; otherwise the carpenter's selected
        // ship is used.
        if (WarShipManager.GetInstance().GetCarpenterId() == 0)
        {
            curShipInfo_ = WarShipManager.GetInstance().GetSelectedShipInfo();
        }
        else
        {
            curShipInfo_ = WarShipManager.GetInstance().GetCarpenterSelectedShipInfo();
        }
        WarShipManager.GetInstance().SetCarpenterShipId(curShipInfo_);
        // A non-warship falls back to the first list entry; the clasp is shown only for an
        // equipped warship.
        if (!curShipInfo_.IsWarShip())
        {
            curShipInfo_ = shipInfos_[0];
        }
        else
        {
            if (WarShipManager.GetInstance().IsEquiped(curShipInfo_))
            {
                claspSprite.SetActive(true);
            }
        }
        curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(curShipInfo_);

        // The previous model is destroyed before the new one is built.
        if (curShip_ != null)
        {
            curShip_.DestroyShip();
        }

        int curIndex = shipInfos_.IndexOf(curShipInfo_);
        SetCurShipPoint(curIndex, shipInfos_.Count);
        // 战舰
        // 销毁老的战舰
        // 没有, 那么就初始化战舰
        ShipBehaviour ship = ShipFactory.GetInstance().BuildShip(curShipInfo_, badgeId_, 0, 0);
        curShip_.SetShipBehaviour(ship.gameObject);

        // 刷新货币
        highFillLabel.Refresh();
        shipAttrLabel.Refresh();
        fillLabel.Refresh();
        stepLabel.Refresh();

        LevelFullLabel.Refresh();

        // 添加监听器
        UIEventListener.Get(fillBtnObj).onClick = OnFill;
        UIEventListener.Get(levelUpBtnObj).onClick = OnLevelUp;
        UIEventListener.Get(highFillBtnObj).onClick = OnHighFill;

        UIEventListener.Get(leftBtnObj).onClick = OnLeft;
        UIEventListener.Get(rightBtnObj).onClick = OnRight;

        // 刷新属性详细
        SetAttrDetail();
        // 显示配件
        SetButtonNotify();
    }
    #endregion
    private void SetButtonNotify()
    {
        // levelConfigs_ must be refreshed before SetStepKnapsackItems, which reads it.
        levelConfigs_ = WarShipManager.GetInstance().GetSameLevelConfigs(curLevelConfig_);
        // 设置当前战舰的用于进阶的配件
        SetStepKnapsackItems();

        // Below max level, the bottom bar shows exactly one of fill, high fill or level up; at max
        // level only the full notice is shown.
        if (curLevelConfig_.GetLevel() < GlobalConfigManager.MaxWarshipLevel)
        {
            levelFullObj.SetActive(false);
            bottomObj.SetActive(true);
            // 如果是当前阈值, 那么就按照背包来
            // 不再是当前阈值, 显示替换按钮
            
            // 按照阶数进行奖励配置
            if (curLevelConfig_.GetStep() < GlobalConfigManager.MaxWarshipStep)
            {
                // 判断是否是阈值, 阈值取决于背包当前容纳数量
                if (KnapsackManager.GetInstance().GetItemNum((KnapsackType)curLevelConfig_.GetKnapsackType()) < curLevelConfig_.GetKnapsackNum())
                {
                    // With fewer items than required, for example 7 of 10, only the money-based
                    // high fill button is offered.
                    fillBtnObj.SetActive(false);
                    highFillBtnObj.SetActive(true);
                    levelUpBtnObj.SetActive(false);
                }
                else
                {
                    fillBtnObj.SetActive(true);
                    highFillBtnObj.SetActive(false);
                    levelUpBtnObj.SetActive(false);
                }
            }
            else
            {
                // At the top step the only action left is a level up.
                fillBtnObj.SetActive(false);
                highFillBtnObj.SetActive(false);
                levelUpBtnObj.SetActive(true);
            }
        }
        else
        { 
            //满级
            levelFullObj.SetActive(true);
            bottomObj.SetActive(false);
        }
    }

    private void SetAttrDetail()
    {
        if (isUpgrade)
        {
            // Right after an upgrade the view gets both old and new configs; clearing the flag
            // makes later refreshes plain.
            propView.AddCurrency(oldLevelConfig_, curLevelConfig_);
            isUpgrade = false;
        }
        else
        { 
            propView.Refresh(curLevelConfig_);
        }

        int level = curLevelConfig_.GetNeedNobility();
        // A needed nobility of 0 or less means no requirement, so that row is hidden.
        if (level <= 0)
        {
            nextLevelNeed.Active(false);
            nobilityLabel.gameObject.SetActive(false);
        }
        else
        {
            nextLevelNeed.Active(true);
            nobilityLabel.gameObject.SetActive(true);
            nextLevelNeed.Refresh();

            NobilityInfo nobilityInfo = NobilityManager.GetInstance().Get(curLevelConfig_.GetNeedNobility());
            nobilityLabel.text = nobilityInfo.GetLocalName();
            nobilityLabel.color = ColorsFactory.GetInstance().GetNobilityColor(nobilityInfo.GetLevel());

            nobilitySequence.Refresh();
        }
    }
    // 提升阶数
    private void OnFill(GameObject go)
    {
        // 从战舰配置中获取配件最大值
        if (KnapsackManager.GetInstance().GetItemNum((KnapsackType)curLevelConfig_.GetKnapsackType()) < curLevelConfig_.GetKnapsackNum())
        {
            // 物品不够
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.no_enough_material.ToString()));
            return;
        }

        // Type 0 is the material-based fill; a shortage reported by the server still ends in
        // RequestFail.
        this.FillRequest(0);
    }

    // 提升阶数-高级
    private void OnHighFill(GameObject go)
    {
        // The discounted money cost is shown in the confirm dialog.
        int cost = SessionManager.GetInstance().GetDiscountResult((int)SessionManager.SessionDiscountType.upgrade_ship, curLevelConfig_.GetCurrencyCount());
        string theWords = string.Format(LanguageManager.GetInstance().GetText(LanguageWarshipKey.high_fill_cost.ToString()), cost);

        ConfirmDlg confirmDlg = ConfirmDlg.CreateHtmlConfirm(OnConfirmHighFill, null, theWords, true);
        confirmDlg.SetIsHideMaskLayer(false);
        confirmDlg.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
    }
    private void OnConfirmHighFill(GameObject go)
    {
        // The cost is computed again when the player confirms, and the money check uses that
        // value.
        int cost = SessionManager.GetInstance().GetDiscountResult((int)SessionManager.SessionDiscountType.upgrade_ship, curLevelConfig_.GetCurrencyCount());
        if (PlayerInfo.GetInstance().GetMoney() < cost)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
            return;
        }

        // Type 1 is the money-based fill.
        this.FillRequest(1);
    }

    // 提升等级
    private void OnLevelUp(GameObject go)
    {
        // 等级须求
        if (PlayerInfo.GetInstance().GetNobilityLevel() >= curLevelConfig_.GetNeedNobility())
        {
            this.FillRequest(0);

            // Task progress is added when the request is sent, before any server reply.
            RecipeTaskManager.GetInstance().UpdateTaskAdd((int)RecipeTaskManager.TaskCommandType.TaskCommandChangeWarShip, 1);
        }
        else
        { 
            //等级不够
            WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_nobility"));
        }
    }

    private void FillRequest(int type)
    {
        // The server reply is routed to RequestSuccess or RequestFail.
        SocketNetCommand sendCommand = new SocketNetCommand(this, (short)SocketCommand.UpLevelWarship, new CSharpCallbackFun(RequestSuccess), new CSharpCallbackFun(RequestFail));
        sendCommand.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        // The level config id is sent, not the ship info id.
        sendCommand.AddField("shipId", curLevelConfig_.GetId());
        sendCommand.AddField("type", type);

        SocketManager.GetInstance().Send(sendCommand);
    }

    private void RequestSuccess(JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData, true);

        isUpgrade = true;
        // Kept so that SetAttrDetail can show the old and new values.
        oldLevelConfig_ = curLevelConfig_;
        // 判断战舰是否变化
        if (curLevelConfig_.GetStep() == GlobalConfigManager.MaxWarshipStep)
        {
            // Reaching the top step means this request was a level up: level + 1, step reset to 0,
            // the next-level config loaded and the model swapped with animation. Otherwise only
            // the step advances.
            isAnim_ = true;
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_levelup_success.ToString()));
            
            // 变化
            curShipInfo_.IncLevel();
            curShipInfo_.SetStep(0);

            // 更新战舰配置
            curLevelConfig_ = WarShipManager.GetInstance().GetNextLevelConfig(curLevelConfig_);
            StartCoroutine(PlayReplaceAction());
        }
        else
        {
            // 变化
            curShipInfo_.IncStep();

            // 更新战舰配置
            curLevelConfig_ = WarShipManager.GetInstance().GetNextStepConfig(curLevelConfig_);
        }

        // Redrawn at once; after a level up, OnPageAnimFinish redraws again, by then with
        // isUpgrade cleared.
        SetAttrDetail();
        SetButtonNotify();
    }

    private void RequestFail(JsonValue jsonData)
    { 
        // Status codes other than these four show no tip.
        int info = NetUtility.GetStatusCode(jsonData);
        if (info == (int)StateCodeWarShip.noWarShip)
        {
            // 无战舰
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.no_find_ship.ToString()));
        }
        else if (info == (int)StateCodeWarShip.noEnoughMaterial)
        {
            // 材料不足
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.no_enough_material.ToString()));
        }
        else if (info == (int)StateCodeWarShip.upLevelWarShipError)
        {
            // 世界等级不足
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.has_highest_level_step.ToString()));
        }
        else if (info == (int)StateCodeWarShip.NeedNoblility)
        {
            //角色等级不足
            WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_nobility"));
        }
    }

    // 左移
    private void OnLeft(GameObject go)
    {
        // Ignored during an animation or when the current ship is not a warship.
        if (isAnim_)
        {
            return;
        }
        if (!curShipInfo_.IsWarShip())
        {
            return;
        }

        // 这里做一下限制
        // 左右移需要判断当前跳转到的id == 当前战舰id
        WarShipInfo oldShipInfo = curShipInfo_;
        WarShipInfo newShipInfo = GetPreShipInfo(curShipInfo_);
        OnChangeShip(newShipInfo);

        // The neighbour is computed again from the old ship; an equal id, as with a one-ship list
        // where index 0 wraps to 0, means the state was set but no animation is needed.
        WarShipInfo testPreShipInfo = GetPreShipInfo(oldShipInfo);

        if (oldShipInfo.GetId() == testPreShipInfo.GetId())
        {
            return;
        }

        int curIndex = shipInfos_.IndexOf(curShipInfo_);
        SetCurShipPoint(curIndex, shipInfos_.Count);
        isAnim_ = true;
        StartCoroutine(PlayReplaceAction());
    }

    // 右移
    private void OnRight(GameObject go)
    {
        if (isAnim_)
        {
            return;
        }
        if (!curShipInfo_.IsWarShip())
        {
            return;
        }

        // 这里做一下限制
        // 左右移需要判断当前跳转到的id == 当前战舰id
        WarShipInfo oldShipInfo = curShipInfo_;
        WarShipInfo newShipInfo = GetNextShipInfo(curShipInfo_);
        OnChangeShip(newShipInfo);

        WarShipInfo testNextShipInfo = GetNextShipInfo(oldShipInfo);

        // The same single-ship check as in OnLeft, using the next neighbour.
        if (oldShipInfo.GetId() == testNextShipInfo.GetId())
        {
            return;
        }

        int curIndex = shipInfos_.IndexOf(curShipInfo_);
        SetCurShipPoint(curIndex, shipInfos_.Count);
        isAnim_ = true;
        StartCoroutine(PlayReplaceAction());
    }


    // 替换动作
    IEnumerator PlayReplaceAction()
    {
        // 缩
        Vector3 startScaleVec = curShip_.GetScale();
        // The shrink target is the model scale times startScale_: a scale of 1 with startScale_
        // 0.2 gives 0.2.
        startScaleVec *= startScale_;
        // The model swap happens in OnDisappearLastShip when the shrink completes.
        HOTween.To(curShip_.GetShipModel(),playScaleSpeed_ , new TweenParms().Prop("localScale", startScaleVec)
                                                         .OnComplete(OnDisappearLastShip)).Play();
        // After the wait, the model is set exactly to the shrink scale and then grows back to full
        // scale, and OnPageAnimFinish ends the animation state.
        yield return new WaitForSeconds(playScaleSpeed_);

        // 确保缩小到相同的scale
        curShip_.GetShipModel().localScale = startScaleVec;

        // 换新
        HOTween.To(curShip_.GetShipModel(), playScaleSpeed_, new TweenParms().Prop("localScale", curShip_.GetScale())
                                                         .OnComplete(OnPageAnimFinish).Ease(scaleEaseType_)).Play();
    }

    private void OnDisappearLastShip()
    {
        // The new model is built at the current config's level.
        ShipBehaviour ship = ShipFactory.GetInstance().BuildShip(curShipInfo_, badgeId_, curLevelConfig_.GetLevel(), 0);

        // 销毁老的战舰
        curShip_.DestroyShip();

        // The new model is attached and then set to zero scale, so it appears only as the grow
        // tween runs.
        curShip_.SetShipBehaviour(ship.gameObject);

        // 新的缩为一个点
        ship.transform.localScale = new Vector3(0, 0, 0);
    }

    private void OnPageAnimFinish()
    {
        SetAttrDetail();
        SetButtonNotify();
        isAnim_ = false;
    }

    public void SetCurShipPoint(int curIndex, int total)
    {
        string theValue = string.Empty;
        for (int i = 0; i < total; ++i)
        {
            if (curIndex == i)
            {
                // For 3 ships with index 1 the text is "." + "[color].[-]" + ".".
                theValue += string.Format(POINT_SELECT_FORMAT, NGUITools.EncodeColor(curShipSelectColor));
            }
            else
            {
                theValue += ".";
            }
        }
        curShipPointLabel.text = theValue;
    }
    // 设置阶数奖励下方6种货币
    private void SetStepKnapsackItems()
    {
        // At max level all six icons get a null config.
        if (curLevelConfig_.GetLevel() >= GlobalConfigManager.MaxWarshipLevel)
        {
            for (int i = 0; i < 6; ++i)
            {
                knapsackItemObjs[i].SetLevelConfig(i, null, curLevelConfig_);
            }
            return;
        }
        for (int i = 0; i < 6; ++i)
        {
            // levelConfigs_ needs at least six entries here.
            knapsackItemObjs[i].SetLevelConfig(i, levelConfigs_[i], curLevelConfig_);
        }
    }

    // 替换当前战舰
    private void OnChangeShip(WarShipInfo newShipInfo)
    {
        // 设置当前战舰
        curShipInfo_ = newShipInfo;

        // 当前配置
        if (curShipInfo_.IsWarShip())
        {
            // The level config changes only for warships; otherwise the previous config stays.
            curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(curShipInfo_);
        }
        WarShipManager.GetInstance().SetCarpenterShipId(curShipInfo_);

        // The clasp marks the ship that matches the manager's selected ship.
        if (curShipInfo_.GetId() == WarShipManager.GetInstance().GetSelectedShipInfo().GetId())
        {
            claspSprite.SetActive(true);
        }
        else
        {
            claspSprite.SetActive(false);
        }
    }

    private WarShipInfo GetNextShipInfo(WarShipInfo warshipInfo)
    {
        // 获取当前显示的位置
        int curIndex = shipInfos_.IndexOf(warshipInfo);

        // 显示下 一个
        curIndex = (curIndex + 1) % shipInfos_.Count;

        // The index wraps with modulo: with 4 ships, index 3 moves to 0.
        WarShipInfo newShipInfo = shipInfos_[curIndex];
        return newShipInfo;
    }

    private WarShipInfo GetPreShipInfo(WarShipInfo warshipInfo)
    {
        // 获取当前显示的位置
        int curIndex = shipInfos_.IndexOf(warshipInfo);

        // 显示上一个
        curIndex--;
        // Index 0 becomes -1 and wraps to Count - 1.
        if (curIndex < 0)
        {
            curIndex = shipInfos_.Count + curIndex;
        }

        WarShipInfo newShipInfo = shipInfos_[curIndex];
        return newShipInfo;
    }

    // 接受刷新事件
    private void RefreshData()
    {
        // Refresh events before NextFrame has loaded a list are ignored.
        if (shipInfos_ == null)
        {
            return;
        }

        // 只支持刷新战舰的级别
        int index = shipInfos_.IndexOf(curShipInfo_);
        shipInfos_ = WarShipManager.GetInstance().GetWarShipInfo();
        // Keeps the list position rather than the ship id, and reloads the config; nothing on
        // screen is redrawn here.
        curShipInfo_ = shipInfos_[index];
        curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(curShipInfo_);
    }

    private void OnDestroy()
    {
        // Unregisters the global listener added in Awake.
        EventNotificationCenter.GetInstance().RemoveListener("WarShipManager_Refresh_Event", RefreshData);
    }
}
