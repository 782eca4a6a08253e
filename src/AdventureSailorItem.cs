/*
 * Drives one adventure slot in the maze screen: it shows whether the slot is locked, empty,
 * holding a chosen sailor, counting down, or finished, and it sends the server commands that
 * start, cancel or collect an adventure. Init runs SetState, which derives the countdown flag and
 * curState_ from sailorInfo_ and the VIP level, then lets SetCurItemState switch the child objects
 * and labels to match. Picking a sailor goes through AdventureSailorListController, which hands
 * the choice back to SetSendSailor. Each server reply updates sailorInfo_ through SetSailorData,
 * and Update polls the end time so that an expired countdown requests its reward once.
 */
using UnityEngine;
using MiniJson;

public class AdventureSailorItem : MonoBehaviour
{
	public GameObject addSailorObj;
	public GameObject lockObj;
	public GameObject iconObj;
	public GameObject adventureOverObj;
	public GameObject TimeObj;
	public Transform iconTrans;
	public Transform lbAdventure;
	public Transform sailorNameTrans;
	public Transform sailorIcon;
	public Transform sailorLevelTrans;
	public Transform timeTrans;
	
	/// <summary>
	/// Slot number; it is sent to the server as the risk slot, and slot 3 is the one gated by VIP
	/// level.
	/// </summary>
	public int index_; //index
	public SailorInfo sailorInfo_;
	public AdventureState curState_;	
	/// <summary>
	/// Label tints for the action text; SetCurItemState reads entries 0, 1 and 2, so the array
	/// needs at least three colors.
	/// </summary>
	public Color[] labelColors;
	/// <summary>
	/// Set while sailorInfo_ has an end time in the future; Update only counts down and only
	/// triggers the reward request while it is true.
	/// </summary>
	private bool isShowTime_;
	private SystemDelegate.VoidDelegate callBack_;
	private SystemDelegate.VoidDelegate logCallBack_;
	
	private static string GUI_PATH = "Maze/Prefabs/AdventureSailor";
	public static AdventureSailorItem Create(SailorInfo info, int index)
	{
		// Loads the prefab from Resources and takes its component, so the prefab must carry an
		// AdventureSailorItem.
		GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		AdventureSailorItem adventuerItem = obj.GetComponent<AdventureSailorItem>();
		adventuerItem.Init(info, index);
		return adventuerItem;
	}
	
	public void Init(SailorInfo info, int index)
	{
		sailorInfo_ = info;
		index_ = index;
		SetState();
	}
	
	public void SetCallBack(SystemDelegate.VoidDelegate callBack)
	{
		callBack_ = callBack;
	}
	
	public void SetLogBack(SystemDelegate.VoidDelegate logCallBack)
	{
		logCallBack_ = logCallBack;
	}
	
	//倒计时显示
	void Update()
	{
		// Each frame this refreshes the label from the remaining seconds. When time runs out it
		// sends the reward request and clears the flag in the same frame, so the request is sent
		// once rather than every frame.
		if(null == sailorInfo_)
		{
			return;
		}		
		if(!isShowTime_)
		{
			return;
		}		
		long currentTime = GameManager.GetInstance().GetCurrentTime();
		long leftTime = sailorInfo_.GetRiskEndTime() - currentTime;
		if(leftTime <= 0)
		{
			RequestReward();
			isShowTime_ = false;
		}
		else
		{
			// Builds H:MM:SS with zero-padded minutes and seconds, e.g. 3725 seconds gives 1 h 2 m
			// 5 s and the text "1:02:05".
			System.TimeSpan TS = System.TimeSpan.FromSeconds(leftTime);			
			string timeStr = TS.Hours.ToString();
			if(TS.Minutes < 10)
			{
				timeStr += ":" + "0" + TS.Minutes;
			}
			else
			{
				timeStr += ":" + TS.Minutes;
			}
			
			if (TS.Seconds < 10)
			{
				timeStr += ":" + "0" + TS.Seconds;
			}
			else
			{
				timeStr += ":" + TS.Seconds;
			}
			
			NGUIUtility.SetLabelText(timeStr,timeTrans);
		}
	}
	
	//设置探险状态
	private void SetState()
	{
		//设置是否显示倒计时
		SetIsShowTime();
		//设置状态
		SetCurState();
		//状态设置，显示
		SetCurItemState();
	}
	
	//设置是否显示时间
	private void SetIsShowTime()
	{
		// Only turns the flag on; with a sailor whose end time has passed, the flag keeps whatever
		// value it already had.
		if(null == sailorInfo_)
		{
			isShowTime_ = false;
		}
		else
		{
			if(sailorInfo_.GetRiskEndTime() - GameManager.GetInstance().GetCurrentTime() > 0)
			{
				isShowTime_ = true;
			}
		}
	}
	
	//设置该item当前状态
	private void SetCurState()
	{
		// The lock test comes first, so slot 3 stays locked below VIP level 3 even if a sailor is
		// assigned to it.
		if(3 == index_ && PlayerInfo.GetInstance().GetVipLevel() < 3)
		{
			curState_ = AdventureState.Lock;
			return;
		}
		if(null == sailorInfo_)
		{
			curState_ = AdventureState.AddSailor;
		}
		else
		{
			// A sailor that is not risking leaves the slot open (AddSailor); a risking one is
			// either counting down or finished, depending on IsAdventureOver.
			if(sailorInfo_.GetIsRisking())
			{
				if(sailorInfo_.IsAdventureOver())
				{
					curState_ = AdventureState.OverAdventure;
				}
				else
				{
					curState_ = AdventureState.StartAdventure;
				}
			}
			else
			{
				curState_ = AdventureState.AddSailor;
			}
		}
	}
	
	//设置此时状态
	public void SetCurItemState()
	{
		// Each case sets all five child objects, so whatever the previous state was, exactly one
		// layout is visible. SailorAddOver and StartAdventure read sailorInfo_, so they need a
		// sailor set; the name color is indexed by the sailor's star value.
		switch(curState_)
		{
			case AdventureState.AddSailor:
				NGUITools.SetActive(addSailorObj.gameObject,true);
				NGUITools.SetActive(lockObj.gameObject,false);
				NGUITools.SetActive(iconObj.gameObject,false);
				NGUITools.SetActive(adventureOverObj.gameObject,false);
				NGUITools.SetActive(TimeObj.gameObject,false);
				
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_choose_sailor"), lbAdventure);
				NGUIUtility.SetLabelColor(labelColors[0], lbAdventure);
				break;
			case AdventureState.SailorAddOver:
				NGUITools.SetActive(addSailorObj.gameObject,false);
				NGUITools.SetActive(lockObj.gameObject,false);
				NGUITools.SetActive(iconObj.gameObject,true);
				NGUITools.SetActive(adventureOverObj.gameObject,false);
				NGUITools.SetActive(TimeObj.gameObject,false);
				
				NGUIUtility.SetSprite(sailorInfo_.GetIconImage(), iconTrans);
				NGUIUtility.SetLabelText(sailorInfo_.GetLevel().ToString(), sailorLevelTrans);
				NGUIUtility.SetLabelText(sailorInfo_.GetLocalName(),sailorNameTrans);
				NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[sailorInfo_.GetStar()],sailorNameTrans);
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_start_adventure"), lbAdventure);
				NGUIUtility.SetLabelColor(labelColors[2], lbAdventure);				
				break;
			case AdventureState.StartAdventure:
				NGUITools.SetActive(addSailorObj.gameObject,false);
				NGUITools.SetActive(lockObj.gameObject,false);
				NGUITools.SetActive(iconObj.gameObject,true);
				NGUITools.SetActive(adventureOverObj.gameObject,false);
				NGUITools.SetActive(TimeObj.gameObject,true);
				
				NGUIUtility.SetSprite(sailorInfo_.GetIconImage(), iconTrans);
				NGUIUtility.SetLabelText(sailorInfo_.GetLevel().ToString(), sailorLevelTrans);
				NGUIUtility.SetLabelText(sailorInfo_.GetLocalName(),sailorNameTrans);
				NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[sailorInfo_.GetStar()],sailorNameTrans);
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_cancle_adventure"), lbAdventure);
				NGUIUtility.SetLabelColor(labelColors[1], lbAdventure);
				break;
			case AdventureState.OverAdventure:
				NGUITools.SetActive(addSailorObj.gameObject,false);
				NGUITools.SetActive(lockObj.gameObject,false);
				NGUITools.SetActive(iconObj.gameObject,false);
				NGUITools.SetActive(adventureOverObj.gameObject,true);
				NGUITools.SetActive(TimeObj.gameObject,false);
				
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_over_adventure"), lbAdventure);
				NGUIUtility.SetLabelColor(labelColors[2], lbAdventure);
				break;
			case AdventureState.Lock:
				NGUITools.SetActive(addSailorObj.gameObject,false);
				NGUITools.SetActive(lockObj.gameObject,true);
				NGUITools.SetActive(iconObj.gameObject,false);
				NGUITools.SetActive(adventureOverObj.gameObject,false);
				NGUITools.SetActive(TimeObj.gameObject,false);
				
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_get_lock"), lbAdventure);
				NGUIUtility.SetLabelColor(labelColors[0], lbAdventure);
				break;
		}
	}
	
	//头像点击事件
	public void IconClick()
	{
		// Tapping the portrait only chooses a sailor or collects a finished adventure. While an
		// adventure is running it does nothing, unlike Adventure, which cancels it.
		if(AdventureState.Lock == curState_)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_unlock_condition"));
			return;
		}
		switch(curState_)
		{
				case AdventureState.AddSailor:
					AddSailor();
					break;
				case AdventureState.SailorAddOver:
					AddSailor();
					break;
				case AdventureState.StartAdventure:
					break;
				case AdventureState.OverAdventure:
					AdventureOver();
					break;
		}
	}
	
	//添加船员
	public void AddSailor()
	{		
		// Stops early with a tip when AdventureManager reports no sailors that can go, so the list
		// panel is never opened empty.
		if(AdventureManager.GetInstance().GetCanAdventureSaiLors(sailorInfo_).Count <= 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_not_has_sailor_adventure"));
			return;
		}
		
		
		// The list panel calls SetSendSailor with the chosen sailor and then closes itself.
		AdventureSailorListController.Create(sailorInfo_, SetSendSailor);
	}	
	
	private void SetSendSailor(SailorInfo sailorInfo)
	{		
		// Marks the chosen sailor with this slot locally and registers the item with
		// AdventureManager. Nothing is sent to the server until StartAdventure is confirmed.
		sailorInfo_ = sailorInfo;
		sailorInfo_.SetRiskSlot(index_);
		curState_ = AdventureState.SailorAddOver;
		SetCurItemState();
		//记录选择的船员
		AdventureManager.GetInstance().AddSelectSailor(index_, this);
	}
	
	
	/// <summary>
	/// Main button handler: choose a sailor, start, cancel, or collect, depending on curState_.
	/// </summary>
	public void Adventure()
	{
		if(AdventureState.Lock == curState_)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_unlock_condition"));
			return;
		}
		switch(curState_)
		{
				case AdventureState.AddSailor:
					AddSailor();
					break;
				case AdventureState.SailorAddOver:
					StartAdventure();
					break;
				case AdventureState.StartAdventure:
					CancleAdventure();
					break;
				case AdventureState.OverAdventure:
					AdventureOver();
					break;
		}
	}
	
	//开始探险
	private void StartAdventure()
	{				
		// The request is sent only from the confirm callback; the dialog text is filled with the
		// configured point cost of starting.
		ConfirmDlg confirmDlg = ConfirmDlg.CreateHtmlConfirm(delegate
		{
			SocketNetCommand nsCommand = new SocketNetCommand(31000, OnStartAdventureSuccess, OnStartAdventureFail);
			nsCommand.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
			nsCommand.AddField("sailorId", sailorInfo_.GetID());
			nsCommand.AddField("riskSlot", index_);
			SocketManager.GetInstance().Send(nsCommand);			
		},null,string.Format(LanguageManager.GetInstance().GetText("dialog_spend_pp_adventure"), GlobalConfigManager.RiskStartCostPp), true);
		confirmDlg.SetIsHideMaskLayer(false);		
	}
	
	private void OnStartAdventureSuccess(JsonValue jsonData)
	{
		// The state is switched before SetSailorData runs. SetSailorData then turns on the
		// countdown from the server's end time, so the timer appears along with the StartAdventure
		// layout.
		curState_ = AdventureState.StartAdventure;
		SetCurItemState();
		NetUtility.ProcessCurrency(jsonData, true);
		SetSailorData(jsonData);
		AdventureManager.GetInstance().SetAvailCount(jsonData.Get("availCount").GetInt());
		AdventureManager.GetInstance().AddAdventureSailor(sailorInfo_);
		PlayerManager.GetInstance().CalSkillLevel();
		if(null != callBack_)
		{
			callBack_();
		}
	}	
	
	/// <summary>
	/// Each known status code maps to its own tip; other codes show nothing and leave the slot in
	/// its current state.
	/// </summary>
	private void OnStartAdventureFail(JsonValue jsonData)
	{
		int errorCode = NetUtility.GetStatusCode(jsonData);
		if(errorCode == 6000) //该船员已在探险中
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("adventure_already_in"));
		}
		if(errorCode == 6001) //该航位只能停泊口号位数的的船
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("adventure_just_lose_can"));
		}
		if(errorCode == 6002) //探险船数量大于航位配置数量
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("adventure_sailor_than_slot"));
		}
		if(errorCode == 6003) //该航位已经被使用
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("adventure_had_sailor_in_slot"));
		}
		if(errorCode == 6005) //可探险次数不够
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("adventure_not_enough_availcount"));
		}
	}
	
	private void CancleAdventure()
	{				
		ConfirmDlg confirmDlg = ConfirmDlg.CreateConfirm(delegate
		{
			SocketNetCommand nsCommand = new SocketNetCommand(31001, OnCancleAdventureSuccess, OnCancleAdventureFail);
			nsCommand.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
			nsCommand.AddField("sailorId", sailorInfo_.GetID());
			SocketManager.GetInstance().Send(nsCommand);			
		},null,LanguageManager.GetInstance().GetText("dialog_cancle_adventure_not_reward"), true);
		confirmDlg.SetIsHideMaskLayer(false);	
	}
	
	/// <summary>
	/// The slot must be read from sailorInfo_ before SetSailorData overwrites it with the server's
	/// value. sailorInfo_ is cleared only at the end, because SetSailorData still writes through
	/// it.
	/// </summary>
	private void OnCancleAdventureSuccess(JsonValue jsonData)
	{
		//把mark记录的去掉
		AdventureManager.GetInstance().RemoveSelectSailor(sailorInfo_.GetRiskSlot());		
		//掉船员管理器中的计数
		AdventureManager.GetInstance().RemoveAdventureSailor(sailorInfo_);
		//显示状态变为可以探险的
		curState_ = AdventureState.AddSailor;
		SetCurItemState();
		NetUtility.ProcessCurrency(jsonData, true);
		SetSailorData(jsonData);		
		sailorInfo_ = null;
	}
	
	private void OnCancleAdventureFail(JsonValue jsonData)
	{
		int errorCode = NetUtility.GetStatusCode(jsonData);
		if(errorCode == 6004)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("adventure_not_enough_availcount"));
		}
	}
	
	//探险结束
	public void AdventureOver()
	{
		// Sent without a confirmation dialog. It is reached from the expired countdown, from the
		// confirmed speed-up, and from the button or portrait once the adventure is over, and all
		// of them share OnSpeedUpSuccess and OnSpeedUpFail.
		SocketNetCommand nsCommand = new SocketNetCommand(31002, OnSpeedUpSuccess, OnSpeedUpFail);
		nsCommand.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		nsCommand.AddField("sailorId", sailorInfo_.GetID());
		SocketManager.GetInstance().Send(nsCommand);
	}
	
	//计算钻石数
	private int calculateMoney()
	{
		// Remaining seconds divided by seconds per diamond, rounded up. For example, 125 seconds
		// left at 60 seconds per diamond costs ceil(2.08) = 3.
		long dtValue = sailorInfo_.GetRiskEndTime() - GameManager.GetInstance().GetCurrentTime();
		int endTimeMoney = (int)Mathf.Ceil((float)dtValue / (float)GlobalConfigManager.RiskSecondsPerDiamond);
		return endTimeMoney;
	}
	
	//加速
	public void SpeedUpAdventure()
	{				
		ConfirmDlg confirmDlg = ConfirmDlg.CreateHtmlConfirm(delegate
		{
			AdventureOver();			
		},null,string.Format(LanguageManager.GetInstance().GetText("dialog_spend_finish_adventure"),calculateMoney()), true);
		confirmDlg.SetIsHideMaskLayer(false);
	}
	
	/// <summary>
	/// Same cleanup as a cancel: the slot mark is read before SetSailorData rewrites it, and
	/// sailorInfo_ is nulled last. After that the log callback is notified.
	/// </summary>
	private void OnSpeedUpSuccess(JsonValue jsonData)
	{
		//把mark记录的去掉
		AdventureManager.GetInstance().RemoveSelectSailor(sailorInfo_.GetRiskSlot());		
		//掉船员管理器中的计数
		AdventureManager.GetInstance().RemoveAdventureSailor(sailorInfo_);	
		//显示状态变为可以探险的
		curState_ = AdventureState.AddSailor;
		SetCurItemState();
		NetUtility.ProcessCurrency(jsonData, true);
		SetSailorData(jsonData);	
		sailorInfo_ = null;
		if(null != logCallBack_)
		{
			logCallBack_();
		}
	}
	
	private void OnSpeedUpFail (JsonValue jsonData)
	{
		// On failure the slot rebuilds its flag, state and layout from the sailor data it still
		// holds.
		SetState();
	}
	
	//请求奖励
	private void RequestReward()
	{		
		AdventureOver();
	}
	
	private void SetSailorData(JsonValue jsonData)
	{
		// Copies the risk fields from the server reply into the shared SailorInfo and then sets
		// the countdown flag from the new end time. In both directions, so a past end time also
		// stops the timer.
		sailorInfo_.SetIsRisking(jsonData.Get("isRisking").GetInt() > 0 ? true : false);
		sailorInfo_.SetRiskEndTime(jsonData.Get("riskEndTime").GetLong());
		sailorInfo_.SetRiskSlot(jsonData.Get("riskSlot").GetInt());
		//该船员处于探险状态
		if(sailorInfo_.GetRiskEndTime() - GameManager.GetInstance().GetCurrentTime() > 0)
		{
			isShowTime_ = true;
		}
		else
		{
			isShowTime_ = false;
		}
	}
}
