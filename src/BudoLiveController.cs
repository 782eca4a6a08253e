/*
 * Shows a tab with live betting statistics, a countdown to the next match and a scrolling list of
 * bet rows built from a server reply. Awake hooks the tab's NextFrame and ActiveTab events.
 * NextFrame hides the countdown and failed rows and sends request 24012. The reply fills the
 * counters and three timestamps, and caches the betInfo list in BudoManager before the grid is
 * rebuilt from that cache. Update then compares the timestamps with GameManager's current time
 * every frame to pick which countdown or failed count is visible, and tells every row when a phase
 * ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BudoLiveController : MonoBehaviour {

	// 下一场比赛
	public LanguageBudoTextPair nextGameTimeTxt;
	// 统计...
	public LanguageBudoTextPair totalBetTxt = null;
	public LanguageBudoTextPair successBetTxt = null;
	// 报名...
	public LanguageBudoTextPair beginBetTimeTxt;
	// 押注...
	public LanguageBudoTextPair endBetTimeTxt;
	// 0
	public UILabel totalBetNum;
	// 0
	public UILabel successBetNum;
	// 统计信息 layout
	public WidgetsSequence totalSeq;
	public WidgetsSequence successSeq;
	// 失败注数
	public LanguageBudoTextPair failedBetTxt;
	public UILabel failedBetNum;
	public WidgetsSequence failedSeq;
	// Scroller
	public UIInfiniteScroller scroller;
	public UISprite nullSprite;

	private List<LiveListItemController> liveItems_ = new List<LiveListItemController> ();

	public UIGrid uiGrid;

	private TabItemController root_;

	private int totalBet = 0;
	private int failedBet = 0;

	/// <summary>
	/// These are in the same seconds as GameManager.GetCurrentTime, since their differences go to
	/// TimeSpan.FromSeconds; -1 marks a countdown that has not been loaded or has already run out.
	/// </summary>
	private long nextStartTime_ = -1;
	private long beginBetTime_ = -1;
	private long endBetTime_ = -1;

	void Awake() {
		root_ = gameObject.GetComponent<TabItemController>();
		root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
		root_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
	}

	/// <summary>
	/// The rows start hidden so that Update can reveal the right one for the phase once the reply
	/// has arrived.
	/// </summary>
	public void NextFrame(GameObject go) {                                                      
		beginBetTimeTxt.Active(false);
		endBetTimeTxt.Active(false);
		failedBetTxt.Active(false);
		failedBetNum.gameObject.SetActive(false);
		LiveRequest();
	}

	void ActiveTab(GameObject go) {
		beginBetTimeTxt.Active(false);
		endBetTimeTxt.Active(false);
		failedBetTxt.Active(false);
		failedBetNum.gameObject.SetActive(false);
		foreach(var item in liveItems_) {
			item.End();
		}
		liveItems_.Clear();
	}

	private MiniJson.JsonValue tempJson = null;

	#region 竞技场直播请求
	void LiveRequest() {
		SocketNetCommand command = new SocketNetCommand(this, (short)24012, 
		                                                new CSharpCallbackFun(RequestSuccess));
		command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(command);
	}

	void RequestSuccess(MiniJson.JsonValue jsonData) {
		// refresh lan
		totalBetTxt.Refresh();
		successBetTxt.Refresh();

		totalBet = jsonData.Get("betTotalCount").GetInt();
		totalBetNum.text = totalBet.ToString();
		successBetNum.text = jsonData.Get("betWinCount").GetInt().ToString();
		totalSeq.Refresh();
		successSeq.Refresh();

		failedBet = jsonData.Get("betFailCount").GetInt();
		nextStartTime_ = jsonData.Get("nextStartTime").GetLong();
		// A zero start time shows the localized not_available text; Update only counts down
		// positive values, so the label then keeps that text.
		if (nextStartTime_ == 0) {
			nextGameTimeTxt.Refresh(LanguageManager.GetInstance().GetText(LanguageBudoKey.not_available.ToString()));
		}

		beginBetTime_ = jsonData.Get("beginBetTime").GetLong();
		endBetTime_ = jsonData.Get("endBetTime").GetLong();

		var json = jsonData.Get("betInfo");
		BudoManager.GetInstance().SetTempJson(json);

		RefreshGrid(json);
	}

	/// <summary>
	/// The list is read from BudoManager's cache, which RequestSuccess fills just before calling
	/// this. That cache is also the object ChangeBetLiveJson and ChangeRewardLiveJson edit, so rows
	/// built later see those edits. Old children are destroyed first, and an empty list shows the
	/// no-data panel instead of setting up the scroller.
	/// </summary>
	void RefreshGrid(MiniJson.JsonValue json) {
		tempJson = BudoManager.GetInstance().GetTempLiveJson();

		foreach(Transform child in scroller.transform) {
			UnityEngine.Object.Destroy(child.gameObject);
		}

		if ( tempJson.GetLength() == 0 ) {
			root_.AddNoDataPanel();
			return;
		}

		root_.RemoveNoDataPanel();
		scroller.total = tempJson.GetLength();
		scroller.onAddItemEventHandler = delegate(GameObject sender, int index) {
			if ( index >= scroller.total ) return;
			var itemController = sender.GetComponent<LiveListItemController>();
			// Rows run in reverse. With 5 entries, scroller index 0 shows entry 4 and index 4
			// shows entry 0, and the entry's own array position is passed along with it.
			itemController.Init(tempJson.Get(tempJson.GetLength() - 1 - index), RefreshTotalBet, 
			                    tempJson.GetLength() - 1 - index);
			return;
		};

		scroller.Reposition();
		return;
	}

	/// <summary>
	/// Every row gets this as a callback; it adds one to the shown total locally without asking the
	/// server again.
	/// </summary>
	public void RefreshTotalBet(GameObject go) {
		// 刷新总投注数
		totalBet++;
		totalBetNum.text = totalBet.ToString();
		totalSeq.Refresh();
	}
	#endregion

	void Update() {
		// 刷新下一场比赛的时间
		if ( nextStartTime_ > 0 ) {
			RefreshStartTime();
		}

		// 场次结束，开始刷新报名按钮的状态
		if ( beginBetTime_ - GameManager.GetInstance().GetCurrentTime() < 0 && endBetTime_ - GameManager.GetInstance().GetCurrentTime() < 0 ) {
			// Both sign-up and betting are over, so the failed count is filled in once and both
			// countdowns are hidden. Before any reply, both times are -1, so this branch applies
			// then too.
			if ( failedBetNum.gameObject.activeSelf == false ) {
				failedBetNum.gameObject.SetActive(true);
				failedBetTxt.Active(true);
				failedBetNum.text = failedBet.ToString();
				failedBetTxt.Refresh();
				failedSeq.Refresh();
			}
			if ( endBetTimeTxt.GetActive() == true ) 
				endBetTimeTxt.Active(false);
			if ( beginBetTimeTxt.GetActive() == true )
				beginBetTimeTxt.Active(false);
		}
			

		// 还在报名期间
		if ( beginBetTime_ - GameManager.GetInstance().GetCurrentTime() >= 0 || beginBetTimeTxt.GetActive() == true ) {
			// The label check keeps this running one frame past the sign-up time, so
			// RefreshBeginBet can hide the label and notify the rows.
			RefreshBeginBet();
		}

		// 到了押注期间
		if ( (beginBetTime_ - GameManager.GetInstance().GetCurrentTime()) < 0 ) {
			// 押注到一半
			if ( endBetTime_ - GameManager.GetInstance().GetCurrentTime() >= 0 || beginBetTimeTxt.GetActive() == true || failedBetTxt.GetActive() == true ) {
				// Example with begin 1000, end 1600 and now 1200: the sign-up branch above runs
				// once more to clear its label, then this shows 00:06:40 left.
				RefreshEndBet();
			}
		}
	}

	// 刷新下一场比赛开始时间
	void RefreshStartTime() {
		// Example: 3725 seconds left formats as 01:02:05. At zero, the time is set to -1 so
		// ticking stops, and the data is requested again.
		TimeSpan ts = TimeSpan.FromSeconds(nextStartTime_ - GameManager.GetInstance().GetCurrentTime());

		if ( nextStartTime_ - GameManager.GetInstance().GetCurrentTime() <= 0 ) {
			nextStartTime_ = -1;
			LiveRequest();
		} else {
			nextGameTimeTxt.Refresh(ts.ToString());
		}
	}

	void RefreshBeginBet() {
		TimeSpan ts = TimeSpan.FromSeconds(beginBetTime_ - GameManager.GetInstance().GetCurrentTime());

		// At expiry the time becomes -1, the label hides and every row under the scroller is told
		// sign-up ended. Before that, the label shows the time left and the failed row stays
		// hidden.
		if ( beginBetTime_ - GameManager.GetInstance().GetCurrentTime() <= 0 ) {
			beginBetTime_ = -1;
			beginBetTimeTxt.Active(false);
			foreach(Transform child in scroller.transform) {
				child.gameObject.GetComponent<LiveListItemController>().RefreshBeginBet();
			}
		} else {
			if ( beginBetTimeTxt.GetActive() == false ) {
				beginBetTimeTxt.Active(true);
			}
			if ( failedBetNum.gameObject.activeSelf ) {
				failedBetNum.gameObject.SetActive(false);
				failedBetTxt.Active(false);
			}
			beginBetTimeTxt.Refresh(ts.ToString());
		}
	}

	void RefreshEndBet() {
		TimeSpan ts = TimeSpan.FromSeconds(endBetTime_ - GameManager.GetInstance().GetCurrentTime());

		// At expiry the rows get RefreshEndBet and the failed count is shown. While betting is
		// open, every row gets RefreshEndBetElse each frame and only the betting countdown is
		// visible.
		if ( endBetTime_ - GameManager.GetInstance().GetCurrentTime() <= 0 ) {
			endBetTime_ = -1;
			endBetTimeTxt.Active(false);
			foreach(Transform child in scroller.transform) {
				child.gameObject.GetComponent<LiveListItemController>().RefreshEndBet();
			}
			if ( failedBetNum.gameObject.activeSelf == false ) {
				failedBetNum.gameObject.SetActive(true);
				failedBetTxt.Active(true);
				failedBetNum.text = failedBet.ToString();
				failedBetTxt.Refresh();
				failedSeq.Refresh();
			}
		} else {
			foreach(Transform child in scroller.transform) {
				child.gameObject.GetComponent<LiveListItemController>().RefreshEndBetElse();
			}
			if ( endBetTimeTxt.GetActive() == false ) {
				endBetTimeTxt.Active(true);
			}
			if ( beginBetTimeTxt.GetActive() == true ) {
				beginBetTimeTxt.Active(false);
			}
			if ( failedBetNum.gameObject.activeSelf ) {
				failedBetNum.gameObject.SetActive(false);
				failedBetTxt.Active(false);
			}
			endBetTimeTxt.Refresh(ts.ToString());
		}
	}
}
