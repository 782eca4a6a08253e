/*
 * Runs the rob tab as a small state machine over RobState. Opening the tab moves it to fetchNet,
 * which pulls local rob data and then settles into noTime, noCandidate or hasCandidate. A paid
 * query sends a socket command, and its reply becomes enemyRobPlayerInfo_, a candidate that
 * expires 120 seconds after lastQueryTime_. Robbing that candidate sends a second command and, on
 * success, loads a battle scene; in noTime a speed-up purchase can restore attempts. Update runs
 * every frame to redraw the shield countdown and the attempt text and to expire the candidate, and
 * one server failure status zeroes the local attempt count.
 */
using MiniJson;
using System;
using UnityEngine;

public class RobController : TabItemController
{
    public RobPlayerView myRobPlayerView_;
    public RobEnemyView enemyRobPlayerView_;
    public Transform rankListBtnTrans_;
    public BJPlayU3dAnim queryBtnAnim_;
    public Transform queryBtnLabelTrans_;
    public Transform queryFeeLabelTrans_;
    public BJPlayU3dAnim upBtnAnim_;
    public Transform robBtnLabelTrans_;
    public Transform robBtnTimeLabelTrans_;
    public Transform robSpeedupLabelTrans_;
    public GameObject robSpeedupObj_;
    public GameObject robObj_;
    public Transform btnIntroLabelTrans_;
    public Transform remainCountLabel_;
    public GameObject enemyInfoBar_;
    public GameObject[] robInfoSimpleObjects_;
    public GameObject preRobInfoSimpleItem_;
    public GameObject preRobInfoItem_;
    public GameObject propInfoBar_;
    public GameObject nullIcon_;
    public GameObject myDataObj_;
    public LanguageBasicTextPair moreInfoTxt_;
    public UILabel lbRobShield_;
    public GameObject robShieldObj_;
    public GameObject robShieldBtnObj_;
    public GameObject preShieldPanel;
    private RobEnemyInfo enemyRobPlayerInfo_;
    private long lastQueryTime_;
    /// <summary>
    /// Resources path of the panel prefab loaded by Create; the asset has to sit under a Resources
    /// folder.
    /// </summary>
    private static string ROB_PATH = "GUI/Warfare/Pirate/RobPanel";
    private RobTabController robTabPanel_;
    public RobState state_;
    private static string SAILOR_TOKEN_PREFIX = "token_";
    private bool isPermitRob_ = true;
    private static string SHIELD_TIME_FORMAT = "{0:D2}:{1:D2}:{2:D2}";
    /// <summary>
    /// Starts true so the first query warns when coins are full or nearly full. OnRequest clears it
    /// and nothing here sets it back, so later queries on this instance skip the warning.
    /// </summary>
    private bool isJumpCoinCheckConfirm_ = true;

    public static RobController Create(RobTabController robTabPanel)
    {
        // Resources.Load returns null for a missing path, and Instantiate then throws.
        GameObject original = (GameObject) Resources.Load(ROB_PATH);
        RobController component = ((GameObject) Instantiate(original)).GetComponent<RobController>();
        component.Init(robTabPanel);
        return component;
    }

    private void SetLabelText(string key, Transform label)
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(key), label);
    }

    private void Init(RobTabController robTabPanel)
    {
        this.robTabPanel_ = robTabPanel;
        this.enemyRobPlayerInfo_ = null;
        this.SetLabelText("rob_rank_List_name", this.rankListBtnTrans_);
        this.SetLabelText("rob_no_enemy_info", this.btnIntroLabelTrans_);
        this.SetLabelText("rob_query_btn_name", this.queryBtnLabelTrans_);
        this.SetLabelText("rob_btn_name", this.robBtnLabelTrans_);
        this.SetLabelText("dialog_rob_speedup_btn", this.robSpeedupLabelTrans_);
        // The fee label shows the same configured coin cost that OnRequest checks and
        // OnRequestQueryEnemy deducts.
        NGUIUtility.SetLabelText(GlobalConfigManager.CoinNumOfPillageSearch.ToString(), this.queryFeeLabelTrans_);
        // The tab starts with no candidate showing, which matches the noCandidate layout.
        this.propInfoBar_.SetActive(false);
        this.nullIcon_.SetActive(true);
        this.moreInfoTxt_.Refresh();
    }

    public override void ActiveTab()
    {
        base.gameObject.SetActive(true);
        base.ActiveTab();
        // My data panel stays hidden until the fetch started by StartTab reaches RefreshLocalInfo.
        this.myDataObj_.SetActive(false);
        this.StartTab();
    }

    public override void End()
    {
        this.HideAnimation();
    }

    private string GetRemainCountText()
    {
        string remainCountFormat = LanguageManager.GetInstance().GetText("rob_remain_count_intro");
        int availableCount = RobManager.GetInstance().GetAvailableCount();
        return string.Format(remainCountFormat, availableCount.ToString());
    }

    private string GetUpIntro()
    {
        string remainCountText = this.GetRemainCountText();
        // Seconds until the next attempt recovers; TimeSpan.ToString prints hh:mm:ss, so 3725
        // seconds is shown as 01:02:05.
        TimeSpan span = TimeSpan.FromSeconds(RobManager.GetInstance().GetRecoverTime() - GameManager.GetInstance().GetCurrentTime());
        string nextTimeText = LanguageManager.GetInstance().GetText("rob_next_time_name");
        nextTimeText = string.Format(nextTimeText, span.ToString());
        // In noTime only the recovery time is shown. Otherwise a guarded candidate's guard line
        // replaces everything, and the recovery time is added only while PlayerInfo's attempt
        // count is below MaxTimesOfPillage.
        if (this.state_ != RobState.noTime)
        {
            if ((this.enemyRobPlayerInfo_ != null) && this.enemyRobPlayerInfo_.IsGuard())
            {
                return this.OnGetGuardStr();
            }
            if (PlayerInfo.GetInstance().GetRobAvailableCount() >= GlobalConfigManager.MaxTimesOfPillage)
            {
                return remainCountText;
            }
            return (remainCountText + ", " + nextTimeText);
        }
        return nextTimeText;
    }

    public void HideAnimation()
    {
        this.queryBtnAnim_.gameObject.SetActive(false);
        this.upBtnAnim_.gameObject.SetActive(false);
    }

    public override void InActiveTab()
    {
        base.InActiveTab();
        // Leaving the tab forgets both the current candidate and the earlier ones, so the next
        // query starts with no earlier ids in preGpIds.
        RobManager.GetInstance().ClearPreEnemies();
        base.gameObject.SetActive(false);
        this.enemyRobPlayerInfo_ = null;
        this.queryBtnAnim_.gameObject.SetActive(false);
        this.upBtnAnim_.gameObject.SetActive(false);
    }

    private bool HasRobShields()
    {
        // Returns true once any of the three shield kinds has a positive count; a kind missing
        // from the knapsack counts as none.
        KnapsackType[] typeArray = new KnapsackType[] { KnapsackType.BronzeShield, KnapsackType.SilverShield, KnapsackType.GoldShield };
        foreach (KnapsackType type in typeArray)
        {
            KnapsackItem item = KnapsackManager.GetInstance().Get(type);
            if ((item != null) && (item.GetNum() > 0))
            {
                return true;
            }
        }
        return false;
    }

    public void OnFetchRobInfo()
    {
        // Callback of the PullLocalInfo request made by the fetchNet state; it redraws the defend
        // log bar and then RefreshLocalInfo picks the next state.
        this.robTabPanel_.RefreshRobInfoBar(RobManager.GetInstance().GetDefendRobLogInfoList(), this.robInfoSimpleObjects_);
        this.RefreshLocalInfo();
    }

    private void OnFailQueryEnemy(JsonValue json)
    {
        int statusCode = NetUtility.GetStatusCode(json);
        // This status gets its own tip, and every status is then passed on so the attempt-count
        // status is handled too.
        if (statusCode == 0x407)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_rob_no_found_enemy"));
        }
        this.OnNetNoPermitRob(statusCode);
    }

    public string OnGetGuardStr()
    {
        // Returns an empty string when there is no candidate or the candidate has no guard, so the
        // result can go straight into a label.
        if ((this.enemyRobPlayerInfo_ != null) && this.enemyRobPlayerInfo_.IsGuard())
        {
            string format = LanguageManager.GetInstance().GetText("dialog_rob_show_guard");
            format = string.Format(format, CSNameIconHelper.GetInstance().GetName(this.enemyRobPlayerInfo_.GetGuardName(), this.enemyRobPlayerInfo_.GetGuardNobility(), false), this.enemyRobPlayerInfo_.GetGuardLevel(), this.enemyRobPlayerInfo_.GetGuardWinCount());
            return format;
        }
        return string.Empty;
    }

    public void OnMoreInfo()
    {
        // With no rob log entries only a tip appears; otherwise the button animations are stopped
        // before the defend log list opens.
        if (RobManager.GetInstance().GetRobLogInfoCount() == 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_rob_no_log_info"));
        }
        else
        {
            this.queryBtnAnim_.gameObject.SetActive(false);
            this.upBtnAnim_.gameObject.SetActive(false);
            RobInfoListController.Create(this.robTabPanel_.preRobInfoItem, RobLogType.defend);
        }
    }

    public void OnNetNoPermitRob(int statusCode)
    {
        // This is the only status handled here: it sets the attempt count to zero locally and
        // refreshes, so RefreshLocalInfo chooses the state again from RobManager.IsPermitRob.
        if (statusCode == 0x410)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_rob_no_enough_count"));
            PlayerInfo.GetInstance().SetRobAvailableCount(0);
            this.RefreshLocalInfo();
        }
    }

    public void OnQueryEnemy()
    {
        if (this.isJumpCoinCheckConfirm_)
        {
            if (PlayerInfo.GetInstance().IsCoinFull())
            {
                // Confirming calls OnRequest with the dialog's object. There is no cancel handler,
                // so cancelling sends nothing and the check stays on for the next tap.
                UIConfirmController.CreateWithText(new SystemDelegate.GoDelegate(this.OnRequest), null, LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
                return;
            }
            if (PlayerInfo.GetInstance().IsCoinWillFull(GlobalConfigManager.FullCoinDiff))
            {
                UIConfirmController.CreateWithText(new SystemDelegate.GoDelegate(this.OnRequest), null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
                return;
            }
        }
        this.OnRequest(base.gameObject);
    }

    public void OnRank()
    {
        this.queryBtnAnim_.gameObject.SetActive(false);
        this.upBtnAnim_.gameObject.SetActive(false);
        RobRankListController.CreateRobRankList(this.robTabPanel_.preRankList);
    }

    public void OnRob()
    {
        // Taps while a scene is loading are ignored, so no rob request goes out during a load.
        if (!HTSceneManager.GetInstance().IsLoadingScene())
        {
            // While the shield time is still ahead, a confirm dialog comes first, because a
            // successful rob calls ResetShieldTime.
            if (GameManager.GetInstance().GetCurrentTime() < PlayerInfo.GetInstance().GetShiledTime())
            {
                UIConfirmController.CreateWithText(new SystemDelegate.GoDelegate(this.OnRequestRob), null, LanguageManager.GetInstance().GetText("dialog_rob_shield_finish"));
                this.queryBtnAnim_.gameObject.SetActive(false);
                this.upBtnAnim_.gameObject.SetActive(false);
            }
            else
            {
                this.OnRequestRob(base.gameObject);
            }
        }
    }

    private void OnRobFail(JsonValue json)
    {
        int statusCode = NetUtility.GetStatusCode(json);
        // Two statuses get their own tips, and the status is then always passed to
        // OnNetNoPermitRob.
        if (statusCode == 0x408)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_rob_in_shield"));
        }
        else if (statusCode == 0x409)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_rob_online_enemy"));
        }
        this.OnNetNoPermitRob(statusCode);
    }

    public void OnRequest(GameObject go)
    {
        // This is cleared on every request, including the one that comes from the confirm dialog,
        // which stops the coin warning from repeating.
        this.isJumpCoinCheckConfirm_ = false;
        // In noTime the request is dropped without a tip; OnSpeedUpRob is how the tab leaves that
        // state.
        if (this.state_ != RobState.noTime)
        {
            // The fee is only checked here; it is deducted locally after the server answers, in
            // OnRequestQueryEnemy.
            if (PlayerInfo.GetInstance().GetCoin() < GlobalConfigManager.CoinNumOfPillageSearch)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            }
            else
            {
                SocketNetCommand command = new SocketNetCommand(0x558d, new SystemDelegate.NetDelegate(this.OnRequestQueryEnemy), new SystemDelegate.NetDelegate(this.OnFailQueryEnemy));
                command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
                // Earlier candidates are sent as preGpIds; RobManager keeps them until the tab
                // closes or a rob succeeds.
                command.AddField("preGpIds", RobManager.GetInstance().GetPreEnemiesJson());
                SocketManager.GetInstance().Send(command);
            }
        }
    }

    private void OnRequestFetchRobInfo()
    {
        RobManager.GetInstance().PullLocalInfo(this, new CSharpEventCallback(new SystemDelegate.VoidDelegate(this.OnFetchRobInfo)));
    }

    private void OnRequestQueryEnemy(JsonValue json)
    {
        // A new RobEnemyInfo replaces any earlier candidate and is also added to RobManager, so
        // later queries send its id.
        this.enemyRobPlayerInfo_ = new RobEnemyInfo();
        this.enemyRobPlayerInfo_.InitEnemy(json.Get("player"));
        RobManager.GetInstance().AddEnemyInfo(this.enemyRobPlayerInfo_);
        this.enemyRobPlayerView_.SetIsRob(true);
        this.enemyRobPlayerView_.RefreshContent(this.enemyRobPlayerInfo_);
        PlayerInfo.GetInstance().CostCoin(GlobalConfigManager.CoinNumOfPillageSearch);
        // Starts the 120-second window that Update enforces.
        this.lastQueryTime_ = GameManager.GetInstance().GetCurrentTime();
        WeakTipManager.GetInstance().DecCoin(GlobalConfigManager.CoinNumOfPillageSearch);
        // If the state is already hasCandidate, SetState does nothing, and only the view refreshed
        // above changes.
        this.SetState(RobState.hasCandidate);
    }

    /// <summary>
    /// Does nothing when no candidate is held.
    /// </summary>
    public void OnRequestRob(GameObject go)
    {
        if (this.enemyRobPlayerInfo_ == null)
        {
            return;
        }
        SocketNetCommand command = new SocketNetCommand(0x558e, new SystemDelegate.NetDelegate(this.OnRobSuccess), new SystemDelegate.NetDelegate(this.OnRobFail));
        command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        command.AddField("targetGpId", this.enemyRobPlayerInfo_.GetUserId());
        // The reward JSON built or copied in InitEnemy is sent back to the server unchanged.
        command.AddField("rewardInfo", this.enemyRobPlayerInfo_.GetRewardJson());
        SocketManager.GetInstance().Send(command);
    }

    public void OnRequestSpeedupRob(GameObject go)
    {
        Debug.Log("request spped up");
        SocketNetCommand command = new SocketNetCommand(0x5592, new SystemDelegate.NetDelegate(this.OnSpeedupRobSuccess), new SystemDelegate.NetDelegate(this.OnSpeedupRobFail));
        command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        SocketManager.GetInstance().Send(command);
    }

    public override void OnResume()
    {
        base.OnResume();
        this.StartTab();
    }

    private void OnRobSuccess(JsonValue json)
    {
        // addCoin is added to my rob coin and written back into the reply as lossCoin along with
        // createdAt, before RewardInfo and BattleParams read that same object.
        int a = json.Get("addCoin").GetInt();
        RobManager.GetInstance().SetAvailableCount(json.Get("availableCount").GetInt());
        RobManager.GetInstance().SetRecoverTime(json.Get("recoverTime").GetInt());
        RobPlayerInfo myRobPlayerInfo = RobManager.GetInstance().GetMyRobPlayerInfo();
        myRobPlayerInfo.AddRobCoin(a);
        RobManager.GetInstance().ClearPreEnemies();
        json.Add("createdAt", GameManager.GetInstance().GetCurrentTime());
        json.Add("lossCoin", a);
        JsonValue container = JsonValue.Array();
        RewardInfo info = new RewardInfo();
        info.Init(json);
        NetUtility.ProcessCurrency(json);
        // Outside a guide, SessionManager's page is set to Rob before the battle scene loads.
        if (!GuideManager.GetInstance().IsWorking())
        {
            SessionManager.GetInstance().SetPage(SessionManager.Page.Rob);
        }
        PlayerInfo.GetInstance().ResetShieldTime();
        // Pending socket tasks are cleared before the switch to the battle scene.
        SocketManager.GetInstance().ClearAllTasks();
        BattleParams param = new BattleParams(BattleSourceType.rob, json);
        int roundCount = param.GetRoundCount(BattleSourceType.rob);
        param.SetRoundCount(roundCount);
        BattlePlayerScene scene = BattlePlayerScene.Create(param);
        HTSceneManager.GetInstance().LoadScene(scene);
    }

    public void OnSkill()
    {
        this.queryBtnAnim_.gameObject.SetActive(false);
        this.upBtnAnim_.gameObject.SetActive(false);
        SkillController.Create(false).SetIsHideMaskLayer(false);
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
    }

    private void OnSpeedupRobFail(JsonValue json)
    {
        WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
    }

    private void OnSpeedupRobSuccess(JsonValue json)
    {
        // The reply carries the new attempt count and recovery time. RefreshLocalInfo then leaves
        // noTime if robbing is allowed again, and the raised speed-up counter moves the next price
        // lookup to the next index.
        NetUtility.ProcessCurrency(json, true);
        RobManager.GetInstance().SetAvailableCount(json.Get("availableCount").GetInt());
        RobManager.GetInstance().SetRecoverTime(json.Get("recoverTime").GetLong());
        this.RefreshLocalInfo();
        PlayerInfo.GetInstance().IncSpeedUpOfPillageCount();
    }

    public void OnSpeedUpRob()
    {
        // Only offered in noTime. The price is looked up by the number of speed-ups already bought
        // and then passed through SessionManager's GetDiscountResult.
        if (this.state_ == RobState.noTime)
        {
            int cost = GlobalConfigManager.GetSpeedUpOfPillageDiamond(PlayerInfo.GetInstance().GetSpeedUpOfPillageCount());
            cost = SessionManager.GetInstance().GetDiscountResult(5, cost);
            if (!PlayerInfo.GetInstance().IsMoneyEnough(cost))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
            }
            else
            {
                string confirmText = LanguageManager.GetInstance().GetText("dialog_rob_speedup_confirm");
                // The confirm text shows the discounted cost, and confirming calls
                // OnRequestSpeedupRob.
                confirmText = string.Format(confirmText, cost);
                UIConfirmController.CreateWithText(new SystemDelegate.GoDelegate(this.OnRequestSpeedupRob), null, confirmText);
                this.queryBtnAnim_.gameObject.SetActive(false);
                this.upBtnAnim_.gameObject.SetActive(false);
            }
        }
    }

    private void OnUseShield()
    {
        if (this.HasRobShields())
        {
            UIRootComponent.Create(this.preShieldPanel);
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBasicKey.rob_shield_no_in_bag.ToString()));
        }
    }

    private void RefreshLocalInfo()
    {
        // Unity's null check is also true for a destroyed object, so a late fetch callback after
        // the panel is gone does nothing.
        if (this.myDataObj_ != null)
        {
            this.myDataObj_.SetActive(true);
            RobPlayerInfo myRobPlayerInfo = RobManager.GetInstance().GetMyRobPlayerInfo();
            myRobPlayerInfo.RefreshMySelf();
            this.myRobPlayerView_.SetIsMine(true);
            this.myRobPlayerView_.SetIsRob(true);
            this.myRobPlayerView_.RefreshContent(myRobPlayerInfo);
            // A missing permission wins over a held candidate: the candidate stays in
            // enemyRobPlayerInfo_ but is hidden while in noTime.
            if (!RobManager.GetInstance().IsPermitRob())
            {
                this.SetState(RobState.noTime);
            }
            else if (this.enemyRobPlayerInfo_ == null)
            {
                this.SetState(RobState.noCandidate);
            }
            else
            {
                this.SetState(RobState.hasCandidate);
            }
            this.robTabPanel_.RefreshRobInfoBar(RobManager.GetInstance().GetDefendRobLogInfoList(), this.robInfoSimpleObjects_);
        }
    }

    public void SetState(RobState state)
    {
        // Calls with the current state do nothing; StartTab resets state_ to start so that
        // fetchNet always fires when the tab opens.
        if (this.state_ != state)
        {
            switch (state)
            {
                // fetchNet changes no widgets; it only starts the pull whose callback chooses the
                // real state.
                case RobState.fetchNet:
                    this.OnRequestFetchRobInfo();
                    break;

                case RobState.noCandidate:
                    this.propInfoBar_.SetActive(false);
                    this.robSpeedupObj_.SetActive(false);
                    this.robObj_.SetActive(false);
                    // Only upBtnAnim_ gets true in noCandidate and only queryBtnAnim_ in noTime;
                    // hasCandidate plays neither.
                    this.upBtnAnim_.PlayAnimation(true);
                    this.queryBtnAnim_.PlayAnimation(false);
                    this.nullIcon_.SetActive(true);
                    this.SetLabelText("rob_no_enemy_info", this.btnIntroLabelTrans_);
                    break;

                case RobState.hasCandidate:
                    this.propInfoBar_.SetActive(true);
                    this.robSpeedupObj_.SetActive(false);
                    this.robObj_.SetActive(true);
                    this.upBtnAnim_.PlayAnimation(false);
                    this.queryBtnAnim_.PlayAnimation(false);
                    this.nullIcon_.SetActive(false);
                    this.SetLabelText("rob_no_enemy_info", this.btnIntroLabelTrans_);
                    break;

                case RobState.noTime:
                    this.propInfoBar_.SetActive(false);
                    this.robSpeedupObj_.SetActive(true);
                    this.robObj_.SetActive(false);
                    this.upBtnAnim_.PlayAnimation(false);
                    this.queryBtnAnim_.PlayAnimation(true);
                    this.nullIcon_.SetActive(false);
                    this.SetLabelText("rob_skill_btn_intro_name", this.btnIntroLabelTrans_);
                    break;
            }
            // state_ is written after the switch, so code run from a case still sees the old
            // state.
            this.state_ = state;
        }
    }

    public void ShieldTime()
    {
        // Remaining shield seconds. Days fold into the hours, so 90000 s shows 25:00:00.
        long shieldSeconds = PlayerInfo.GetInstance().GetShiledTime() - GameManager.GetInstance().GetCurrentTime();
        if (shieldSeconds > 0L)
        {
            this.robShieldObj_.SetActive(true);
            this.robShieldBtnObj_.SetActive(false);
            TimeSpan span = TimeSpan.FromSeconds(shieldSeconds);
            string timeText = string.Format(SHIELD_TIME_FORMAT, (int)span.TotalHours, span.Minutes, span.Seconds);
            this.lbRobShield_.text = LanguageManager.GetInstance().GetText("light_tip_fame_name") + timeText;
        }
        else
        {
            this.robShieldObj_.SetActive(false);
            this.robShieldBtnObj_.SetActive(true);
        }
    }

    private void StartTab()
    {
        // Reset to start so the SetState call below is never skipped as a repeat.
        this.state_ = RobState.start;
        // The animation objects are switched back on here because InActiveTab and the dialog
        // handlers turn them off.
        this.queryBtnAnim_.gameObject.SetActive(true);
        this.upBtnAnim_.gameObject.SetActive(true);
        this.SetState(RobState.fetchNet);
    }

    public void Update()
    {
        this.ShieldTime();
        NGUIUtility.SetLabelText(this.GetUpIntro(), this.remainCountLabel_);
        if (this.state_ == RobState.hasCandidate)
        {
            long deltaTime = GameManager.GetInstance().GetCurrentTime() - this.lastQueryTime_;
            // Strictly greater, so the label can reach 0 before the candidate drops. Example:
            // queried at 1000, the label shows 70 at 1050, and at 1121 the candidate is cleared.
            if (deltaTime > 120L)
            {
                this.enemyRobPlayerInfo_ = null;
                this.SetState(RobState.noCandidate);
            }
            else
            {
                NGUIUtility.SetLabelText((120L - deltaTime).ToString(), this.robBtnTimeLabelTrans_);
            }
        }
        else if ((this.state_ == RobState.noTime) && RobManager.GetInstance().IsPermitRob())
        {
            this.SetState(RobState.noCandidate);
        }
    }

    public enum RobState
    {
        start,
        fetchNet,
        noCandidate,
        hasCandidate,
        noTime
    }

}
