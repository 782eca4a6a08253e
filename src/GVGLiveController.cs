/*
 * Drives a tab listing live GVG matches with bet counters and countdowns. Each NextFrame event
 * from the TabItemController sends request 25005. RequestSuccess then fills the total, win and
 * fail counts, stores three server timestamps and hands betInfo to GVGManager. RefreshGrid
 * rebuilds the scroller from GVGManager's cached live list. Update runs every frame and compares
 * the timestamps with GameManager's current time. From that it switches between the begin-bet
 * countdown, end-bet countdown and failed-count display, and tells each list row to show or hide
 * its bet buttons.
 */
using UnityEngine;
using MiniJson;
using System.Collections.Generic;
using System;

public class GVGLiveController : MonoBehaviour {

	public LanguageGVGTextPair nextGameTimeTxt;
	public LanguageGVGTextPair totalBetTxt;
	public LanguageGVGTextPair successBetTxt;
	public LanguageGVGTextPair failedBetTxt;
	public LanguageGVGTextPair beginBetTimeTxt;
	public LanguageGVGTextPair endBetTimeTxt;
	public UILabel totalBetNum;
	public UILabel successBetNum;
	public UILabel failedBetNum;
	public WidgetsSequence totalSeq;
	public WidgetsSequence successSeq;
	public WidgetsSequence failedSeq;
	public UIInfiniteScroller scroller;

	private TabItemController root_;
	private List<GVGLiveItemController> liveItems_ = new List<GVGLiveItemController> ();
	/// <summary>
	/// Server timestamps compared with GameManager's current time; differences go through
	/// TimeSpan.FromSeconds, so they are treated as seconds. A value of -1 lies in the past, so
	/// Update treats that phase as over.
	/// </summary>
	private long nextStartTime_ = -1;
	private long beginBetTime_ = -1;
	private long endBetTime_ = -1;
	/// <summary>
	/// Kept as a field so RefreshTotalBet can add one after a bet without a new request.
	/// </summary>
	private int totalBet;
	private int failedBet;
	/// <summary>
	/// Captured by the scroller callback, so rows built later still read the list cached by
	/// GVGManager.
	/// </summary>
	private MiniJson.JsonValue tempJson;

	void Awake () {
		root_ = gameObject.GetComponent<TabItemController> ();
		// Both listeners are keyed by this component's instance id.
		root_.AddEventListener ("NextFrame", NextFrame,GetInstanceID().ToString());
		root_.AddEventListener ("ActiveTab", ActiveTab,GetInstanceID().ToString());
	}

	public void NextFrame(GameObject go) {
		// Hides all phase displays before requesting; Update shows whichever one matches the
		// current time once the response sets the timestamps.
		beginBetTimeTxt.Active (false);
		endBetTimeTxt.Active (false);
		failedBetTxt.Active (false);
		failedBetNum.gameObject.SetActive (false);
		LiveRequest ();
	}

	private void ActiveTab(GameObject go) {
		beginBetTimeTxt.Active (false);
		endBetTimeTxt.Active (false);
		failedBetTxt.Active (false);
		failedBetNum.gameObject.SetActive (false);
		// Destroys the rows held in liveItems_ and empties the list when the tab is activated.
		foreach (GVGLiveItemController itemCon in liveItems_) {
			itemCon.End();
		}
		liveItems_.Clear ();
	}

	private void LiveRequest() {
		SocketNetCommand cmd = new SocketNetCommand (this, (short)25005,
		                                             new CSharpCallbackFun (new SystemDelegate.NetDelegate (RequestSuccess)),
		                                             new CSharpCallbackFun (new SystemDelegate.NetDelegate (RequestFailed)));
		
		SocketManager.GetInstance().Send(cmd);
	}

	private void RequestSuccess(MiniJson.JsonValue jsonData) {
		Debug.Log ("gvg_live: " + MiniJson.JsonUtility.ToString (jsonData));
		totalBetTxt.Refresh ();
		successBetTxt.Refresh ();
		totalBet = jsonData.Get ("betTotalCount").GetInt ();
		totalBetNum.text = totalBet.ToString ();
		successBetNum.text = jsonData.Get ("betWinCount").GetInt ().ToString ();
		totalSeq.Refresh ();
		successSeq.Refresh ();
		failedBet = jsonData.Get ("betFailCount").GetInt ();
		nextStartTime_ = jsonData.Get ("nextStartTime").GetLong ();
		// Zero means no next game. The text is set once here, and the countdown in Update stays
		// off because it runs only while the value is above zero.
		if (nextStartTime_ == 0) {
			nextGameTimeTxt.Refresh(LanguageManager.GetInstance().GetText(LanguageBudoKey.not_available.ToString()));
		}
		beginBetTime_ = jsonData.Get ("beginBetTime").GetLong ();
		endBetTime_ = jsonData.Get ("endBetTime").GetLong ();
		MiniJson.JsonValue betInfo = jsonData.Get ("betInfo");
		// RefreshGrid reads the list back from GVGManager, the same store that rows later update
		// through ChangeBetLiveJson and ChangeRewardLiveJson.
		GVGManager.GetInstance ().SetTempJson (betInfo);
		RefreshGrid (betInfo);
	}

	private void RequestFailed(MiniJson.JsonValue json){
		int statusCode = NetUtility.GetStatusCode (json);
		// Only status 3904 shows a tip; other failures leave the tab unchanged.
		if (statusCode == 3904) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_no_society.ToString()));
		}
	}

	private void RefreshGrid(MiniJson.JsonValue json) {
		tempJson = GVGManager.GetInstance ().GetTempLiveJson ();
		//刷新 要创建预制物 注意删除
		foreach (Transform child in scroller.transform) {
			// Destroy is deferred to the end of the frame, so the old rows are removed after this
			// refresh finishes.
			GameObject.Destroy(child.gameObject);
		}
		if (tempJson.GetLength() == 0) {
			root_.AddNoDataPanel();
		} else{
			root_.RemoveNoDataPanel();
			scroller.total = tempJson.GetLength();
			// Rows are filled in reverse: with 5 entries, scroller index 0 gets entry 4, so the
			// last entry appears first. The same reversed index is passed so a row can update its
			// own entry in GVGManager.
			scroller.onAddItemEventHandler = delegate(GameObject sender, int index){
				if (index >= scroller.total)  return;
				GVGLiveItemController itemCon = sender.GetComponent<GVGLiveItemController>();
				itemCon.Init (tempJson.Get(tempJson.GetLength() - 1 - index), RefreshTotalBet, tempJson.GetLength() - 1 - index);
			};
			scroller.Reposition ();
		}
	}

	/// <summary>
	/// Passed to every row as its bet callback; a successful bet raises the total locally.
	/// </summary>
	public void RefreshTotalBet(GameObject go) {
		totalBet = totalBet + 1;
		totalBetNum.text = totalBet.ToString ();
		totalSeq.Refresh ();
	}

	public void Update(){
		if (nextStartTime_ > 0) {
			RefreshStartTime();
		}
		// Both begin and end lie in the past, so betting is over. Show the failed count once and
		// hide both countdowns.
		if (beginBetTime_ - GameManager.GetInstance().GetCurrentTime() < 0 && endBetTime_ - GameManager.GetInstance().GetCurrentTime() < 0) {
			if (!failedBetNum.active) {
				failedBetNum.gameObject.SetActive (true);
				failedBetTxt.Active(true);
				failedBetNum.text = failedBet.ToString ();
				failedBetTxt.Refresh();
				failedSeq.Refresh ();
			}
			if (endBetTimeTxt.GetActive()){
				endBetTimeTxt.Active(false);
			}
			if (beginBetTimeTxt.GetActive()){
				beginBetTimeTxt.Active(false);
			}
		}
		// Runs before betting opens, and for one more frame while the begin text is still shown,
		// so RefreshBeginBet can handle the moment it reaches zero.
		if (beginBetTime_ - GameManager.GetInstance().GetCurrentTime() >= 0 || beginBetTimeTxt.GetActive()) {
			RefreshBeginBet();
		}
		// Worked example: begin=1000, end=2000, now=1500. The first block is skipped because end
		// has not passed, this check is true, and end-now=500 calls RefreshEndBet, which shows
		// 00:08:20.
		if (beginBetTime_ - GameManager.GetInstance().GetCurrentTime() < 0) {
			if (endBetTime_ - GameManager.GetInstance().GetCurrentTime() >= 0 || beginBetTimeTxt.GetActive() || failedBetTxt.GetActive()) {
				RefreshEndBet();
			}
		}
	}

	private void RefreshStartTime() {
		// Sets nextStartTime_ to -1 before requesting, so Update stops calling this until a new
		// response sets a future time.
		TimeSpan time = TimeSpan.FromSeconds (nextStartTime_ - GameManager.GetInstance().GetCurrentTime());
		if (nextStartTime_ - GameManager.GetInstance().GetCurrentTime() <= 0) {
			nextStartTime_ = -1;
			LiveRequest();
		} else {
			nextGameTimeTxt.Refresh(time.ToString());
		}
	}

	private void RefreshBeginBet() {
		TimeSpan time = TimeSpan.FromSeconds (beginBetTime_ - GameManager.GetInstance().GetCurrentTime());
		// At zero, beginBetTime_ becomes -1 so later checks see betting as open, and each row is
		// told to show its bet buttons.
		if (beginBetTime_ - GameManager.GetInstance().GetCurrentTime() <= 0) {
			beginBetTime_ = -1;
			beginBetTimeTxt.Active (false);
			foreach (Transform child in scroller.transform) {
				child.gameObject.GetComponent<GVGLiveItemController>().RefreshBeginBet();
			}
		} else {
			if (!beginBetTimeTxt.GetActive()){
				beginBetTimeTxt.Active(true);
			}
			if (failedBetNum.active) {
				failedBetNum.gameObject.SetActive (false);
				failedBetTxt.Active(false);
			}
			beginBetTimeTxt.Refresh(time.ToString());
		}
	}

	private void RefreshEndBet() {
		TimeSpan time = TimeSpan.FromSeconds (endBetTime_ - GameManager.GetInstance().GetCurrentTime());
		// At zero, endBetTime_ becomes -1, rows hide their bet buttons and the failed count
		// appears.
		if (endBetTime_ - GameManager.GetInstance().GetCurrentTime() <= 0) {
			endBetTime_ = -1;
			endBetTimeTxt.Active (false);
			foreach (Transform child in scroller.transform) {
				child.gameObject.GetComponent<GVGLiveItemController>().RefreshEndBet();
			}
			if (!failedBetNum.active) {
				failedBetNum.gameObject.SetActive (true);
				failedBetTxt.Active(true);
				failedBetNum.text = failedBet.ToString ();
				failedBetTxt.Refresh();
				failedSeq.Refresh ();
			}
		} else {
			// Called every frame while betting is open, so rows that have not bet keep both bet
			// buttons visible.
			foreach (Transform child in scroller.transform) {
				child.gameObject.GetComponent<GVGLiveItemController>().RefreshEndBetElse();
			}
			if (!endBetTimeTxt.GetActive()){
				endBetTimeTxt.Active(true);
			}
			if (beginBetTimeTxt.GetActive()){
				beginBetTimeTxt.Active(false);
			}
			if (failedBetNum.active) {
				failedBetNum.gameObject.SetActive (false);
				failedBetTxt.Active(false);
			}
			endBetTimeTxt.Refresh(time.ToString());
		}
	}


}
