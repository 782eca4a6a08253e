/*
 * Turns one pay-activity record into a claim-state model that the activity UI reads. Load copies
 * the JSON fields and fetches the activity's UI controller, whose activity type picks how the
 * value field is parsed. It then builds one PayEvent per entry in "events" and calls
 * ProcessEvents. ProcessEvents compares the paid amounts (valueList_ or value_) and the claimed
 * list (eventIdList_) with each event, marking it None, Finish or End. Update turns the current
 * time into an activity state and a countdown. JumpButton opens the game page that the controller
 * names, after that page's level and content checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class PayEventCell : MonoBehaviour {
	
	/// <summary>
	/// Record id; GetName does not use it, and falls back to a text key built from payAcitivityId_
	/// instead.
	/// </summary>
	private int id_;
    private string name_ = string.Empty;
    private long eventTime_;
	private PayReceiveType receiveType_;
    private long receiveTime_;
	private PayEventType type_;
	private int value_;
	/// <summary>
	/// Paid amounts, one entry per payment, filled only for SinglePay activities; its length
	/// becomes payCount_.
	/// </summary>
	private List<int> valueList_ = new List<int>();
    /// <summary>
    /// Already-claimed entries: event ids for Common and Specify activities, paid amounts for
    /// SinglePay, as appended by GetEventReward.
    /// </summary>
    private List<int> eventIdList_ = new List<int>();
    /// <summary>
    /// Number of entries in valueList_, recounted on each ProcessSinglePayEvents call.
    /// </summary>
    private int payCount_ = 0;
    private bool isStateProcess = false;
	private List<PayEvent> data_ = new List<PayEvent>();
	/// <summary>
	/// Set only by Update, so it keeps the enum's default until Update has run once.
	/// </summary>
	private PayAcitivityState state_;
	/// <summary>
	/// Seconds left in the current phase; the 1000 start value stays until Update first runs.
	/// </summary>
	private long timeLeft_ = 1000L;
    private int payAcitivityId_;
    /// <summary>
    /// Supplies the activity type, currency sprite names, jump page and button type; Load must set
    /// it before any of the methods that read it are called.
    /// </summary>
    private PayActivityUI uiCtrler;
    public string testString;
     /// <summary>
     /// Must run before ProcessEvents or any getter is useful, because it sets type_ and refills
     /// valueList_, value_ and data_ from scratch.
     /// </summary>
     public void Load(JsonValue jsonData)
    {
        Debug.Log("PayEventCell---" + MiniJson.JsonUtility.ToStringForJS(jsonData));
        id_ = jsonData.Get("id").GetInt();
        // Chooses the localized name key from the platform language; any language not listed here
        // reads "name_en".
        if(GamePlatform.GetInstance().GetLanguage() == SystemLanguage.Russian)
        {
            name_ = jsonData.Get("name_ru").GetString();
        }
        else if(GamePlatform.GetInstance().GetLanguage() == SystemLanguage.Turkish){
            name_ = jsonData.Get ("name_tu").GetString ();
        }else if(GamePlatform.GetInstance().GetLanguage() == SystemLanguage.Chinese)
        {
            if(GamePlatform.GetInstance().IsSimpleChinese())
            {
                name_ = jsonData.Get("name_zh").GetString();
            }
            else
            {
                name_ = jsonData.Get("name_tw").GetString();
            }
        }else if(GamePlatform.GetInstance().GetLanguage() == SystemLanguage.Thai)
        {
            name_ = jsonData.Get("name_th").GetString();
        }else
        {
             name_ = jsonData.Get("name_en").GetString();
        }
        // The "type" field is the activity id, not the event type; the event type is looked up
        // from the UI controller registered under this id.
        payAcitivityId_ = jsonData.Get("type").GetInt();
        
        eventTime_ = jsonData.Get("eventTime").GetLong();

        receiveType_ = (PayReceiveType)jsonData.Get("receiveType").GetInt();
        receiveTime_ = jsonData.Get("receiveTime").GetLong();

        value_ = 0;
        valueList_.Clear();
        uiCtrler = PayActiviyManager.GetInstance().GetPayActivityUI(payAcitivityId_);
        // type_ has to be known before the "value" field is parsed, because SinglePay stores a
        // list of amounts while the other types store one number.
        type_ = (PayEventType)uiCtrler.GetActivityType();
        Debug.Log("PayEventCell type" + type_);
        if (type_ == PayEventType.SinglePay)
        {
            GlobalConfigManager.GetListValues(jsonData, valueList_, "value");
        }else
        {
            // If "value" is missing or not an integer, the exception is swallowed and value_ keeps
            // the 0 set above; every Process method treats 0 as nothing paid.
            try
            {
                value_ = int.Parse( jsonData.Get("value").GetString());
            }
            catch (Exception)
            {

            }
        }

        GlobalConfigManager.GetListValues(jsonData, eventIdList_, "eventIds");

        JsonValue eventData = jsonData.Get ("events");
        data_.Clear ();
        if (!eventData.IsNull ()) {
            // Each PayEvent gets this cell as its owner, so events can call back into it, for
            // example through GetEventReward.
            for (int i = 0; i<eventData.GetLength(); ++i) {
                PayEvent payEvent = new PayEvent ();
                payEvent.Init(this, eventData.Get(i));
                data_.Add (payEvent);
            }
        }

        // Recomputes every event's state from the data just loaded; a new Load replaces all
        // earlier states.
        ProcessEvents();
    }

    /// <summary>
    /// Runs every frame as a MonoBehaviour. It checks the event end first, then the receive
    /// deadline. Example: now 1000, eventTime 1600, receiveTime 2000 gives Process with 600 left;
    /// at 1700 it gives Finish with 300 left; at 2000 or later it gives End with 0.
    /// </summary>
    public void Update()
    {
        long curTime = GameManager.GetInstance().GetCurrentTime();
        if (GetEventTime() > curTime)
        {
            timeLeft_ = GetEventTime() - curTime;
            // Mathf.Max works on floats, so the long is converted to float and back; the branch
            // already guarantees the difference is positive.
            timeLeft_ = (long)Mathf.Max(0, timeLeft_);
            state_ = PayAcitivityState.Process;
            isStateProcess = true;
        }
        else if (GetReceiveTime() > curTime)
        {
            timeLeft_ = GetReceiveTime() - curTime;
            timeLeft_ = (long)Mathf.Max(0, timeLeft_);
            state_ = PayAcitivityState.Finish;
            isStateProcess = false;
        }
        else
        {
            state_ = PayAcitivityState.End;
            timeLeft_ = 0;
            isStateProcess = false;
        }
    }

    /// <summary>
    /// Any other PayEventType leaves every event's state as it was.
    /// </summary>
    public void ProcessEvents()
    {
        if (type_ == PayEventType.SinglePay)
        {
            ProcessSinglePayEvents();
        }
        else if (type_ == PayEventType.Common)
        {
            ProcessCommonEvents();
        }
        else if (type_ == PayEventType.Specify)
        {
            ProcessSpecifyEvents();
        }
    }

    /// <summary>
    /// Counts how often each amount was paid, removes one count per claimed amount, and marks an
    /// event Finish while its matching amount still has payments left. Example: valueList_
    /// [100,100,300] and eventIdList_ [100] give {100:2,300:1}, then {100:1,300:1}. An event that
    /// JudgeState accepts for 100 gains one rewarded count and becomes Finish with target 100.
    /// </summary>
    private void ProcessSinglePayEvents()//单笔充值
    {
        Dictionary<int, int> valueToCountMap = new Dictionary<int, int>();
        payCount_ = 0;
        foreach (int value in valueList_)
        {
            // total count
            payCount_++;
            if (valueToCountMap.ContainsKey(value))
            {
                valueToCountMap[value] = valueToCountMap[value] + 1;
            }
            else
            {
                valueToCountMap[value] = 1;
            }
        }

        // fill in eventIds
        foreach (int eventId in eventIdList_)
        {
            // Claimed amounts with no matching payment are ignored. Each claimed entry removes one
            // payment from its amount's remaining count.
            if (valueToCountMap.ContainsKey(eventId))
            {
                foreach (PayEvent e in data_)
                {
                    // Every event that accepts the claimed amount gets its rewarded count raised,
                    // so one claim can count toward several events.
                    if (e.JudgeState(eventId))
                    {
                        e.SetRewardedCount(e.GetRewardedCount() + 1);
                    }
                }
                // The count is reduced once per claimed entry, whatever the number of events that
                // matched.
                valueToCountMap[eventId] = valueToCountMap[eventId] - 1;
            }
        }

        foreach (PayEvent e in data_)
        {
            e.SetState(PayEventState.None);
            // When several amounts with payments left match one event, the last one met while
            // walking the dictionary sets the target value.
            foreach (var pair in valueToCountMap)
            {
                // eventId match && count(valueList) left
                if (e.JudgeState(pair.Key) && pair.Value > 0)
                {
                    e.SetState(PayEventState.Finish);
                    e.SetTargetValue(pair.Key);
                }
            }
        }
    }

    /// <summary>
    /// Threshold events: a non-range event becomes Finish once the cumulative value_ reaches its
    /// positive target. Example: value_ 500 with targets 300 and 600 gives Finish and None. Any
    /// event whose id is in eventIdList_ is then forced to End (claimed), whatever the threshold
    /// result.
    /// </summary>
    private void ProcessCommonEvents()
    {
        for (int i = 0; i < data_.Count; ++i)
        {
            data_[i].SetState(PayEventState.None);
            if (!data_[i].IsRange() && value_ >= data_[i].GetTargetValue() && data_[i].GetTargetValue() > 0 && value_ > 0)
            {
                data_[i].SetState(PayEventState.Finish);
            }

            if (eventIdList_.Contains(data_[i].GetID()))
            {
                data_[i].SetState(PayEventState.End);
            }
        }
    }

    /// <summary>
    /// Range events: an event is Finish when it is a range whose JudgeState accepts value_, and
    /// value_ is positive. Its target is then overwritten with value_ itself. Claimed ids override
    /// this with End, as in ProcessCommonEvents.
    /// </summary>
    private void ProcessSpecifyEvents()//具体事件
    {
        for (int i = 0; i < data_.Count; ++i)
        {
            data_[i].SetState(PayEventState.None);
            if (data_[i].IsRange() && data_[i].JudgeState(value_) && value_ > 0)
            {
                data_[i].SetState(PayEventState.Finish);
                data_[i].SetTargetValue(value_);
            }
            if (eventIdList_.Contains(data_[i].GetID()))
            {
                data_[i].SetState(PayEventState.End);
            }
        }
    }

    /// <summary>
    /// A Center receive type shows the reward button in any state. A Finish receive type shows it
    /// only during the Finish phase that Update sets.
    /// </summary>
    public bool IsCanShowBtnReward()
    {
        if (GetState() == PayAcitivityState.Finish && GetReceiveType() == PayReceiveType.Finish)
            return true;
        if (GetReceiveType() == PayReceiveType.Center)
            return true;

        return false;
    }

    public bool IsTopDiamonShow()
    {
        // An empty name or "0" means no top currency is configured.
        if (uiCtrler.GetTopCurrencyName() == string.Empty ||
            uiCtrler.GetTopCurrencyName() == "0")
            return false;
        return true;
    }

    public bool IsDiamondShow()
    {
        if (uiCtrler.GetCurrencyName() == string.Empty ||
            uiCtrler.GetCurrencyName() == "0")
            return false;
        return true;
    }

    /// <summary>
    /// Only hides the sprite, for a missing currency name or a zero top value; when neither
    /// applies, the sprite's active state stays as it was. With a zero value the sprite name is
    /// still assigned after hiding.
    /// </summary>
    public void SetTopDiamondSpriteName(UISprite spt)
    {
        if (uiCtrler.GetTopCurrencyName() == string.Empty ||
            uiCtrler.GetTopCurrencyName() == "0")
        {
            spt.gameObject.SetActive(false);
            return;
        }
        if (this.GetValueTop() == 0)
            spt.gameObject.SetActive(false);
        spt.spriteName = uiCtrler.GetTopCurrencyName();
    }

    public void SetDiamondSpriteName(UISprite spt)
    {
        if (uiCtrler.GetCurrencyName() == string.Empty ||
            uiCtrler.GetCurrencyName() == "0")
        {
            spt.gameObject.SetActive(false);
            return;
        }
        spt.spriteName = uiCtrler.GetCurrencyName();
    }

    /// <summary>
    /// Jump button type 1 means the pay button; any other value means the jump button.
    /// </summary>
    public bool ShowBtnPayOrJump()
    {
        if (uiCtrler.GetJumpBtnType() == 1)
            return true ;
        return false;
    }

    public bool IsShowTopButton()
    {
        return true;
    }

    /// <summary>
    /// Since IsShowTopButton always returns true, exactly one of IsShowBtnJump and IsShowBtnPay is
    /// true for a given jump button type.
    /// </summary>
    public bool IsShowBtnJump()
    {
        if (!IsShowTopButton())
            return false;
        if (ShowBtnPayOrJump())
            return false;
        return true;
    }

    public bool IsShowBtnPay()
    {
        if (!IsShowTopButton())
            return false;
        if (ShowBtnPayOrJump())
            return true;
        return false;
    }

    public string GetBtnJumpText(int id)
    {
        return LanguageManager.GetInstance().GetText(string.Format("dialog_pay_event_jumpbtn_{0}", id));
    }

    public void SetJumpButtonSprite(UISprite uiSprite)
    {
    }


    /// <summary>
    /// Opens the page named by the UI controller. Gated pages compare the player level with a
    /// global threshold or the cabin's configured level; on failure they show a tip, hide the mask
    /// layer and return without opening anything. Dock also needs at least one warship, Pet needs
    /// eggs or pets, and Maze needs sailors on the current ship.
    /// </summary>
    public void JumpButton()
    {
        UIRootComponent controller = null;
        int cabinID = 0;
        CabinNamesConfig cabinConfig = null;
        switch(uiCtrler.GetPage())
        {
            case PayAcitivityUIJumpKey.PAGE_SHOP:
                controller = ShopController.Create();
                break;
            case PayAcitivityUIJumpKey.PAGE_ARENA:
                if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfArena)
                {
                    WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_arena_no_enough_level"), GlobalConfigManager.BaseLevelOfArena));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                controller = ArenaController.Create();
                break;
            case PayAcitivityUIJumpKey.PAGE_ROB:
                if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfPillage)
                {
                    WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_rob_no_enough_level"), GlobalConfigManager.BaseLevelOfPillage));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                controller = RobTabController.Create();
                break;
            case PayAcitivityUIJumpKey.PAGE_SLOT:
                cabinID = CabinFactory.GetInstance().GetCabinId(CabinID.CASINO_ID);
                cabinConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinID);
                if (PlayerInfo.GetInstance().GetLevel() < cabinConfig.level_)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                controller = SlotController.Create();
                break;
            case PayAcitivityUIJumpKey.PAGE_STORE:
                cabinID = CabinFactory.GetInstance().GetCabinId(CabinID.STORE_ID);
                cabinConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinID);
                if (PlayerInfo.GetInstance().GetLevel() < cabinConfig.level_)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                controller = StoreTabController.Create();
                break;
            case PayAcitivityUIJumpKey.PAGE_BAR:
                controller = BarController.Create();
                break;
            case PayAcitivityUIJumpKey.PAGE_SAILOR_LIST:
                SailorTabController tabController = SailorTabController.Create();
                tabController.OnSailorTab();
                controller = tabController;
                break;
            case PayAcitivityUIJumpKey.PAGE_SAILOR_LVUP:
                SailorTabController tabController1 = SailorTabController.Create();
                tabController1.OnUpgradeTab();
                controller = tabController1;
                break;
            case PayAcitivityUIJumpKey.PAGE_SAILOR_SKILL:
                SailorTabController tabController2 = SailorTabController.Create();
                tabController2.OnSkillTab();
                controller = tabController2;
                break;
            case PayAcitivityUIJumpKey.PAGE_SAILOR_TRAIN:
                SailorTabController tabController3 = SailorTabController.Create();
                tabController3.OnTrain();
                controller = tabController3;
                break;
            case PayAcitivityUIJumpKey.PAGE_SAILOR_IDEAL:
                SailorTabController tabController4 = SailorTabController.Create();
                tabController4.OnWorkTab();
                controller = tabController4;
                break;
            case PayAcitivityUIJumpKey.PAGE_EQUIP_STRONGER:
                cabinID = CabinFactory.GetInstance().GetCabinId(CabinID.ARMAMENT_ID);
                cabinConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinID);
                if (PlayerInfo.GetInstance().GetLevel() < cabinConfig.level_)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                ArmamentTabController tabController5 = ArmamentTabController.Create();
                tabController5.OnStronger();
                controller = tabController5;
                break;
            case PayAcitivityUIJumpKey.PAGE_EQUIP_UPGRADE:
                cabinID = CabinFactory.GetInstance().GetCabinId(CabinID.ARMAMENT_ID);
                cabinConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinID);
                if(PlayerInfo.GetInstance().GetLevel() < cabinConfig.level_)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                ArmamentTabController tabController6 = ArmamentTabController.Create();
                tabController6.OnUpgrade();
                controller = tabController6;
                break;
            case PayAcitivityUIJumpKey.PAGE_SPAR_COMP:
                CrystalTabController tabController7 = CrystalTabController.Create(null);
                tabController7.OnSparComp();
                tabController7.SetIsHideMaskLayer(true);
                controller = tabController7;
                break;
            case PayAcitivityUIJumpKey.PAGE_SOCIETY_MY:
                if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfEnterSociety)
                {
                    WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_society_no_enough_level"), 
                        GlobalConfigManager.BaseLevelOfEnterSociety));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                controller = SocietyController.Create().GetComponent<UIRootComponent>();
                break;
            case PayAcitivityUIJumpKey.PAGE_DIAMOND_TOCOIN:
                controller = MoneyToCoinController.Create();
                break;
            // NONE opens nothing and only clears the mask layer, so controller stays null and the
            // code after the switch does nothing.
            case PayAcitivityUIJumpKey.NONE:
                UIManager.GetInstance().HideMaskLayer();
                break;

            case PayAcitivityUIJumpKey.PAGE_DOCK:
                cabinID = CabinFactory.GetInstance().GetCabinId(CabinID.CARPENT_ID);
                cabinConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinID);
                if (PlayerInfo.GetInstance().GetLevel() < cabinConfig.level_)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                if (WarShipManager.GetInstance().GetWarShipInfo().Count == 0)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_has_warship"));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                controller = UITabsComponent.Create(WAR_SHIP_PANEL_PATH);
                break;
            case PayAcitivityUIJumpKey.PAGE_PET:
                cabinID = CabinFactory.GetInstance().GetCabinId(CabinID.PET_ID);
                cabinConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinID);
                if (PlayerInfo.GetInstance().GetLevel() < cabinConfig.level_)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                KnapsackItem normalItem= KnapsackManager.GetInstance().Get(KnapsackType.PetEgg);
                KnapsackItem advancedItem = KnapsackManager.GetInstance().Get(KnapsackType.AdvancedPetEgg);
                if (normalItem.GetNum() + advancedItem.GetNum() + PetManager.Instance.PetsCache.Count <= 0)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("pet_is_empty"));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                GameObject panelObj = (GameObject)Instantiate(Resources.Load(UI_PET_PATH));
                controller = panelObj.GetComponent<UIRootComponent>();
                break;
            case PayAcitivityUIJumpKey.PAGE_MAZE:
                cabinID = CabinFactory.GetInstance().GetCabinId(CabinID.MAZE_ID);
                cabinConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinID);
                if (PlayerInfo.GetInstance().GetLevel() < cabinConfig.level_)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                if (PlayerInfo.GetInstance().GetCurShip().GetSailorList().Count <= 0)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_empty_sailor.ToString()));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                GameObject gameObjLoait = (GameObject)Instantiate(Resources.Load(UI_MAZE_PATH));
                controller = gameObjLoait.GetComponent<UIRootComponent>();
                break;
            case PayAcitivityUIJumpKey.PAGE_BUDO:
                cabinID = CabinFactory.GetInstance().GetCabinId(CabinID.BUDO_ID);
                cabinConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinID);
                if (PlayerInfo.GetInstance().GetLevel() < cabinConfig.level_)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                GameObject budoPanelObj = (GameObject)Instantiate(Resources.Load(UI_BUDO_PATH));
                controller = budoPanelObj.GetComponent<UIRootComponent>();
                break;
            case PayAcitivityUIJumpKey.PAGE_ATRIFACT:
                cabinID = CabinFactory.GetInstance().GetCabinId(CabinID.ARTIFACT_ID);

                cabinConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinID);
                if (PlayerInfo.GetInstance().GetLevel() < cabinConfig.level_)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                // Artifact, Divine and Endless pages are created without assigning controller, so
                // they get no animation changes and no return listener below.
                ArtifactController.Create();
                break;
            case PayAcitivityUIJumpKey.PAGE_DIVINE:
                cabinID = CabinFactory.GetInstance().GetCabinId(CabinID.DIVINE_ID);
                cabinConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinID);
                if (PlayerInfo.GetInstance().GetLevel() < cabinConfig.level_)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                DivineController.Create();
                break;

            case PayAcitivityUIJumpKey.PAGE_ENDLESS:
                cabinID = CabinFactory.GetInstance().GetCabinId(CabinID.ENDLESSSEA);
                cabinConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinID);
                if (PlayerInfo.GetInstance().GetLevel() < cabinConfig.level_)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                EndlessSeaController.Create();
                break;

            case PayAcitivityUIJumpKey.PAGE_METALLURGY:
                cabinID = CabinFactory.GetInstance().GetCabinId("Metall");
                cabinConfig = CabinConfigManager.GetInstance().GetCabinNamesConfig(cabinID);
                if (PlayerInfo.GetInstance().GetLevel() < cabinConfig.level_)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_no_enough_level"));
                    UIManager.GetInstance().HideMaskLayer();
                    return;
                }
                controller = UITabsComponent.Create(UI_METALL_PATH);    
                break;
        }
        // For every page but the shop, an opened controller loses its open and close animations,
        // keeps the mask layer, and reopens the activity panel when it is destroyed, so leaving
        // that page returns to the activity.
        if (uiCtrler.GetPage() != PayAcitivityUIJumpKey.PAGE_SHOP)
        {
            if (controller != null)
            {
                controller.RemoveOpenAnimation();
                controller.RemoveCloseAnimation();
                controller.SetIsHideMaskLayer(false);
                float dragFy = PayActiviyManager.GetInstance().GetPanelDragFy();
                controller.AddEventListener("DestroyImpl", delegate (GameObject obj) { UITabsComponent.Create("GUI/WonderfulActivityPanel"); }, "payEventCell");
            }
        }
    }

    /// <summary>
    /// Records a claim so the next ProcessEvents marks it. SinglePay stores the event's target
    /// amount, matching what ProcessSinglePayEvents looks up; other types store the event id. It
    /// does not recompute states itself.
    /// </summary>
    public void GetEventReward(PayEvent payEvent)
    {
        if (type_ == PayEventType.SinglePay)
        {
            eventIdList_.Add(payEvent.GetTargetValue());
        }
        else
        {
            eventIdList_.Add(payEvent.GetID());
        }
    }

    public int GetPayActivityId()
    {
        return payAcitivityId_;
    }

    public int GetSinglePayCount()
    {
        return payCount_;
    }

    public PayAcitivityState GetState()
    {
        return state_;
    }

    public long GetTimeLeft()
    {
        return timeLeft_;
    }

    public bool GetIsStateProcess(){
		return isStateProcess;
	}

	public PayReceiveType GetReceiveType(){
		return receiveType_;
	}

    public long GetReceiveTime()
    {
        return receiveTime_;
    }

    public int GetId () {
		return id_;
	}

	/// <summary>
	/// An empty localized name falls back to a text key built from the activity id.
	/// </summary>
	public string GetName () {
        if (name_ == string.Empty)
        {
            return LanguageManager.GetInstance().GetText(string.Format("dialog_pay_event_{0}_title", GetPayActivityId()));
        }
        else
            return name_;
	}

    /// <summary>
    /// Fills the activity's localized template with the SinglePay payment count, or with value_ for
    /// every other type.
    /// </summary>
    public string GetStrTotal()
    {
        string strTotal = LanguageManager.GetInstance().GetText(string.Format("dialog_pay_event_total_{0}_notify",GetPayActivityId()));
        string strValue;
        if (GetEventType() == PayEventType.Common){
            strValue = string.Format(strTotal, GetValue());
        }else if (GetEventType() == PayEventType.SinglePay){
            strValue = string.Format(strTotal, GetSinglePayCount());
        }else{
            strValue = string.Format(strTotal, GetValue());
        }
        return strValue;
    }

    /// <summary>
    /// The number shown at the top: the payment count for SinglePay, and value_ for Common, Specify
    /// and any other type.
    /// </summary>
    public int GetValueTop()
    {
        int value;
        if (GetEventType() == PayEventType.Common){
            value = GetValue();
        }else if(GetEventType() == PayEventType.SinglePay){
            value = GetSinglePayCount();
        }else{
            value = GetValue();
        }
        return value;
    }

    //支付活动，累计充值活动显示数据
    public string GetValueStr()
    {
        // A zero value shows a dedicated "zero" text instead of the formatted amount.
        int value = GetValueTop();
        if (value == 0)
            return LanguageManager.GetInstance().GetText("dialog_pay_event_rank_zero");
        return string.Format(LanguageManager.GetInstance().GetText(string.Format("dialog_pay_event_total_{0}_num",GetPayActivityId())),value);
    }

    public string GetStrDesc()
    {
        string strTotal = LanguageManager.GetInstance().GetText(string.Format("dialog_pay_event_desc_{0}_notify", GetPayActivityId()));
        return strTotal;
    }

    public long GetEventTime()
    {
        return eventTime_;
    }

    public PayEventType GetEventType()
    {
        return type_;
    }

    public int GetEventTypeValue()
    {
        return (int)type_;
    }

    public List<PayEvent> GetData()
    {
        return data_;
    }

    public int GetValue()
    {
        return value_;
    }

    private void parseList(string arrayStr, List<int> arrayList) {
    }

    /// <summary>
    /// Replaces the list with the comma-separated integers under key, so "100,300" gives [100,300].
    /// A missing key uses defaultArray when it is given, and leaves the list empty otherwise.
    /// int.Parse throws on any token that is not an integer.
    /// </summary>
    private void GetListValues(JsonValue configJson, List<int> valueList, string key, int[] defaultArray = null)
    {
        valueList.Clear();
        if (!configJson.Get(key).IsNull())
        {
            string[] valueStrArray = configJson.Get(key).GetString().Split(',');
            for (int i = 0; i < valueStrArray.Length; ++i)
            {
                valueList.Add(int.Parse(valueStrArray[i]));
            }
        }
        else if (defaultArray != null)
        {
            valueList.AddRange(defaultArray);
        }
    }
    /// <summary>
    /// Resource paths that JumpButton loads for the metallurgy, warship, pet, budo and maze pages.
    /// </summary>
    public const string UI_METALL_PATH = "GUI/Metallurgy/MetalluryTabPanel";
    public static string WAR_SHIP_PANEL_PATH = "GUI/WarShip/WarShipTabPanel";
    public static string UI_PET_PATH = "Pet/Prefabs/UIPetPanel";
    public static string UI_BUDO_PATH = "Budo/BudoTabPanel";
	public static string UI_MAZE_PATH = "Maze/Prefabs/UIMazeTabPanel";
}
