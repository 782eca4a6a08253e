/*
 * Drives a tab that shows the player's match log and the pending reward. Awake subscribes to tab
 * events and reads cached logs. Each NextFrame event sends history request 24008 with the cache's
 * last timestamp. On success the panel stores the current session and reward, loads the logs into
 * the cache, rebuilds infoList_ and redraws through ActiveTab. It may also schedule a later
 * refresh that Update fires. Claiming sends 24007 after coin-cap checks. On success it clears the
 * unclaimed tags, empties the reward and rebuilds the list from the cached logs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 个人赛界面 请求和log都要额外做处理
/// </summary>

[RequireComponent(typeof(TabItemController))]
public class BudoMyGamePanel : MonoBehaviour
{    
    TabItemController tabroot_;
    private bool IsRequest_;
    /// <summary>
    /// Set from "currentSession" on each successful history response. It is used for the unclaimed
    /// and total game counts, and to filter logs after a claim.
    /// </summary>
    private int    curCup_;//记录请求奖励的时候，当前玩家数据下的杯赛场次｝
    private List<GameObject> itemList_ = new List<GameObject>();
    private List<BudoMyGameLogInfo> infoList_ = new List<BudoMyGameLogInfo>();
    private RewardInfo reward_ = new RewardInfo();
    
    //按钮按下是否可领取
    public GameObject btnReceiveObj;
    public LanguageBudoTextPair lbBtnReceive; 

	//TAB上方总场次
	public UILabel lbTotal; 
    public GameObject htmlObj;//HTML输出
	//LOG列表
	public UIGrid uiGrid;
	public GameObject preItem;	
    //无奖励时显示
    public GameObject nothingObj;
    public LanguageBudoTextPair nothingRewardTxt;
    public UIInfiniteScroller scroller;

    //紧急刷新专用配置
    private long nextStartTime_ = 0;
    public delegate void RefreshRequestDelegate();
    private   RefreshRequestDelegate refreshRequestFunc;

    private BudoMyGameLogs logCache_;

	private void Awake(){	

        tabroot_ = gameObject.GetComponent<TabItemController>();

        // All three listeners are registered under this component's instance ID string.
        tabroot_.AddEventListener("ActiveTab", this.ActiveTab, GetInstanceID().ToString());
        tabroot_.AddEventListener("InActiveTab", this.InActiveTab, GetInstanceID().ToString());   
        tabroot_.AddEventListener("NextFrame", this.NextFrame, GetInstanceID().ToString());

        Init();
	}

    // Use this for initialization
    void Start()
    {                     
    }

    void Update()
    {
        // All three conditions must hold. Clearing refreshRequestFunc after the call makes it fire
        // once per scheduled time. For example, with nextStartTime_ 1000 and current time 1001,
        // RefreshRequest runs once and nothing fires again until a later success schedules a newer
        // time.
        if(nextStartTime_ > 0 && GameManager.GetInstance().GetCurrentTime() > nextStartTime_ && refreshRequestFunc != null)
        {
            Debug.Log("nextStartTime_  "+nextStartTime_);
            refreshRequestFunc();
            refreshRequestFunc = null;
        }
    }

    void RefreshRequest()
    {
      // OnRequest refuses to send while the flag is set, so it must be cleared first.
      IsRequest_ = false;
      OnRequest();
    }

    public void Init()
	{
        logCache_ = BudoManager.GetInstance().GetBudoMyGameLogs();
        logCache_.Read();
        lbBtnReceive.Refresh();
	}

	///////////////////显示区分//////////////////////

	public void InitGUI()
	{
        int noRecevedCount = logCache_.GetNoReceiveCount(curCup_);
	    // The claim button shows only when there are unclaimed games in the current session and
	    // the reward holds items.
	    btnReceiveObj.gameObject.SetActive(noRecevedCount != 0 && reward_.GetItems().Count != 0);

		lbTotal.text = string.Format(LanguageManager.GetInstance().GetText(LanguageBudoKey.budu_total_games_count.ToString()), 
                                     logCache_.GetCurCupCount(curCup_).ToString());

        //没奖励
        if (reward_ == null || !reward_.HasExtraItems() || reward_.GetItems().Count <= 0 || reward_.GetItem(KnapsackType.Coin) == null || reward_.GetItem(KnapsackType.Coin).GetNum() <= 0)
        {
			nothingRewardTxt.Refresh();
            nothingObj.SetActive(true);
            htmlObj.SetActive(false);
        }
        //有奖励
        else
        {
            nothingObj.SetActive(false);
            htmlObj.SetActive(true);
            string totalReward = LanguageManager.GetInstance().GetText(LanguageBudoKey.budu_mygame_total_reward.ToString());
            htmlObj.GetComponent<BudoMyGameRewardSeq>().SetRewardInfo(totalReward, reward_);
        }
	}

	public void ActiveTab(GameObject go)
	{		
		// Removes the scroller's previous children before it is rebuilt below.
		foreach (Transform child in scroller.transform ) {
			Destroy(child.gameObject);
		}

        InitGUI();
        CheckNoDataPanel();
        // With no entries, only the labels and the no-data panel are refreshed. The scroller keeps
        // its earlier total and handler.
        if (infoList_.Count == 0)
        {
            return;
        }
        scroller.total =  infoList_.Count;
        scroller.onAddItemEventHandler =delegate(GameObject sender, int index) {
            	if (index >= scroller.total)
            	{
            		return ;
            	}
            	// Rows are mapped from the end of the list. With 5 entries, index 0 shows
            	// infoList_[4] and index 4 shows infoList_[0].
            	sender.GetComponent<BudoMyGameItem>().UpdateItem(infoList_[infoList_.Count - 1 - index]);
        };
        scroller.Reposition();
	}

	public void InActiveTab(GameObject go)
	{
	}
    public void NextFrame(GameObject go)
    {
		OnRequest();
    }  

    public void CheckNoDataPanel()
    {
        if (infoList_.Count == 0)
        {
            tabroot_.AddNoDataPanel();
        }
        else
        {
            tabroot_.RemoveNoDataPanel();
        }
    }

    #region
    public void OnRequest()
    {
        // Only one history request is in flight at a time; the flag is reset only by
        // RefreshRequest or a failed request, so later NextFrame events do not resend.
        if (IsRequest_)
        {
            Debug.Log("OnRequested");
            return;
        }
        // Sets the flag from false to true, since the early return ruled out true.
        IsRequest_ = !IsRequest_;

        SocketNetCommand cmd = new SocketNetCommand(this, (short)24008,
                                                    new CSharpCallbackFun(OnRequestSucceess), new CSharpCallbackFun(OnRequestFail));
		cmd.AddField ("timestamp", logCache_.GetLastTime ());
        SocketManager.GetInstance().Send(cmd);
    }

    public void OnRequestSucceess(MiniJson.JsonValue json)
    {	    
        curCup_ = (int)json.Get("currentSession").GetInt();        
        reward_.Init(json);

        logCache_.Load(json);
        infoList_.Clear();
        var queue = logCache_.GetLogQueue();
        foreach (var item in queue)
        {
            BudoMyGameLogInfo info = new BudoMyGameLogInfo();
            info.Load(item);
            infoList_.Add(info);
        }

        ActiveTab(gameObject);//通知HTML更新

        // Schedules only a start that is later than the current schedule and still in the future.
        // With nextStartTime_ at 500 and the current time at 800, a server value of 900 is stored
        // and RefreshRequest is registered, while 700 is ignored.
        if ((json.Get("nextStartTime").GetLong() > nextStartTime_)  &&
            (json.Get("nextStartTime").GetLong() > GameManager.GetInstance().GetCurrentTime()))
        {
            nextStartTime_ = json.Get("nextStartTime").GetLong();
            refreshRequestFunc = RefreshRequest;
        }
    }

    public void OnRequestFail(MiniJson.JsonValue json)
    {
        IsRequest_ = false;
    }
    #endregion

    //领奖部分 领取奖励所需要的协议和其他request不一样
    public void OnRequestReward()
    {
        // A missing coin entry counts as 0, which skips both cap checks.
        int coin = reward_.GetItem(KnapsackType.Coin) != null ? reward_.GetItem(KnapsackType.Coin).GetNum() : 0;

        if (coin > 0)
        {
            if (PlayerInfo.GetInstance().IsCoinFull())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
                return;
            }
            else
            if (PlayerInfo.GetInstance().IsCoinWillFull(coin))
            {
                // The confirm callback sends the claim. The second argument is null, so declining
                // sends nothing.
                ConfirmDlg confirmDlg = ConfirmDlg.CreateConfirm(OnRequestRewardNow,
                                                                            null,
                                                                            LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"),
                                                                            true);
                confirmDlg.SetIsHideMaskLayer(false);

                return;
            }
        }

        // The direct call passes this gameObject to match the dialog callback signature.
        OnRequestRewardNow(gameObject);
    }

    public void OnRequestRewardNow(GameObject go)
    {        
        SocketNetCommand cmd = new SocketNetCommand(this, (short)24007,
                                                 new CSharpCallbackFun(OnRequestRewardSucceess), new CSharpCallbackFun(OnRequestRewardFail));
        SocketManager.GetInstance().Send(cmd);
    }

    public void OnRequestRewardSucceess(MiniJson.JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);
        // A fresh, empty RewardInfo makes InitGUI hide the claim button and show the no-reward
        // text.
        logCache_.ClearNoReceiveTag();
        reward_ = new RewardInfo();
        infoList_.Clear();
        var queue = logCache_.GetLogQueue();
        foreach (var item in queue)
        {
            BudoMyGameLogInfo info = new BudoMyGameLogInfo();
            info.Load(item);
            // Keeps only logs whose own cup is at or below the session recorded by the last
            // history response.
            if (info.Myself.Cup <= curCup_)
            {
                infoList_.Add(info);
            }
        }
        ActiveTab(gameObject);       
    }

    public void OnRequestRewardFail(MiniJson.JsonValue json)
    {
    }
}
