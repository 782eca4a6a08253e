/*
 * Store tab that lists goods and trade messages for the player's own store, or for a friend's
 * store when a friend id is given. NextFrame redraws the currency labels and sends load request
 * 22500. On success, LoadStoreDatas fills the item data, StoreManager gets the same JSON, both
 * lists are rebuilt and a countdown to the next refresh starts. Update counts down only in Timing
 * state and reloads the store when the count reaches zero. A paid refresh confirms the cost,
 * checks money and sends 22502; success and failure both return to Timing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StoreController : TabItemController
{
	/// <summary>
	/// Start lasts until the first reply. Refresh marks a request in flight and stops UpdateTime
	/// from sending more. Timing runs the countdown.
	/// </summary>
	private enum State
    {
		Start = 0,
		Timing = 1,
		Refresh = 2,
	}

	#region GUI Component

	private const string GUI_PATH = "GUI/Store/StorePanel";
	private const string MONEY_NOTIFY_KEY = "Store";

	public Transform timeLabelTrans;
	public UITable uiStoreTable;
    public UITable uiTradeTable;
	public Transform totalCoinLabelTrans;
	public Transform totalMoneyLabelTrans;
	public Transform refreshButtonTrans;
	public GameObject refreshBtnObj;

    public GameObject preStoreInfoItem;
	#endregion

    // State
	private State state_ = State.Start;
	// 存储
	private List<StoreItem> itemsData_ = new List<StoreItem>();
	// UI 元素
	private List<StoreListItemController> items_ = new List<StoreListItemController>();
    private List<StoreTradeListItemController> tradeItems_ = new List<StoreTradeListItemController>();

    // GP ID
	private string fGpid_ = null;
    // 刷新时间
	private long nextRefreshTime_ = 0;
   private long refreshTime_ = 0;
	// Network
	private SocketNetCommand loadCommand_ = null;

	#region About Create Self
	/// <summary>
	/// Instantiates the prefab at GUI_PATH and initialises its StoreController with the friend id.
	/// </summary>
	public static StoreController Create(string fgpId)
    {
		GameObject root = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(GUI_PATH));
		StoreController controller = root.GetComponent<StoreController>();
	
		controller.Init(fgpId);
		
		return controller;
	}

	public void Init(string fgpId)
    {
		this.fGpid_ = fgpId;
		
		if (this.fGpid_ != null)
			this.refreshBtnObj.SetActive(false);
		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_bar_refresh"), this.refreshButtonTrans);
		// The time label stays hidden until the first successful load.
		this.timeLabelTrans.gameObject.SetActive(false);
	}

	#endregion

    public override void NextFrame()
    {
		// Does nothing until the base controller reports it is initialised.
		if (!this.isInit_)
			return;

        base.NextFrame();
        
		RefreshUI(null);
        RequestStore();
    }

	public override void InActiveTab()
    {
		base.InActiveTab();
		gameObject.SetActive(false);
    }

	public override void ActiveTab()
    {
		gameObject.SetActive(true);
		base.ActiveTab();
	}
	
	/// <summary>
	/// The item list is replaced only when "data" is present and non-empty; otherwise the previous
	/// list is kept. A missing "refreshTime" also keeps the previous value.
	/// </summary>
	private void LoadStoreDatas(MiniJson.JsonValue jsonData)
    {
        // 载入商品数据
        MiniJson.JsonValue jsonVal = jsonData.Get("data");
        if (!jsonVal.IsNull() && jsonVal.GetLength() > 0)
        {
		    this.itemsData_.Clear();

		    for (int i = 0; i < jsonVal.GetLength(); i++)
            {
			    StoreItem item = new StoreItem();
			    item.Init(jsonVal.Get(i));
			    this.itemsData_.Add(item);
		    }
	    }
        
        if (!jsonData.Get("refreshTime").IsNull())
        {
        // 刷新时间
            this.refreshTime_ = jsonData.Get("refreshTime").GetLong();
        }
        
	}

	public void OnRefresh()
    {
		// The diamond cost depends on how many refreshes the player has already made.
		UIMoneyConfirmController.Create(MONEY_NOTIFY_KEY, this.OnConfirmRefresh, null, string.Format(LanguageManager.GetInstance().GetText("dialog_refresh_store_notify"), GlobalConfigManager.GetStoreRefreshDiamod(PlayerInfo.GetInstance().GetRefreshStoreCount())));
	}

	public void OnConfirmRefresh(GameObject go)
    {
		if (!PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.GetStoreRefreshDiamod(PlayerInfo.GetInstance().GetRefreshStoreCount())))
        {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
			return;
		}

		// Switching to Refresh before sending stops the countdown from also firing RequestStore
		// meanwhile.
		this.UpdateState(State.Refresh);

		SocketNetCommand command = new SocketNetCommand(this, 22502, this.OnRefreshSuccess, this.OnRefreshFail);

		SocketManager.GetInstance().Send(command);
	}

	private void OnRefreshSuccess(MiniJson.JsonValue jsonData)
    {
		RewardInfo rewardInfo = NetUtility.ProcessCurrency(jsonData, true);

		PlayerInfo.GetInstance().SetRefreshStoreCount(jsonData.Get("refreshStoreCount").GetInt());
		
		this.LoadStoreDatas(jsonData);
        StoreManager.GetInstance().Load(jsonData);
		this.RefreshData();
		this.RefreshUI(null);

        // For example, refreshTime_ 3600 at game time 100000 gives a next refresh at 103600.
        nextRefreshTime_ = refreshTime_ + GameManager.GetInstance().GetCurrentTime();
		this.UpdateState(State.Timing);
	}

	/// <summary>
	/// Rebuilds from the data already held and resumes the previous countdown.
	/// </summary>
	private void OnRefreshFail(MiniJson.JsonValue jsonData)
    {
		this.RefreshData();
		this.RefreshUI(null);
		this.UpdateState(State.Timing);
	}
	
	public void Update()
    {
		this.UpdateTime();
	}

	private void UpdateTime()
    {
		if (this.state_ != State.Timing)
			return;

		// At zero or below, RequestStore switches the state to Refresh, so only one request goes
		// out until a reply arrives.
		long remainTime = this.nextRefreshTime_ - GameManager.GetInstance().GetCurrentTime();
		if (remainTime <= 0) {
			this.RequestStore();
		} else {
			TimeSpan ts = TimeSpan.FromSeconds(remainTime);
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_store_refresh_time_notify"), ts.ToString()), this.timeLabelTrans);
		}
	}

	private void UpdateState(State state)
    {
		this.state_ = state;
	}

	private void RequestStore()
    {
		this.UpdateState(State.Refresh);

		this.loadCommand_ = new SocketNetCommand(this, 22500, this.RequestStoreSuccess, this.RequestStoreFail);
		this.loadCommand_.UseSign();
		
		if (this.fGpid_ != null)
			this.loadCommand_.AddField("fGpId", this.fGpid_);
		
		SocketManager.GetInstance().Send(this.loadCommand_);

		
	}

	private void RequestStoreSuccess(MiniJson.JsonValue jsonData)
    {
		this.LoadStoreDatas(jsonData);
        StoreManager.GetInstance().Load(jsonData); 
		this.RefreshData();
        this.RefreshMsgData();

        nextRefreshTime_ = refreshTime_ + GameManager.GetInstance().GetCurrentTime();

		this.UpdateState(State.Timing);
		timeLabelTrans.gameObject.SetActive(true);
	}

	/// <summary>
	/// Resumes Timing with the old nextRefreshTime_; if that time has already passed, the next
	/// Update sends another request.
	/// </summary>
	private void RequestStoreFail(MiniJson.JsonValue jsonData)
    {
		this.RefreshData();
        this.RefreshMsgData();
		this.UpdateState(State.Timing);
	}
	
	/// <summary>
	/// Ends every old item controller before creating new ones; RefreshUI is passed to each new
	/// item as its callback.
	/// </summary>
	private void RefreshData()
    {
		foreach (StoreListItemController itemController in this.items_)
			itemController.End();
		
		this.items_.Clear();
		
		List<StoreItem> items = this.itemsData_;
		
		foreach (StoreItem item in items)
			this.items_.Add(StoreListItemController.Create(item, this.RefreshUI, this));

		this.uiStoreTable.Reposition();
	}

    /// <summary>
    /// Rebuilds the trade message rows from StoreManager's list, which Load filled from the last
    /// reply.
    /// </summary>
    private void RefreshMsgData()
    {
        foreach (StoreTradeListItemController itemController in this.tradeItems_)
            itemController.End();

        this.tradeItems_.Clear();

        List<StoreTradeInfo> items = StoreManager.GetInstance().GetMsgs();

        Debug.Log("data" + items.Count);

        foreach (StoreTradeInfo item in items)
            this.tradeItems_.Add(StoreTradeListItemController.Create(this.preStoreInfoItem, item, this.uiTradeTable.gameObject));

        this.uiTradeTable.Reposition();
    }
	
	/// <summary>
	/// Also rebuilds the trade message list, so each call recreates those rows.
	/// </summary>
	public void RefreshUI(ListItemController itemController)
    {
		NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetCoin().ToString(), this.totalCoinLabelTrans);
		NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetMoney().ToString(), this.totalMoneyLabelTrans);
        this.RefreshMsgData();
    }
	
	public bool IsFriendStore()
    {
		return this.fGpid_ != null;
	}

	public GameObject GetStoreTableObj()
    {
		return this.uiStoreTable.gameObject;
	}

	public string GetFriendId()
    {
		return this.fGpid_;
	}

	/// <summary>
	/// Marks the pending load command as destroyed when the tab becomes inactive.
	/// </summary>
	public override void Unactive()
    {
		if (this.loadCommand_ != null)
			this.loadCommand_.SetDestroy(true);
	}
}
