/*
 * Shows a society's territory status and rebuilds one list item per held territory. Each
 * "NextFrame" event from the root sends request 0x5B16; the success handler parses ranks, the
 * occupy flag, counts, the phase end time and the chapter list, then OnRefresh fills both columns
 * and recreates the items. Update then redraws the cooldown and the phase countdown every frame
 * while no request is pending. When the countdown passes zero, OnStateChange stops the ticking and
 * shows a dialog that closes the panel. The speed-up path gets its cost from SocietyUtility,
 * confirms with the player, sends 0x5B18 and, on success, clears the stored occupy open time in
 * the shared SocietyInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIRootComponent))]
public class SocietyTerritoryPanel : BaseSocietyTerritoryPage {

    private const string SHIELD_TIME_FORMAT = "{0:D2}:{1:D2}";

    private const int MaxFetchTime = 30;

    /// <summary>
    /// Prefab handed to SocietyTerritoryItem.Create once for each cached territory entry.
    /// </summary>
    public GameObject preTerritoryItem;

    /// <summary>
    /// Shown only while canOccupy_ is true; OnRefresh switches these and noOccupyInfos as
    /// opposites.
    /// </summary>
    public GameObject[] canOccupyInfos;

    public GameObject[] noOccupyInfos;

    /// <summary>
    /// Refreshed in both OnRefresh branches after the two info groups are switched.
    /// </summary>
    public WidgetsSequence[] noOccupySeqs;

    /// <summary>
    /// Both tables are repositioned at the end of OnRefresh, so the layout follows the new label
    /// texts.
    /// </summary>
    public UITable leftTable;

    public UITable rightTable;

    /*** title ***/
    public LanguageSocietyTextPair title;

    public LanguageBasicTextPair closeBtnIntro;

    public GameObject closeBtnObj;

    /*** 左侧区 ***/
    [System.Serializable]
    public class UpLeftSide
    {
        /**领主标题**/
        public LanguageSocietyTextPair lordLabel;

        /**领主根据地名称**/
        public UILabel lordChapterName;

        /// <summary>
        /// Swapped with noLordLabel in OnRefresh: shown only when the society's lord chapter id is
        /// nonzero.
        /// </summary>
        public GameObject lordObj;

        /**暂未占有领土**/
        public LanguageSocietyTextPair noLordLabel;

        /**占领的领土数量标题**/
        public LanguageSocietyTextPair territoryCountLabel;

        /**占领的领土数量值**/
        public UILabel territoryCountValue;

        /**占领时段标题**/
        public LanguageSocietyTextPair occupingTimeLabel;

        /// <summary>
        /// Refreshed in the not-occupying branch of OnRefresh; occupingTimeLabel is refreshed in
        /// the occupying branch.
        /// </summary>
        public LanguageSocietyTextPair occupiedTimeLabel;

        
        /**占领时段值**/
        public UILabel occupyTimeValueLabel;

        /**占领冷却时间标题**/
        public LanguageSocietyTextPair occupyCDTimeLabel;

        /**占领冷却时间值**/
        public UILabel occupyCDTimeValue;

        public GameObject occupyCDTimeObj;

        /**加速按钮**/
        public LanguageSocietyTextPair speedupBtnLabel;

        /// <summary>
        /// Visible only while freeze time remains and canOccupy_ is true; its click is wired to
        /// OnSpeedup on every cooldown refresh.
        /// </summary>
        public GameObject speedupBtnObj;


        /**占领资格标题**/
        public LanguageSocietyTextPair produceLabel;

        /**占领资格值**/
        public UILabel produceValue;

        /**已占领且占领期间标题**/
        public LanguageSocietyTextPair noPermitProduceLabel;

        /// <summary>
        /// Hidden while canOccupy_ is true, when noPermitProduceLabel is shown in its place.
        /// </summary>
        public GameObject produceObject;
    }

    public UpLeftSide left;

    /*** 右侧区 ***/
    [System.Serializable]
    public class UpRightSide 
    {
        public LanguageSocietyTextPair baseGetLabel;

        /// <summary>
        /// Filled with baseCount_ from the server reply.
        /// </summary>
        public UILabel baseGetValue;

        /**上期社团战排名**/
        public LanguageSocietyTextPair lastSocietyRankLabel;

        /**上期社团战排名**/
        public UILabel lastSocietyRankValue;

        /// <summary>
        /// Empty when societyRankAdd_ is zero or less; otherwise a localized format whose key
        /// depends on canOccupy_.
        /// </summary>
        public UILabel lbSocietyRankAddValue;

        /**个人战功排名标题**/
        public LanguageSocietyTextPair lastPersonRankLabel;

        /**个人战功排名**/
        public UILabel lastPersonRankValue;

        public UILabel lbPersonRankAddValue;

        /**个人贡献排名标题**/
        public LanguageSocietyTextPair lastPersonDevoteLabel;

        /**个人贡献排名**/
        public UILabel lastPersonDevoteValue;

        public UILabel lbPersonDevoteAddValue;

    }

    public UpRightSide right;

	/// <summary>
	/// Hidden in Awake and shown in OnRefresh, so the panel body appears only after the first
	/// successful reply.
	/// </summary>
	public GameObject initNullObj;


	/// <summary>
	/// Parent of the territory items; the object above it must carry a UIDraggablePanel, which
	/// OnRefresh reads.
	/// </summary>
	public UIGrid container;


	// 无数据界面
	public GameObject noDataContainer;

	/// <summary>
	/// Non-null while the empty-state panel exists, so AddNoDataPanel never creates a second one.
	/// </summary>
	protected NoDataController noDataController_;

    private UIRootComponent root_;

    /// <summary>
    /// Ranks stay -1 until a reply arrives; any value of zero or less is displayed as "1000+".
    /// </summary>
    private int lastRank_ = -1;
	private int myRank_ = -1;
	private int myDevoteRank_ = -1;
	/// <summary>
	/// Starts true, so Update does nothing until the first success. It is set true again for each
	/// request and by OnStateChange.
	/// </summary>
	private bool isRequesting_ = true;
    private long lastTime_;
    private bool canOccupy_;
    /// <summary>
    /// Shown as availCount_/totalAvailCount_. Both are forced to zero when myRank_ is zero or less.
    /// </summary>
    private int availCount_;

    private int totalAvailCount_;

    /// <summary>
    /// Game-clock seconds at which the current phase ends; RefreshOccupyOpenTime counts down to it.
    /// </summary>
    private long nextTime_ ;

    private int societyRankAdd_;

    private int fameRankAdd_;

    private int devoteRankAdd_;

    private int baseCount_;

    /// <summary>
    /// Rebuilt from "chapterIds" on each success; its count drives the territory count label and
    /// the empty-state panel.
    /// </summary>
    private List<SocietyTerritoryInfo> territoryCache_ = new List<SocietyTerritoryInfo>();

    /// <summary>
    /// GameObjects of the current territory items. OnRefresh destroys and recreates them, and
    /// DecAvailCount messages them.
    /// </summary>
    private List<GameObject> items = new List<GameObject>();
    /// <summary>
    /// Sets every title to its localized text and every value to empty, so no stale text shows
    /// before data arrives. It also registers the NextFrame listener that starts the first request.
    /// </summary>
    private void Awake() {
        root_ = gameObject.GetComponent<UIRootComponent>();

        // 左侧区
        left.lordLabel.Refresh();
        left.lordChapterName.text = string.Empty;
        left.noLordLabel.Refresh();
        left.lordObj.SetActive(true);
        left.noLordLabel.Active(false);
        
        left.territoryCountLabel.Refresh();
        left.territoryCountValue.text = string.Empty;

        left.occupyTimeValueLabel.text = string.Empty;

        left.occupyCDTimeLabel.Refresh();
        left.occupyCDTimeValue.text = string.Empty;
        left.speedupBtnLabel.Refresh();
        left.occupyCDTimeObj.SetActive(true);

        left.produceLabel.Refresh();
        left.produceValue.text = string.Empty;
        left.noPermitProduceLabel.Refresh();
        left.produceObject.SetActive(true);
        left.noPermitProduceLabel.Active(false);


        // 右侧区
        right.baseGetLabel.Refresh();
        right.baseGetValue.text = string.Empty;

        right.lastSocietyRankLabel.Refresh();
        right.lastSocietyRankValue.text = string.Empty;
        right.lastPersonRankLabel.Refresh();
        right.lastPersonRankValue.text = string.Empty;
        right.lastPersonDevoteLabel.Refresh();
        right.lastPersonDevoteValue.text = string.Empty;


        // The instance-id key must match the one OnClose passes to RemoveEventListener, or the
        // listener stays registered.
        root_.AddEventListener("NextFrame", HandleNextFrame, GetInstanceID().ToString());
        
        title.Refresh();
        // 关闭按钮
        closeBtnIntro.Refresh();
        UIEventListener.Get(closeBtnObj).onClick = OnClose;


		initNullObj.SetActive(false);
    }

    public bool hasAvailCount()
    {
        return availCount_ >0;
    }

    /// <summary>
    /// Lowers the count by one and rewrites the label. For example, 1/3 becomes 0/3, and at zero
    /// every item receives NoAvailCount.
    /// </summary>
    public void DecAvailCount()
    {
        availCount_--;
        left.produceValue.text = availCount_ + "/" + totalAvailCount_;
        if (availCount_ <= 0)
        {
            int nCount = items.Count;
            for (int i = 0; i < nCount; ++i )
            {
                // DontRequireReceiver lets items that have no NoAvailCount handler ignore the
                // message.
                items[i].SendMessage("NoAvailCount", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private void HandleNextFrame(GameObject sender) {
        RequestRefresh();
    }

    private void RequestRefresh() {

        SocketNetCommand command = new SocketNetCommand(this, 0x5B16,
            new CSharpCallbackFun(RequestRefreshSuccess),
            new CSharpCallbackFun(RequestRefreshFail));

        // Set before Send so Update stops ticking on old data while the reply is pending.
        isRequesting_ = true;

        SocketManager.GetInstance().Send(command);
    }

    private void RequestRefreshSuccess(MiniJson.JsonValue json) {
        isRequesting_ = false;
        lastRank_ = json.Get("societyRank").GetInt();
		myRank_ = json.Get("myRank").GetInt();
        // Any positive integer means the society can occupy now.
        canOccupy_ = json.Get("canOccupy").GetInt() > 0 ? true : false;
        availCount_ = json.Get("availCount").GetInt();
        totalAvailCount_ = json.Get("totalAvailCount").GetInt();
		myDevoteRank_ = json.Get("myDevoteRank").GetInt();
        nextTime_ =  json.Get("nextTime").GetInt();
        
        societyRankAdd_ = json.Get("societyRankAdd").GetInt();
        fameRankAdd_ = json.Get("fameRankAdd").GetInt();
        devoteRankAdd_ = json.Get("devoteRankAdd").GetInt();
        baseCount_ = json.Get("baseCount").GetInt();

        SocietyInfo info = SocietyManager.GetInstance().GetSocietyInfo();
        // Stored in the shared SocietyInfo, where SocietyUtility reads it to compute the remaining
        // freeze time.
        info.SetOccupyOpenTime(json.Get("occupyOpenTime").GetInt());


        // Without a personal rank the counts become 0/0, and OnRefresh then sends NoAvailCount to
        // every new item.
        if (myRank_ <= 0)
        {
            availCount_ = 0;
            totalAvailCount_ = 0;
        }
        territoryCache_.Clear();
        MiniJson.JsonValue cities = json.Get("chapterIds");
        // Each entry becomes a SocietyTerritoryInfo, with the reward config looked up by its
        // chapter id attached.
        for (int i = 0; i < cities.GetLength(); i++) {
            SocietyTerritoryInfo sti = new SocietyTerritoryInfo();
            sti.Init(cities.Get(i));
            int chapterId = sti.GetChapterId();
            OccupyRewardConfig config = OccupyConfigManager.GetInstance().GetRewardConfig(chapterId);

            sti.SetReward(config );
            territoryCache_.Add(sti);
        }

        lastTime_ = GameManager.GetInstance().GetCurrentTime();


        OnRefresh();
    }

    /// <summary>
    /// Status 3026 closes the panel. Other failures leave isRequesting_ true, so Update stays idle
    /// until a later request succeeds.
    /// </summary>
    private void RequestRefreshFail(MiniJson.JsonValue json) {
        int statusCode = NetUtility.GetStatusCode(json);

        if (statusCode == 3026)
        {
            OnClose(gameObject);
            return;
        }
    }

    /// <summary>
    /// Redraws the whole panel from the cached fields and territoryCache_, then recreates the
    /// territory items.
    /// </summary>
    private void OnRefresh() {
        initNullObj.SetActive(true);
        SocietyInfo info = SocietyManager.GetInstance().GetSocietyInfo();
 
        int chapterId = info.GetLordChapter();
        long occupyOpenTime = info.GetOccupyOpenTime();
        // Chapter id 0 means the society holds no lord chapter, so the "no lord" label is shown
        // instead.
        if (chapterId != 0)
        {
            left.lordObj.SetActive(true);
            left.noLordLabel.Active(false);
            left.lordChapterName.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(chapterId));
        }
        else
        {
            left.lordObj.SetActive(false);
            left.noLordLabel.Active(true);
        }
        
        left.territoryCountValue.text = territoryCache_.Count.ToString();
        RefreshOccupyCDTime();

        // For example, lastRank_ 0 shows "1000+" and lastRank_ 12 shows "12"; the two lines below
        // follow the same rule.
        right.lastSocietyRankValue.text = lastRank_ <= 0 ? ("1000+") : lastRank_.ToString();
        right.lastPersonRankValue.text = myRank_ <= 0 ? ("1000+") : myRank_.ToString();
        right.lastPersonDevoteValue.text = myDevoteRank_ <= 0 ? ("1000+") : myDevoteRank_.ToString();

        right.baseGetValue.text = baseCount_.ToString();

        // While occupying, the count row is hidden and the bonus texts use the "maybe_add" keys;
        // otherwise the count is shown and the plain "add" keys are used.
        if (canOccupy_)
        {
            Debug.Log("canOccupy_" + canOccupy_);
            left.produceObject.SetActive(false);
            left.noPermitProduceLabel.Active(true);
            left.occupingTimeLabel.Refresh();

            // An add value of zero or less gives empty text; otherwise the value is put into the
            // localized format string.
            right.lbSocietyRankAddValue.text = (societyRankAdd_ <= 0) ? string.Empty : string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_society_rank_maybe_add.ToString()), societyRankAdd_);
            right.lbPersonRankAddValue.text = (fameRankAdd_ <= 0) ? string.Empty : string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_person_rank_maybe_add.ToString()), fameRankAdd_);
            right.lbPersonDevoteAddValue.text = (devoteRankAdd_ <= 0) ? string.Empty : string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_person_devote_maybe_add.ToString()), devoteRankAdd_);

            foreach (GameObject go in noOccupyInfos)
            {
                go.SetActive(false);
            }

            foreach (GameObject go in canOccupyInfos)
            {
                go.SetActive(true);
            }

            foreach(WidgetsSequence ws in noOccupySeqs)
            {
                ws.Refresh();
            }
        }
        else
        {
            Debug.Log("canOccupy_" + canOccupy_);
            left.produceValue.text = availCount_ + "/" + totalAvailCount_;
            left.noPermitProduceLabel.Active(false);

            right.lbSocietyRankAddValue.text = (societyRankAdd_ <= 0) ? string.Empty : string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_society_rank_add.ToString()), societyRankAdd_);
            right.lbPersonRankAddValue.text = (fameRankAdd_ <= 0) ? string.Empty : string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_person_rank_add.ToString()), fameRankAdd_);
            right.lbPersonDevoteAddValue.text = (devoteRankAdd_ <= 0) ? string.Empty : string.Format(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_person_devote_add.ToString()), devoteRankAdd_);

            left.occupiedTimeLabel.Refresh();
            foreach (GameObject go in canOccupyInfos)
            {
                go.SetActive(false);
            }

            foreach (GameObject go in noOccupyInfos)
            {
                go.SetActive(true);
            }

            foreach (WidgetsSequence ws in noOccupySeqs)
            {
                ws.Refresh();
            }
        }
        // Drawn here as well, so the countdown is correct before the next Update.
        RefreshOccupyOpenTime();



        leftTable.Reposition();
        rightTable.Reposition();

        if (territoryCache_.Count == 0) {
            AddNoDataPanel();	
        } else {
            RemoveNoDataPanel();
        }
	
		// DestroyImmediate removes the old items at once rather than at frame end, so
		// container.Reposition below lays out only the new ones.
		foreach (var go in items)
		{
			DestroyImmediate(go);
		}
		items.Clear();

        foreach (SocietyTerritoryInfo sti in territoryCache_)
        {
            var item = SocietyTerritoryItem.Create(preTerritoryItem, container.gameObject, sti,canOccupy_);
            items.Add( item.gameObject);
            item.gameObject.SetActive(true);
            item.SetTerritoryPage(this);
            // Items created after the count is already used up are told at once.
            if (availCount_ <= 0 )
                item.gameObject.SendMessage("NoAvailCount", SendMessageOptions.DontRequireReceiver);

        }



        container.Reposition();
		// Set after the grid changes so the draggable panel refreshes its clipping for the new
		// content.
		container.transform.parent.gameObject.GetComponent<UIDraggablePanel>().repositionClipping = true;

    }

    /// <summary>
    /// Skipped while a request is pending or after OnStateChange, so no countdown runs on data
    /// being replaced.
    /// </summary>
    void Update()
    {
        if (isRequesting_)
            return;
        RefreshOccupyCDTime() ;
        RefreshOccupyOpenTime() ;
        
    }


    /// <summary>
    /// While freeze time remains, shows it as mm:ss and shows the speed-up button when occupying is
    /// allowed; otherwise clears the label, the value and the button.
    /// </summary>
    private void RefreshOccupyCDTime() {
        long iRemainTime = SocietyUtility.GetRemainFreezeTime();

        if (iRemainTime > 0)
        {
            left.speedupBtnObj.SetActive(canOccupy_ );
            UIEventListener.Get(left.speedupBtnObj).onClick = OnSpeedup;

            left.occupyCDTimeLabel.Refresh();
            left.occupyCDTimeValue.text = SocietyUtility.GetRemainTimeStr();

        }
        else
        {
            left.speedupBtnObj.SetActive(false);
            left.occupyCDTimeLabel.label.text = string.Empty;
            left.occupyCDTimeValue.text = string.Empty;
        }
    }

    /// <summary>
    /// Counts down to nextTime_. For example, nextTime_ 1000 and a current time of 940 give
    /// 00:01:00, and a negative span triggers OnStateChange.
    /// </summary>
    private void RefreshOccupyOpenTime()
    {
       

        TimeSpan ts = TimeSpan.FromSeconds(nextTime_ - GameManager.GetInstance().GetCurrentTime());
        if (canOccupy_)
        {
            if (ts.Ticks < 0)
            {
                OnStateChange();
                left.occupyTimeValueLabel.text = string.Empty;
            }
            else
            {
                // TimeSpan.ToString gives hh:mm:ss, with a "d." day prefix once the span reaches
                // one day.
                left.occupyTimeValueLabel.text = ts.ToString();
            }
        }
        else
        {
            if (ts.Ticks < 0)
            {
                OnStateChange();
                left.occupyTimeValueLabel.text = string.Empty;
            }
            else
            {
                left.occupyTimeValueLabel.text = ts.ToString();
            }
        }

    }

    /// <summary>
    /// Setting isRequesting_ stops Update, so the dialog is created only once; confirming it calls
    /// OnClose.
    /// </summary>
    private void OnStateChange()
    {
        isRequesting_ = true;
        ConfirmDlg.CreateInfo(OnClose,  LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_state_change.ToString()), true).SetIsHideMaskLayer(false);
    }
    /// <summary>
    /// Removes the NextFrame listener with the same key used in Awake, then ends the panel.
    /// </summary>
    private void OnClose(GameObject go) {
        root_.RemoveEventListener("NextFrame", GetInstanceID().ToString());
        root_.EndWithMask();
    }

    /// <summary>
    /// A cost of zero or less means the freeze is over, so no dialog opens.
    /// </summary>
    private void OnSpeedup(GameObject go)
    {
        int iNeedCash = SocietyUtility.GetSpeedupMoneyRequire();
        if (iNeedCash <= 0)
            return;

        ConfirmDlg.CreateConfirm(OnConfirmSpeedup, null,
            string.Format(LanguageManager.GetInstance().GetText(
                    LanguageSocietyKey.society_territory_confirm_speedup.ToString()),
                    iNeedCash), true).SetIsHideMaskLayer(false);
    }
    /// <summary>
    /// Recomputes the cost at confirm time, because the remaining freeze shrinks while the dialog
    /// is open.
    /// </summary>
    private void OnConfirmSpeedup(GameObject go)
    {
        int iNeedCash = SocietyUtility.GetSpeedupMoneyRequire();

        if (!PlayerInfo.GetInstance().IsMoneyEnough(iNeedCash))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
            return;
        }

        // Only a success callback is given; on failure nothing on this panel changes.
        SocketNetCommand command = new SocketNetCommand(this, 0x5B18,
            new CSharpCallbackFun(OnSpeedupSuccess));
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// Clearing the occupy open time makes the remaining freeze negative, so the cooldown row is
    /// cleared at once.
    /// </summary>
    private void OnSpeedupSuccess(MiniJson.JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);
        
        SocietyInfo info = SocietyManager.GetInstance().GetSocietyInfo();
        info.SetOccupyOpenTime(0);

        RefreshOccupyCDTime();
    }

	public void AddNoDataPanel()
	{
		if (noDataController_ != null)
			return;
		noDataController_ = NoDataController.Create(noDataContainer);
	}

	/// <summary>
	/// Ends the empty-state panel if one exists and clears the reference, so AddNoDataPanel can
	/// create one again later.
	/// </summary>
	public void RemoveNoDataPanel()
	{
		if (noDataController_ != null)
		{
			noDataController_.End();
		}
		noDataController_ = null;
	}
}

public static class SocietyUtility
{
    public const string FREEZE_TIME_FORMAT = "{0:D2}:{1:D2}";
    /// <summary>
    /// Seconds left until the occupy open time; zero or negative means no freeze.
    /// </summary>
    public static long GetRemainFreezeTime()
    {
        SocietyInfo info = SocietyManager.GetInstance().GetSocietyInfo();
        long freezeTime = info.GetOccupyOpenTime();
        return freezeTime - GameManager.GetInstance().GetCurrentTime();
    }

    /// <summary>
    /// Rounds up the number of diamonds needed. For example, 125 s at 60 s per diamond gives
    /// ceil(2.08) = 3.
    /// </summary>
    public static int GetSpeedupMoneyRequire()
    {
        long time = GetRemainFreezeTime();
        if (time <= 0)
            return 0;

        // Multiplying by 1f forces float division, so the ceiling sees the fraction.
        int cash = Mathf.CeilToInt((1f * time) /
                                   GlobalConfigManager.OccupyOpenSecondsPerDiamond);

        return cash;
    }

    /// <summary>
    /// Only minutes and seconds are formatted, so hours are dropped: 3725 s (1:02:05) shows
    /// "02:05".
    /// </summary>
    public static string GetRemainTimeStr()
    {
        long time = GetRemainFreezeTime();
        TimeSpan ts = TimeSpan.FromSeconds(time);
        return string.Format(FREEZE_TIME_FORMAT, ts.Minutes, ts.Seconds);
    }

    /// <summary>
    /// Shifts the game clock by eight hours, then aims at the configured hour today, or tomorrow
    /// once the current hour is past it. With hour 20, 21:30 gives 22:30 remaining; during hour 20
    /// itself the same day is used and the result is negative.
    /// </summary>
    public static TimeSpan GetRemainOpenTime()
    {
        TimeSpan now = TimeSpan.FromSeconds(GameManager.GetInstance().GetCurrentTime());
        now = now.Add(new TimeSpan(8, 0, 0));

        int hour = GlobalConfigManager.BeginHourOfDay4OccupyStory;

        int day = now.Days;
        if (now.Hours > hour)
        {
            day = now.Days + 1;
        }

        TimeSpan openTime = new TimeSpan(day, hour, 0, 0);

        TimeSpan remain = openTime.Subtract(now);

        return remain;
    }
    /// <summary>
    /// Same computation as GetRemainOpenTime, but using the configured end hour.
    /// </summary>
    public static TimeSpan GetRemainCloseTime()
    {
        TimeSpan now = TimeSpan.FromSeconds(GameManager.GetInstance().GetCurrentTime());
        now = now.Add(new TimeSpan(8, 0, 0));

        int hour = GlobalConfigManager.EndHourOfDay4OccupyStory;

        int day = now.Days;
        if (now.Hours > hour)
        {
            day = now.Days + 1;
        }

        TimeSpan openTime = new TimeSpan(day, hour, 0, 0);
        
        TimeSpan remain = openTime.Subtract(now);

        return remain;
    }
    
}
