/*
 * Drives the arena panel: own rank and reward, the enemies to attack, recent battle logs and
 * buying more battles. Start fills static texts; NextFrame enters fetchEnemy and sets isStart,
 * after which Update refetches enemies every REFRESH_INTERVAL seconds and ticks the reward
 * countdown. SetState(fetchEnemy) either sends request 21300, whose reply OnReceiveEnemies spreads
 * over the rank list, battle count, reward bar and log rows, or rebuilds these views from
 * ArenaManager's cache. Attacks go from OnStartBattle through a confirm dialog and
 * ArenaEasierBattle to OnStartReplay, which loads the battle scene; rewards go through request
 * 21304 to OnReward or OnRewardFail.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ArenaController : UIRootComponent
{
    private const string RANK_FORMAT = "{0}: {1}";
    private const string MONEY_NOTIFY_KEY = "Arena";

    public GameObject preArenaInfoPanel_;
    public GameObject preArenaInfoSimpleItem_;
    public GameObject[] arenaInfoObjects_;
	public Transform playerLevelTrans;
    public Transform remindInfo_;
    public Transform arenaTitle_;
    public Transform iconTrans_;
    public Transform rankListBtnLabel_;
    public RobBtnAnimation rewardBtnAnim_;
    public UIButtonSound rewardSound_;
    public Transform rewardBtnLabel_;

    public Transform rewardCoinTxt_;
    public Transform rewardMoneyTxt_;
	public GameObject rewardMoneyObj_;
    public Transform rewardReputeTxt_;

    public Transform noRewardInfoLabel_;
    public Transform lastRankLabel_;
    public UILabel lbMore;
    public Transform rankTxt_;
    public Transform nameTxt_;
    public Transform lastRankTxt_;

    public GameObject rewardBar_;
    public GameObject noRewardBar_;

    public UIGrid enemyContainer_;

    /// <summary>
    /// Sorted with Array.Sort, so ArenaRankData's own ordering decides the list order; null entries
    /// stay here and are skipped when rows are built.
    /// </summary>
    private ArenaRankData[] rankArray_;
    /// <summary>
    /// Starts as invalid, the enum's first value, so the first SetState(fetchEnemy) is not
    /// swallowed by the same-state guard.
    /// </summary>
    private ArenaState state_;


    public UILabel buyBtnLabel_;

    /// <summary>
    /// Enemy rows in rankArray_ order with nulls left out; OnBattleFirst attacks index 0.
    /// </summary>
    private List<ArenaEnemyItemController> enemyList_ = new List<ArenaEnemyItemController>();
    public Transform closeButtonTrans;
    public UILabel TimeValueLabel;
    public UILabel TimeKeyLabel;
                    
    /// <summary>
    /// Server time (s) at which the reward opens; -1 means no countdown is running. Update only
    /// ticks it while it is positive.
    /// </summary>
    private long rewardTime_ = -1;
    /// <summary>
    /// Enemy chosen in OnStartBattle. OnConfirmStartBattle and OnStartReplay read it later, so it
    /// must stay set until the battle reply arrives.
    /// </summary>
    private ArenaRankData prepareToAttack_;

    Vector3 rewardBtnOriginPos_;
    /// <summary>
    /// Coin amount of the pending reward, set in OnQueryReward; OnRequstReward uses it to warn when
    /// claiming would nearly fill the player's coins.
    /// </summary>
    int rewardCoinNums_;
    static int kInterval_ = 110;
    static string kWordSplit_ = "_";

    /// <summary>
    /// Seconds allowed since the last enemy fetch before Update asks for another.
    /// </summary>
    static int REFRESH_INTERVAL = 30;

    /// <summary>
    /// Log rows currently shown; every RefreshArenaInfoBar destroys and rebuilds them.
    /// </summary>
    List<AreaInfoListItemController> infoBarItemControllers_ = new List<AreaInfoListItemController>();
    /// <summary>
    /// Set in NextFrame; until then Update does nothing and OnClose is ignored.
    /// </summary>
    private bool isStart=false;

    public static ArenaController Create()
    {
        GameObject obj = (GameObject)Instantiate((GameObject)Resources.Load("GUI/Warfare/ArenaPanel"));
        ArenaController controller = obj.GetComponent<ArenaController>();

        return controller;
    }

    private void SetLabelText(string key, Transform label)
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(key), label);
    }

    public override void Start()
    {
        base.Start();

		NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetLevel().ToString(), playerLevelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeButtonTrans);
        SetLabelText("dialog_arena_title", arenaTitle_);
        SetLabelText("arena_last_rank", lastRankLabel_);
        SetLabelText("arena_rank_list", rankListBtnLabel_);
        SetLabelText("arena_no_reward_info", noRewardInfoLabel_);

        SetLabelText("arena_reward_btn", rewardBtnLabel_);
        lbMore.text = LanguageManager.GetInstance().GetText("dialog_arena_btn_more_info");
        remindInfo_.gameObject.SetActive(false);
        buyBtnLabel_.text = LanguageManager.GetInstance().GetText("dialog_button_buy");

        TimeKeyLabel.text = LanguageManager.GetInstance().GetText("arena_reward_time");

        CSNameIconHelper.GetInstance().SetName(PlayerInfo.GetInstance().GetUserName(), PlayerInfo.GetInstance().GetNobilityLevel(), nameTxt_,false);
        CSNameIconHelper.GetInstance().SetIcon(PlayerInfo.GetInstance().GetIcon(), iconTrans_,false);

        // The reward bar stays hidden until OnQueryReward decides which bar to show.
        NGUITools.SetActive(rewardBar_, false);

        int rank = PlayerInfo.GetInstance().GetRank();
        NGUIUtility.SetLabelText(GetRankStr(rank), rankTxt_);
    }

    // 冲速度比较快 第二帧更新
	public override void NextFrame()
	{
        Debug.Log("NextFrame");
        SetState(ArenaState.fetchEnemy);

        // From here on Update runs and OnClose works.
        isStart = true;
	}

    public void Update()
    {
        if (!isStart)
        {
            return;
        }

        // Example: last fetch at 1000 s and now 1031 s gives 31 > 30, so a refresh is asked for;
        // the SetState guard blocks repeats while state_ is already fetchEnemy.
        if (GameManager.GetInstance().GetCurrentTime() - ArenaManager.GetInstance().GetLastFetchEnemyTime() > REFRESH_INTERVAL)
        {
            SetState(ArenaState.fetchEnemy);
        }

        // Only a positive rewardTime_ counts as a running countdown.
        if (rewardTime_ > 0)
        {
            RefreshRewardOpenTime();
        }
    }

    public void RefreshRewardOpenTime()
    {
        // Remaining seconds until the reward opens. Below zero, the countdown stops and enemies
        // are fetched again, so the reply's reward part can be shown. Otherwise TimeSpan prints
        // the value, e.g. 3725 s as 01:02:05.
        TimeSpan currTimeSpan = TimeSpan.FromSeconds(rewardTime_ - GameManager.GetInstance().GetCurrentTime());
        if (rewardTime_ - GameManager.GetInstance().GetCurrentTime() < 0)
        {
            rewardTime_ = -1;
            SendFetchEnemiesRequest();
        }
        else
        {
            TimeValueLabel.text = currTimeSpan.ToString();
        }
    }

    private void SetState(ArenaState state)
    {
        // Repeated calls with the current state do nothing, which keeps Update from sending a
        // second 21300 request while state_ stays fetchEnemy awaiting the reply.
        if (state_ == state)
        {
            return;
        }

        state_ = state;
        switch (state_)
        {
            case ArenaState.fetchEnemy:
                {
                    // When a refresh is allowed, data comes from the server and OnReceiveEnemies
                    // fills the views; otherwise the cached enemies, remaining time, battle count
                    // and reward from ArenaManager are used.
                    if (ArenaManager.GetInstance().IsRequestRefresh())
                    {
                        SendFetchEnemiesRequest();
                    }
                    else
                    {
                        rewardTime_ = ArenaManager.GetInstance().GetRemaindTime();

                        rankArray_ = ArenaManager.GetInstance().GetArenaEnemies();


                        Array.Sort(rankArray_);

                        int rank = PlayerInfo.GetInstance().GetRank();
                        NGUIUtility.SetLabelText(GetRankStr(rank), rankTxt_);

                        remindInfo_.gameObject.SetActive(true);
                        string text = string.Format(LanguageManager.GetInstance().GetText("arena_remind_info"), ArenaManager.GetInstance().GetBattleTimes());
                        NGUIUtility.SetLabelText(text, remindInfo_);

                        RefreshRankList();
                        RefreshArenaInfoBar();

                        // OnQueryReward ends by setting state normal, so a later stale check can
                        // fetch again.
                        OnQueryReward(ArenaManager.GetInstance().GetRewardJson());
                    }
                    break;
                }
        }
    }

    public void OnBuyCount()
    {
		// The price depends on how many times battles were bought and goes through the session
		// discount with argument 7; BuyCountSuccess raises that count afterwards.
		int cost = SessionManager.GetInstance().GetDiscountResult(7, GlobalConfigManager.GetBuyArenaMoney(PlayerInfo.GetInstance().GetBuyArenaCount()));
        if (!PlayerInfo.GetInstance().IsMoneyEnough(cost))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
            return;
        }
		// Checked after money, so a player short of money gets the money tip even when at the cap.
		if (ArenaManager.GetInstance().GetBattleTimes() >= GlobalConfigManager.MaxPillageTimesOfArena)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_buy_arena_count_limit_notify"));
			return;
		}
        UIMoneyConfirmController.Create(MONEY_NOTIFY_KEY, BuyCountCallback, null, string.Format(LanguageManager.GetInstance().GetText("dialog_buy_arena_count_notify"), cost), cost);
    }

    public void BuyCountCallback(GameObject go)
    {
        // Runs when the confirm dialog is accepted; the reply goes to BuyCountSuccess.
        SocketNetCommand command = new SocketNetCommand(this, (short)21305, BuyCountSuccess);
        SocketManager.GetInstance().Send(command);
        return;
    }

    public void BuyCountSuccess(MiniJson.JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData, true);
        ArenaManager.GetInstance().SetBattleTimes(jsonData.Get("battleTimes").GetInt());
        remindInfo_.gameObject.SetActive(true);
        string text = string.Format(LanguageManager.GetInstance().GetText("arena_remind_info"), ArenaManager.GetInstance().GetBattleTimes());
        NGUIUtility.SetLabelText(text, remindInfo_);

        PlayerInfo.GetInstance().IncBuyArenaCount();
    }

    public void SendFetchEnemiesRequest()
    {
        SocketNetCommand command = new SocketNetCommand((short)21300, OnReceiveEnemies);
        // Sends the last enemy fetch time as lastLogTime.
        command.AddField("lastLogTime", ArenaManager.GetInstance().GetLastFetchEnemyTime());
        SocketManager.GetInstance().Send(command);
    }

    public void OnReceiveEnemies(MiniJson.JsonValue json)
    {
        // A missing rank reads as 0, which GetRankStr shows as 10000+.
        int rank = MiniJson.JsonUtility.GetInt(json, "rank", 0);
        NGUIUtility.SetLabelText(GetRankStr(rank), rankTxt_);
        PlayerInfo.GetInstance().SetRank(rank);

        rankArray_ = ArenaManager.GetInstance().LoadArenaEnemies(json.Get("ranks"), rank);
        Array.Sort(rankArray_);
        RefreshRankList();

        ArenaManager.GetInstance().SetBattleTimes(json.Get("battleTimes").GetInt());
        remindInfo_.gameObject.SetActive(true);
        string text = string.Format(LanguageManager.GetInstance().GetText("arena_remind_info"), ArenaManager.GetInstance().GetBattleTimes());
        NGUIUtility.SetLabelText(text, remindInfo_);
        
        // OnQueryReward sets state normal; OnReceiveArenaInfos may then move it to fetchReward
        // when logs arrived.
        OnQueryReward(json.Get("reward"));
        OnReceiveArenaInfos(json.Get("arenaLogs"));

        // The countdown is taken from the reply only when no reward is waiting and none is
        // running, so a running countdown is not reset.
        if (json.Get("reward") == null || json.Get("reward").IsNull())
        {
            if (rewardTime_ < 0)
            {
                rewardTime_ = json.Get("remaindTime").GetLong();
                ArenaManager.GetInstance().SetRemaindTime(rewardTime_);
            }
        }
    }

    public void OnReceiveArenaInfos(MiniJson.JsonValue json)
    {
        // Without logs in the reply, the bar is still rebuilt from the cached list.
        if (json == null || json.IsNull())
        {
            RefreshArenaInfoBar();
            return;
        }

        ArenaManager.GetInstance().AddArenaInfos(json);
        RefreshArenaInfoBar();

        SetState(ArenaState.fetchReward);
    }

    public void OnQueryRewardFail(MiniJson.JsonValue json)
    {
        SetState(ArenaState.normal);
    }

    public void OnQueryReward(MiniJson.JsonValue json)
    {
        // No reward: show the empty bar and clear the cached reward, so a cached fetchEnemy pass
        // does not show it again.
        if (json == null || json.IsNull())
        {
            noRewardBar_.SetActive(true);
            rewardBar_.SetActive(false);
            ArenaManager.GetInstance().SetRewardJson(null);

            SetState(ArenaState.normal);
            return;
        }

        // Each missing field counts as 0.
        int rank = MiniJson.JsonUtility.GetInt(json, "rank", 0);
        int addCoin = MiniJson.JsonUtility.GetInt(json, "addCoin", 0);
        int addRepute = MiniJson.JsonUtility.GetInt(json, "addRepute", 0);
        int addExp = MiniJson.JsonUtility.GetInt(json, "addExp", 0);
        int addMoney = MiniJson.JsonUtility.GetInt(json, "addMoney", 0);
        
        rewardCoinNums_ = addCoin;

        NGUIUtility.SetLabelText(addCoin + string.Empty, rewardCoinTxt_);

		// The money entry is shown only for a positive money reward.
		if (addMoney > 0)
		{
			rewardMoneyObj_.SetActive(true);
		}
		else
		{
			rewardMoneyObj_.SetActive(false);
		}
        NGUIUtility.SetLabelText(addMoney + string.Empty, rewardMoneyTxt_);

        NGUIUtility.SetLabelText(addRepute + string.Empty, rewardReputeTxt_);
        NGUIUtility.SetLabelText(GetRankStr(rank), lastRankTxt_);

        ArenaManager.GetInstance().SetRewardJson(json);
        noRewardBar_.SetActive(false);
        rewardBar_.SetActive(true);     
        StartCoroutine(rewardBtnAnim_.PlayAnimation());
        // Sound is turned up while a reward waits; OnReward and OnRewardFail set it back to 0.
        rewardSound_.volume = 1.0f;
        rewardSound_.pitch  = 1.0f;

        SetState(ArenaState.normal);
    }

    public void OnBattleFirst()
    {
        if (enemyList_.Count == 0)
        {
            return;
        }
        OnStartBattle(enemyList_[0]);
    }

    public void OnStartBattle(ListItemController item)
    {
        if (!ArenaManager.GetInstance().IsPermitArena())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_arena_no_battle_times"));
            return;
        }
        // No battle is started while a scene is loading.
        if (HTSceneManager.GetInstance().IsLoadingScene())
        {
            return;
        }

        // Only ArenaEnemyItemController items are accepted; any other ListItemController throws an
        // InvalidCastException.
        ArenaEnemyItemController enemy = (ArenaEnemyItemController)item;
        prepareToAttack_ = enemy.GetEnemyData();

        GameObject go = UIConfirmController.CreateWithText(OnConfirmStartBattle, null, LanguageManager.GetInstance().GetText(GlobalConfig.GetDialogLocalName("confirmArena"))).gameObject;
        if (GuideManager.GetInstance().IsWorking())
        {
            NavigatorManager.GetInstance().PushUI(go);
        }
    }

    private void OnConfirmStartBattle(GameObject go)
    {
        // Sends the battle request without the isTry flag; the reply comes back through
        // OnStartReplay.
        ArenaEasierBattle.Create(prepareToAttack_, OnStartReplay, false);
    }

	private void OnStartReplay(MiniJson.JsonValue json)
	{
        int battlerRank = PlayerInfo.GetInstance().GetRank();
        int targetRank = battlerRank;

        // A rank in the reply replaces the stored player rank; without one, the old rank stays.
        if (!json.Get("rank").IsNull())
        {
            PlayerInfo.GetInstance().SetRank(json.Get("rank").GetInt());
            targetRank = json.Get("rank").GetInt();     //服务器会处理类似战斗后，返回最新排名
        }

        if (battlerRank != 0 && battlerRank < targetRank)
        {
            targetRank = battlerRank;
        }

	    ArenaManager.GetInstance().SetBattleTimes(json.Get("battleTimes").GetInt());

		MiniJson.JsonValue addJson = new MiniJson.JsonValue();
		addJson.Add("battleRank", battlerRank);
		addJson.Add("targetRank", targetRank);
		addJson.Add("battleName", PlayerInfo.GetInstance().GetUserName());
        addJson.Add("targetName", prepareToAttack_.name_);
        addJson.Add("battleGpId", PlayerInfo.GetInstance().GetUserId());
        addJson.Add("targetGpId", prepareToAttack_.id_);
        addJson.Add("log", json.Get("log"));
        addJson.Add("isWin", json.Get("isWin").GetInt());
        addJson.Add("createdAt", GameManager.GetInstance().GetCurrentTime());
        addJson.Add("id", json.Get("id").GetLong());

        // Outside the guide, the session page is set to Arena before leaving for the battle scene.
        if (!GuideManager.GetInstance().IsWorking())
        {
		    SessionManager.GetInstance().SetPage(SessionManager.Page.Arena);
        }

		// Battle parameters are built from the raw reply with the arena round count.
		var param = new BattleParams(BattleSourceType.arena, json);
		var turns = param.GetRoundCount(BattleSourceType.arena);
		param.SetRoundCount(turns);
	    BattlePlayerScene scene = BattlePlayerScene.Create(param);
        HTSceneManager.GetInstance().LoadScene(scene);
        SocketManager.GetInstance().ClearAllTasks();
	}

    // 刷新战斗信息
    private void RefreshArenaInfoBar()
    {
        // Old rows are destroyed immediately rather than at frame end, so they are gone before the
        // new ones are created in the same frame.
        ArenaInfo[] infoArray = ArenaManager.GetInstance().GetArenaInfoList();

        foreach (AreaInfoListItemController controller in infoBarItemControllers_)
        {
			DestroyImmediate(controller.gameObject);
        }

        infoBarItemControllers_.Clear();

        // Each slot takes an entry counted from the end of the list: with 5 entries and 3 slots,
        // slots 0, 1 and 2 show entries 4, 3 and 2. Slots without an entry get their label
        // cleared.
        for (int i = 0; i < arenaInfoObjects_.Length; ++i)
        {
            if (i >= infoArray.Length)
            {
                NGUIUtility.SetLabelText(string.Empty, arenaInfoObjects_[i].transform);
            }
            else
            {
                // The row is parented to the slot's parent, placed at the slot's local position
                // and reset to scale 1.
                AreaInfoListItemController item = AreaInfoListItemController.Create(preArenaInfoSimpleItem_, infoArray[infoArray.Length - 1 - i], arenaInfoObjects_[i].transform.parent.gameObject);
                item.transform.localPosition = arenaInfoObjects_[i].transform.localPosition;
                item.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                infoBarItemControllers_.Add(item);
            }
        }

    }

    private void RefreshRankList()
    {
        foreach (ArenaEnemyItemController controller in enemyList_)
        {
			DestroyImmediate(controller.gameObject);
        }

        enemyList_.Clear();

        // Null enemies are skipped, so list indexes can differ from rankArray_ indexes.
        for (int i = 0; i < rankArray_.Length; ++i)
        {
            if (rankArray_[i] == null)
            {
                continue;
            }

            ArenaEnemyItemController item = ArenaEnemyItemController.Create(rankArray_[i], OnStartBattle, enemyContainer_.gameObject);
            enemyList_.Add(item);
        }

        // Lays out the freshly created rows in the grid.
        enemyContainer_.Reposition();
    }

    public void OnMoreInfo()
    {
        if (ArenaManager.GetInstance().GetArenaInfoCount() == 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_arena_no_battle_info"));
            return;
        }

		ArenaInfoListUI.CreateListUI(preArenaInfoPanel_);
	}

    public void OnRefreshEnemies()
    {
        // A manual refresh is allowed only when ArenaManager permits it; if state_ is already
        // fetchEnemy, the call has no effect.
        if (ArenaManager.GetInstance().IsRequestRefresh())
        {
            SetState(ArenaState.fetchEnemy);
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(GlobalConfig.GetDialogLocalName("refreshFast")));
        }
    }
    public void OnRank()
    {
		RankListController.Create();
    }
    
    public void OnClose()
	{
		// Closing is refused while execution tasks are pending or before NextFrame has run.
		if (ExecutionManager.GetInstance().HasTask())
		{
			return;
		}

        if (isStart==false)
        {
            return;
        }

        this.End();
	}

    public void OnRequstReward()
    {
        if (PlayerInfo.GetInstance().IsCoinFull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
            return;
        }

        // Warns when the pending coins would fill the player's coins; accepting the dialog calls
        // OnRequest.
        if (PlayerInfo.GetInstance().IsCoinWillFull(rewardCoinNums_))
        {
            UIConfirmController.CreateWithText(OnRequest, null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
             return;
        }

        // OnRequest ignores its argument, so the panel's own object is passed.
        OnRequest(gameObject);

    }


    public void OnRequest(GameObject go)
    {
        // Checked again because the confirm dialog can be answered later than the first check.
        if (!ArenaManager.GetInstance().IsReward())
        {
            return;
        }
        if (PlayerInfo.GetInstance().IsCoinFull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
            return;
        }
        SocketNetCommand command = new SocketNetCommand((short)21304, OnReward, OnRewardFail);
        command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        SocketManager.GetInstance().Send(command);        
    }

    public void OnReward(MiniJson.JsonValue json)
    {
        StartCoroutine(rewardBtnAnim_.PlayRevertAnimation());
        rewardSound_.volume = 0f;
        rewardSound_.pitch  = 0f;
        ArenaManager.GetInstance().SetRewardJson(null);
        noRewardBar_.SetActive(true);
        rewardBar_.SetActive(false);

        // A successful claim starts the next countdown from the reply's remaindTime.
        rewardTime_ = json.Get("remaindTime").GetLong();
        ArenaManager.GetInstance().SetRemaindTime(rewardTime_);

        NetUtility.ProcessCurrency(json, true);
    }

    public void OnRewardFail(MiniJson.JsonValue json)
    {
        int status = NetUtility.GetStatusCode(json);

        // Status 10000 clears the reward as a successful claim does, but starts no countdown; 1044
        // only shows a tip; other codes are ignored here.
        if (status == 10000)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_arena_no_reward_info"));
            noRewardBar_.SetActive(true);
            rewardBar_.SetActive(false);

            StartCoroutine(rewardBtnAnim_.PlayRevertAnimation());
            rewardSound_.volume = 0f;
            rewardSound_.pitch  = 0f;

            ArenaManager.GetInstance().SetRewardJson(null);
        }

        if (status == 1044)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_arena_stat_running"));
        }
    }

    private string GetRankStr(int rank)
    {
        // Rank 0 is shown as 10000+; rank 37 gives the rank word, a colon and 37.
        if (rank == 0)
        {
            return string.Format(RANK_FORMAT, LanguageManager.GetInstance().GetText("basic_rank"), "10000+");
        }
        else
        {
            return string.Format(RANK_FORMAT, LanguageManager.GetInstance().GetText("basic_rank"), rank);
        }
    }

    private enum ArenaState
    {
        invalid,
        fetchEnemy,
        /// <summary>
        /// fetchReward has no case in SetState; setting it only changes state_, so a later
        /// fetchEnemy passes the guard.
        /// </summary>
        fetchReward,
        normal
    };
}
