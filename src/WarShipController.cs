/*
 * Drives the ship tab: a carousel of three ships (previous, current, next) taken from
 * WarShipManager's list, and a side panel that shows the current entry as either a levelled
 * warship or a suit, with buy and use actions. Tab activation (NextFrame) loads the list and
 * builds the three ships. OnNext and OnPre rebuild one slot, move the current entry and start a
 * slide, and the finish callbacks rotate the slots and redraw the panel. The isAnim_ flag is
 * shared by every input path and blocks navigation, level preview, tab switching and closing while
 * an animation runs. Buying goes through a purchase panel and equipping through a socket request,
 * and both success handlers update WarShipManager and redraw.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(TabItemController))]
public class WarShipController : MonoBehaviour
{
    /// <summary>
    /// Prefab passed to SuitBuyPanel.Create when a purchase starts.
    /// </summary>
    public GameObject preBuyPanel;

    public LanguageWarshipTextPair descIntroLabel;
    public LanguageWarshipTextPair propIntroLabel;

    /// <summary>
    /// Only one of these two is active at a time: the live button when the current entry is not
    /// equipped, the disabled one when it is.
    /// </summary>
    public GameObject buyOrUseBtn;
    public GameObject buyOrUseDisableBtn;

    /// <summary>
    /// Inspector references for the panel shown when the current entry is a warship; RefreshShip
    /// fills it, and propView receives the level config being previewed.
    /// </summary>
    [System.Serializable]
    public class WarShipSide
    {
        public UIPanel panel;

        public LanguageWarshipTextPair shipNameTxt;
        public GameObject selectedObj;

        public UILabel descTxt;

        public GameObject buyHtml;

        public LanguageWarshipTextPair useLabel;
	    public LanguageWarshipTextPair equipedLabel;

        public LanguageWarshipTextPair levelLimitLabel;
        public LanguageWarshipTextPair nextLevelBtnLabel;
        public GameObject nextLevelBtn;

        public GameObject stepSide;
        public GameObject maxLevelSide;
        public LanguageWarshipTextPair maxLevelLabel;

        public WarShipPropView propView;
    }
    public WarShipSide warShipSide;

    /// <summary>
    /// Inspector references for the panel shown when the current entry is a suit, which has no
    /// levels, so it carries plain text fields instead of a property view.
    /// </summary>
    [System.Serializable]
    public class SuitSide
    {
        public UIPanel panel;

        public UILabel shipNameTxt;
        public GameObject selectedObj;

        public UILabel descTxt;
        public UILabel propTxt;

        public UILabel tishiTxt;

        public LanguageWarshipTextPair useLabel;
        public LanguageWarshipTextPair equipedLabel;
    }
    public SuitSide suitSide;

    private UIShipArea shipArea_;
    private ShipTabsPanel shipTabsPanel_;
    private TabItemController root_;

    /// <summary>
    /// Ordered list of all ships and suits from WarShipManager; the carousel wraps around it, and
    /// lookups use IndexOf, which matches by reference because WarShipInfo does not override
    /// Equals.
    /// </summary>
    private List<WarShipInfo> candidates_;
    /// <summary>
    /// Entry in the center slot; it must be an instance taken from candidates_ for the neighbour
    /// lookups to find it.
    /// </summary>
    private WarShipInfo curShipInfo_;
    /// <summary>
    /// Level config shown in the warship panel; it starts at the config the manager gives for the
    /// ship and OnNextLevel moves it to preview other levels. It is only updated for warships, so
    /// it keeps the last warship's value while a suit is current.
    /// </summary>
    private WarShipLevelConfig curLevelConfig_;

    private RequireConfigHelper requireConfigHelper_ = new RequireConfigHelper();

    /// <summary>
    /// True from the start of a slide or replace animation until its finish callback; while set,
    /// navigation and level preview return early and tab switching and closing are refused.
    /// </summary>
    private bool isAnim_;

    /// <summary>
    /// Society logo id read on activation and passed to every BuildShip call, so all built ships
    /// carry it.
    /// </summary>
    private int badgeId_;

    // Use this for initialization
    void Awake ()
    {
        root_ = gameObject.GetComponent<TabItemController>();
        // Listeners are keyed by this component's instance id. ActiveTab loads data and builds
        // ships, InActiveTab tears the ships down, and preChangeTab lets a running animation veto
        // a switch.
        root_.AddEventListener("ActiveTab", NextFrame, GetInstanceID().ToString());
        root_.AddEventListener("InActiveTab", InActive, GetInstanceID().ToString());
        root_.AddEventListener("preChangeTab", PreSwitchTab, GetInstanceID().ToString());
        root_.SetCloseFun(OnClose);

        warShipSide.nextLevelBtnLabel.Refresh();
        warShipSide.maxLevelLabel.Refresh();
        
        warShipSide.maxLevelSide.SetActive(false);
        warShipSide.stepSide.SetActive(true);
        descIntroLabel.Refresh();
        propIntroLabel.Refresh();

        // Manager refreshes replace the ship list; RefreshData swaps in the new instances.
        EventNotificationCenter.GetInstance().AddListener("WarShipManager_Refresh_Event", RefreshData);
    }
    void OnDestroy()
    {
        // Unregister so the notification center keeps no callback into this destroyed component.
        EventNotificationCenter.GetInstance().RemoveListener("WarShipManager_Refresh_Event", RefreshData);
    }
    void RefreshData()
    {
        // Nothing to resync before the tab has been activated once, since curShipInfo_ is still
        // unset then.
        if (candidates_ == null)
        {
            return;
        }
        // The new list holds new objects, so the current entry is found again by hash id (id,
        // level and step) and replaced; otherwise IndexOf on the old object would return -1. If no
        // match is found, curShipInfo_ keeps the old object.
        candidates_ = WarShipManager.GetInstance().GetAllShipInfo();
        foreach (WarShipInfo info in candidates_)
        {
            if (info.GetHashId() == curShipInfo_.GetHashId())
            {
                curShipInfo_ = info;
                break;
            }
        }
    }
    void NextFrame(GameObject go)
    {
        candidates_ = WarShipManager.GetInstance().GetAllShipInfo();

        Debug.Log("candidate count is " + candidates_.Count);

        curShipInfo_ = WarShipManager.GetInstance().GetSelectedShipInfo();
        // Only warships have level configs; the preview starts at the config WarShipManager
        // reports for this ship.
        if (curShipInfo_.IsWarShip())
        {
            curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(curShipInfo_);
        }
       
        // The tab's root component is the ShipTabsPanel that owns the shared ship area, so the
        // area is enabled and reset before ships are placed in it.
        shipTabsPanel_ = (ShipTabsPanel)root_.GetComponent();
        shipArea_ = shipTabsPanel_.shipArea;
        shipArea_.gameObject.SetActive(true);
        shipArea_.Init();


        badgeId_ = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyLogoID();

        shipTabsPanel_.ActiveMasks(true);

        // Slot order is 0 left (previous), 1 center (current), 2 right (next), matching SetShips
        // and GetThreeShipLock.
        ShipBehaviour[] ships = new ShipBehaviour[3];
        bool[] locks = GetThreeShipLock();
        ships[1] = ShipFactory.GetInstance().BuildShip(curShipInfo_, badgeId_);
        
        WarShipInfo preShipInfo = GetPreShipInfo(curShipInfo_);
        ships[0] = ShipFactory.GetInstance().BuildShip(preShipInfo, badgeId_);

        WarShipInfo nextShipInfo = GetNextShipInfo(curShipInfo_);
        ships[2] = ShipFactory.GetInstance().BuildShip(nextShipInfo, badgeId_);
        shipArea_.SetShips(ships[0].gameObject, ships[1].gameObject, ships[2].gameObject);

        // GetThreeShipLock returns bought flags, so the negation is true for each ship not yet
        // bought.
        shipArea_.SetShipLocks(!locks[0], !locks[1], !locks[2]);

        // Index and count drive the page indicator; for example the third of five entries gives
        // (2, 5).
        int curIdx = candidates_.IndexOf(curShipInfo_);
        shipTabsPanel_.SetCurShipPoint(curIdx, candidates_.Count);

        RefreshShip();
    }

    void InActive(GameObject go)
    {
        // Null until the tab has been activated once.
        if (shipArea_ != null)
        {
            shipArea_.DestroyShips();
        }
    }

    void PreSwitchTab(GameObject go)
    {
        // Blocks a tab change while a slide or replace animation is still running.
        if (isAnim_)
        {
            root_.SetPermiteSwitch(false);
        }
        else
        {
            root_.SetPermiteSwitch(true);
        }
    }

    bool OnClose()
    {
        Debug.Log("close it ");
        // Returning false refuses the close while an animation is running.
        if (isAnim_)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Slides to the next entry. Example with list [A, B, C, D] and B current: slots read A, B, C.
    /// The center is rebuilt from B, the current entry becomes C, and the left slot is rebuilt with
    /// D. OnLeftAnimFinish then rotates the slots so they read B, C, D.
    /// </summary>
    void OnNext(GameObject go)
    {
        if (isAnim_)
        {
            return;
        }

        WarShipInfo curInfo = curShipInfo_;
        
        // Rebuilding the center from curShipInfo_ drops any level preview OnDisappearLastShip put
        // there, so the ship that slides aside shows its own level.
        shipArea_.GetCenterShip().DestroyShip();
        ShipBehaviour ship = ShipFactory.GetInstance().BuildShip(curShipInfo_, badgeId_);
        shipArea_.GetCenterShip().SetShipBehaviour(ship.gameObject);

        WarShipInfo nextInfo = GetNextShipInfo(curShipInfo_);
        Debug.Log("call onNext " + nextInfo.GetId());
        OnChangeShip(nextInfo);

        
        // curShipInfo_ already points at the new entry here, so this is the entry after it.
        WarShipInfo nextNextInfo = GetNextShipInfo(curShipInfo_);
        shipArea_.GetLeftShip().DestroyShip();
        ship = ShipFactory.GetInstance().BuildShip(nextNextInfo, badgeId_);
        shipArea_.GetLeftShip().SetShipBehaviour(ship.gameObject);

        isAnim_ = true;
        // The flag picks the slide direction, and OnLeftAnimFinish runs when the slide ends.
        shipArea_.PlayMovingAction(true, new CSharpEventCallback(OnLeftAnimFinish));


    }

    /// <summary>
    /// Ends an OnPre slide: the old right slot (rebuilt with the entry before the new current)
    /// moves left, the old left (the new current) moves to the center and the old center moves
    /// right. With [A, B, C, D] and B previously current, the slots become D, A, B.
    /// </summary>
    void OnRightAnimFinish()
    {
        isAnim_ = false;
        GameObject leftShip = shipArea_.GetLeftShip().GetShipBehaviour();
        GameObject centerShip = shipArea_.GetCenterShip().GetShipBehaviour();
        GameObject rightShip = shipArea_.GetRightShip().GetShipBehaviour();
		shipArea_.SetShips(rightShip, leftShip, centerShip);
        RefreshShip();

        bool[] locks = GetThreeShipLock();
        shipArea_.SetShipLocks(!locks[0], !locks[1], !locks[2]);

        int curIdx = candidates_.IndexOf(curShipInfo_);
        shipTabsPanel_.SetCurShipPoint(curIdx, candidates_.Count);
    }
	/// <summary>
	/// Ends an OnNext slide: the old center becomes left, the old right (the new current) becomes
	/// center and the old left (rebuilt with the entry after it) becomes right.
	/// </summary>
	void OnLeftAnimFinish()
	{
		isAnim_ = false;
		GameObject leftShip = shipArea_.GetLeftShip().GetShipBehaviour();
		GameObject centerShip = shipArea_.GetCenterShip().GetShipBehaviour();
		GameObject rightShip = shipArea_.GetRightShip().GetShipBehaviour();
		shipArea_.SetShips(centerShip, rightShip, leftShip);
		RefreshShip();

		bool[] locks = GetThreeShipLock();
		shipArea_.SetShipLocks(!locks[0], !locks[1], !locks[2]);

        int curIdx = candidates_.IndexOf(curShipInfo_);
        shipTabsPanel_.SetCurShipPoint(curIdx, candidates_.Count);
	}

    /// <summary>
    /// Mirror of OnNext: the center is rebuilt from the current entry, the current entry moves back
    /// one, and the right slot is rebuilt with the entry before the new current, wrapping to the
    /// end of the list.
    /// </summary>
    void OnPre(GameObject go)
    {
        if (isAnim_)
        {
            return;
        }
        WarShipInfo curInfo = curShipInfo_;
        
        shipArea_.GetCenterShip().DestroyShip();
        ShipBehaviour ship = ShipFactory.GetInstance().BuildShip(curShipInfo_, badgeId_);
        shipArea_.GetCenterShip().SetShipBehaviour(ship.gameObject);

        WarShipInfo preInfo = GetPreShipInfo(curShipInfo_);
        Debug.Log("call OnPre " + preInfo.GetId());
        OnChangeShip(preInfo);

        
        WarShipInfo prePreInfo = GetPreShipInfo(curShipInfo_);
        shipArea_.GetRightShip().DestroyShip();
        ship = ShipFactory.GetInstance().BuildShip(prePreInfo, badgeId_);
        shipArea_.GetRightShip().SetShipBehaviour(ship.gameObject);

        isAnim_ = true;
        shipArea_.PlayMovingAction(false, new CSharpEventCallback(OnRightAnimFinish));
    }

    /// <summary>
    /// Moves the current entry and, for warships, resets the level preview to that ship's config;
    /// suits leave the old config in place.
    /// </summary>
    void OnChangeShip(WarShipInfo newShipInfo)
    {
        curShipInfo_ = newShipInfo;
        if (curShipInfo_.IsWarShip())
        {
            curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(curShipInfo_);
        }
    }

    /// <summary>
    /// Steps the level preview of the current warship and swaps the center model through a replace
    /// animation; suits are ignored.
    /// </summary>
    void OnNextLevel(GameObject go)
    {
        if (isAnim_)
        {
            return;
        }
        if (!curShipInfo_.IsWarShip())
        {
            return;
        }
        // The preview wraps: at MaxWarshipLevel it goes back to the first level config of the same
        // id.
        if (curLevelConfig_.GetLevel() == GlobalConfigManager.MaxWarshipLevel)
        {
            curLevelConfig_ = WarShipManager.GetInstance().GetFirstLevelConfig(curLevelConfig_.GetId());
        }
        else
        {
            curLevelConfig_ = WarShipManager.GetInstance().GetNextLevelConfig(curLevelConfig_);
        }

        Debug.Log("level is " + curLevelConfig_.GetLevel());
        // If the previewed level is the equipped one, the preview is reset to the ship's own
        // config.
        bool isEquiped = WarShipManager.GetInstance().IsEquiped(curLevelConfig_);
        if (isEquiped)
        {
            curLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(curShipInfo_);
        }
        // OnDisappearLastShip runs once the old model has gone and builds the new one;
        // OnPageAnimFinish clears isAnim_ and redraws.
        shipArea_.PlayReplaceAction(OnDisappearLastShip, OnPageAnimFinish);
        
        isAnim_ = true;
    }

    void OnDisappearLastShip()
    {
        // Built at the preview level rather than the ship's own level, and placed with its scale
        // at zero.
        ShipBehaviour ship = ShipFactory.GetInstance().BuildShip(curShipInfo_, badgeId_, curLevelConfig_.GetLevel());
        shipArea_.GetCenterShip().DestroyShip();
        shipArea_.SetCenterShip(ship.gameObject);
        ship.transform.localScale = new Vector3(0, 0, 0);
    }

    void OnPageAnimFinish()
    {
        isAnim_ = false;

        RefreshShip();
    }

    /// <summary>
    /// Bought flags for the previous, current and next entries, in slot order.
    /// </summary>
    bool[] GetThreeShipLock()
    {
        bool[] locks = new bool[3];
        WarShipInfo preInfo = GetPreShipInfo(curShipInfo_);
        locks[0] = preInfo.IsBought();
        locks[1] = curShipInfo_.IsBought();
        WarShipInfo nextInfo = GetNextShipInfo(curShipInfo_);
        locks[2] = nextInfo.IsBought();
        return locks;
    }

    /// <summary>
    /// Redraws the side panel for curShipInfo_, showing either the warship panel or the suit panel.
    /// Click handlers are assigned with =, so each call replaces the button's previous handler.
    /// </summary>
    void RefreshShip()
    {

        if (curShipInfo_.IsWarShip())
        {
            suitSide.panel.gameObject.SetActive(false);
            warShipSide.panel.gameObject.SetActive(true);

            // Marks the preview as selected only when that exact level config is equipped, while
            // the buttons below track whether the ship is equipped at all.
            warShipSide.selectedObj.SetActive( WarShipManager.GetInstance().IsEquiped(curLevelConfig_));
            
            buyOrUseBtn.SetActive(!WarShipManager.GetInstance().IsEquiped(curShipInfo_));
            buyOrUseDisableBtn.SetActive(WarShipManager.GetInstance().IsEquiped(curShipInfo_));

            warShipSide.descTxt.text =  LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitDesc(curShipInfo_.GetId()));
            
            if (!curShipInfo_.IsBought())
            {
                RequireConfig buyConfig = WarShipManager.GetInstance().GetTypeConfig(curShipInfo_.GetId());

                // The level limit text shows only when the purchase needs a higher player level;
                // for example a limit of 20 with the player at 15 shows 20.
                if (buyConfig.GetLimitLevel () <= PlayerInfo.GetInstance().GetLevel())
                {
                    warShipSide.levelLimitLabel.SetNull();
                }
                else
                {
                    warShipSide.levelLimitLabel.Refresh(buyConfig.GetLimitLevel().ToString());
                }
                
                warShipSide.nextLevelBtn.SetActive(true);
                UIEventListener.Get(warShipSide.nextLevelBtn).onClick = OnNextLevel;
                warShipSide.useLabel.SetNull();


                // The localized template takes the shortened price as {0} and the currency icon
                // key as {1}; buyHtml renders it through a SetHtml message, which is skipped if no
                // component receives it.
                string effectTxt = LanguageManager.GetInstance().GetText(LanguageWarshipKey.warship_buy_html.ToString());
                effectTxt = string.Format(effectTxt, CurrencyUtility.CutDownNum(buyConfig.GetCurrencyCount()),
                                          MoneyTypeHelper.GetCurrencyIconKey(buyConfig.GetCurrencyType()));
                warShipSide.buyHtml.SetActive(true);
                warShipSide.buyHtml.SendMessage("SetHtml", effectTxt, SendMessageOptions.DontRequireReceiver);

                UIEventListener.Get(buyOrUseBtn).onClick = OnBuyWarship;
            }
            else
            {
                warShipSide.buyHtml.SetActive(false);
                warShipSide.levelLimitLabel.SetNull();
                warShipSide.nextLevelBtn.SetActive(true);
                UIEventListener.Get(warShipSide.nextLevelBtn).onClick = OnNextLevel;
                // Only an unequipped ship gets the use handler; an equipped one just shows its
                // label because buyOrUseBtn is hidden.
                if (!WarShipManager.GetInstance().IsEquiped(curShipInfo_))
                {
                    warShipSide.useLabel.Refresh();
                    UIEventListener.Get(buyOrUseBtn).onClick = OnUseWarship;
                }
                else
                {
                    warShipSide.equipedLabel.Refresh();
                }
            }

            // The level panel follows the previewed level: below MaxWarshipLevel the step side
            // shows, at it the max level side.
            if (curLevelConfig_.GetLevel() < GlobalConfigManager.MaxWarshipLevel)
            {
                warShipSide.maxLevelSide.SetActive(false);
                warShipSide.stepSide.SetActive(true);               
            }
            else
            {                
                warShipSide.maxLevelSide.SetActive(true);
                warShipSide.stepSide.SetActive(false);
            }
            warShipSide.propView.Refresh(curLevelConfig_);
        }
        else
        {
            suitSide.panel.gameObject.SetActive(true);
            warShipSide.panel.gameObject.SetActive(false);

            suitSide.shipNameTxt.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(curShipInfo_.GetId()));
            suitSide.selectedObj.SetActive(WarShipManager.GetInstance().IsEquiped(curShipInfo_));

            buyOrUseBtn.SetActive(!WarShipManager.GetInstance().IsEquiped(curShipInfo_));
            buyOrUseDisableBtn.SetActive(WarShipManager.GetInstance().IsEquiped(curShipInfo_));

            suitSide.descTxt.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitDesc(curShipInfo_.GetId()));
            suitSide.propTxt.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitAddRateIntro(curShipInfo_.GetId()));
            
            // The hint text appears for every suit except the default one.
            if (curShipInfo_.GetId() != WarShipInfo.DEFAULT_SUIT_ID)
            {
                suitSide.tishiTxt.gameObject.SetActive(true);
                suitSide.tishiTxt.text = LanguageManager.GetInstance().GetText("dialog_classic_ship");
            }
            else
            {
                suitSide.tishiTxt.gameObject.SetActive(false);
            }
            // An equipped suit keeps the old click handler, since buyOrUseBtn is hidden for it.
            if (WarShipManager.GetInstance().IsEquiped(curShipInfo_))
            {
                suitSide.equipedLabel.Refresh();
            }
            else
            {
                UIEventListener.Get(buyOrUseBtn).onClick = OnUseWarship;
                suitSide.useLabel.Refresh();
            }
        }
        
    }

    /// <summary>
    /// The level requirement is checked again before the purchase panel opens; a player below it
    /// only gets a tip.
    /// </summary>
    void OnBuyWarship(GameObject go)
    {
        RequireConfig typeConfig = WarShipManager.GetInstance().GetTypeConfig(curShipInfo_.GetId());
        if (typeConfig.limitLevel_ > PlayerInfo.GetInstance().GetLevel())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
            return;
        }

        // The panel is built from the preBuyPanel prefab, placed at the second top layer, and
        // calls OnBuySuccess with a JSON value.
        SuitBuyPanel panel = SuitBuyPanel.Create(preBuyPanel, typeConfig, new CSharpCallbackFun(OnBuySuccess));
        panel.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
    }

    void OnBuySuccess(MiniJson.JsonValue json)
    {
        // The reply is not read; the manager marks the entry bought, then the panel redraws and
        // the center model loses its lock.
        WarShipManager.GetInstance().BoughtWarship(curShipInfo_);
        RefreshShip();

        shipArea_.GetCenterShip().ActiveLock(false);
    }

    void OnUseWarship(GameObject go)
    {
        // Asks the server to equip the entry with the current id; OnUseSuccess applies it locally
        // once the reply arrives.
        SocketNetCommand socket = new SocketNetCommand(this, (short)21702, new CSharpCallbackFun(OnUseSuccess));
        socket.AddField("suit", curShipInfo_.GetId());
        SocketManager.GetInstance().Send(socket);
    }
    void OnUseSuccess(MiniJson.JsonValue json)
    {

        // curShipInfo_ is read at reply time, so the entry equipped is the one current then.
        WarShipManager.GetInstance().EquipShip(curShipInfo_);
        WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_suit_has_equiped.ToString()));
        RefreshShip();

    }

    /// <summary>
    /// Wraps forward: with 4 entries, index 3 gives (3 + 1) % 4 = 0. An empty list makes the modulo
    /// divide by zero.
    /// </summary>
    WarShipInfo GetNextShipInfo(WarShipInfo warshipInfo)
    {
        int curIdx = candidates_.IndexOf(warshipInfo);
        curIdx = (curIdx + 1) % candidates_.Count;
        WarShipInfo nextInfo = candidates_[curIdx];
        return nextInfo;
    }

    /// <summary>
    /// Wraps backward: with 4 entries, index 0 gives -1, then 4 + -1 = 3.
    /// </summary>
    WarShipInfo GetPreShipInfo(WarShipInfo warshipInfo)
    {
        int curIdx = candidates_.IndexOf(warshipInfo);
        curIdx--;
        if (curIdx < 0)
        {
            curIdx = candidates_.Count + curIdx;
            Debug.Log("cur index is " + curIdx);
        }
        WarShipInfo preInfo = candidates_[curIdx];
        return preInfo;
    }
    // Update is called once per frame
    void Update () 
    {
    
    }
}
