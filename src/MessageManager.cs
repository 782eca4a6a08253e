/*
 * Singleton that queues server messages and shows them one at a time on two separate channels:
 * dialogs (level-up, money purchase, app rating) and tips (system, arena, horn). AddMsgs splits a
 * JSON array into MsgInfo objects and routes each one to its queue. UpdateMsg starts either
 * channel when it is idle, and each shown UI calls back into ShowTipMsg or ShowDialogMsg when
 * done, which pops the next message. Nothing is shown until EnableDisplay is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MessageManager : MonoBehaviour {

	private static MessageManager instance_ = null;

	private Queue<MsgInfo> tipMsgQueue_ = new Queue<MsgInfo>();
	private Queue<MsgInfo> dialogMsgQueue_ = new Queue<MsgInfo>();

	private bool isTipWorking_ = false;
	private bool isDialogWorking_ = false;
	private bool isDisplay_ = false;

	private SystemDelegate.VoidDelegate dialogMsgCallback_ = null;

	public void Awake(){
		// A second instance logs an error but still replaces the first as the shared instance.
		if(instance_){
			Debug.LogError("Constructor twice!!!");
		}
		instance_ = this;
	}

	public static MessageManager GetInstance(){
		return instance_;
	}

	/// <summary>
	/// Measures how long Init takes and logs the seconds only in develop mode.
	/// </summary>
	public void InitConfig() {
		System.TimeSpan StartTimeSpan = new System.TimeSpan(System.DateTime.Now.Ticks);

		Init();

		System.TimeSpan EndTimeSpan = new System.TimeSpan(System.DateTime.Now.Ticks);
		System.TimeSpan TimeDuration = EndTimeSpan.Subtract(StartTimeSpan).Duration();
		string TimeCount = TimeDuration.TotalSeconds.ToString();

		if(SystemConstant.DEVELOP_MODE) {
			Debug.Log(GetType().Name + " : " + TimeCount);
		}
	}

	/// <summary>
	/// Queues ten horn messages with alternating long and short text to exercise the tip channel.
	/// </summary>
	private void TestTip() {
		MiniJson.JsonValue json = MiniJson.JsonValue.Array();
		for(int index = 0; index < 10; index ++) {
			MiniJson.JsonValue data = MiniJson.JsonValue.Object();
			data.Add("type", (int)MsgInfo.MsgType.HornMsg);

			if(index % 2 == 0) {
				data.Add("msg", "Test msg balabalbaTest msg balabalbaTest msg balabalbaTest msg balabalbaTest msg balabalbaTest msg balabalba " + index);
			} else {
				data.Add("msg", "Test msg balabalba " + index);
			}
			json.Add(data);
		}
		GetInstance().AddMsgs(json);
	}

	private void TestDialog() {

		MiniJson.JsonValue json = MiniJson.JsonValue.Array();
		MiniJson.JsonValue data = MiniJson.JsonValue.Object();
		data.Add("type", (int)MsgInfo.MsgType.LevelUp);
		data.Add("hp1", 100);
		data.Add("hp2", 200);
		data.Add("attack1", 50);
		data.Add("attack2", 200);
		data.Add("armor1", 40);
		data.Add("armor2", 60);
		data.Add("motion1", 60);
		data.Add("motion2", 60);
		data.Add("pp1", 60);
		data.Add("pp2", 90);
		data.Add("newSkill", 2);
		data.Add("isOpenCabinGroup", true);
		json.Add(data);
		GetInstance().AddMsgs(json);
	}

	private void TestBuyMoneyDialog() {
		MiniJson.JsonValue json = MiniJson.JsonValue.Array();
		MiniJson.JsonValue data = MiniJson.JsonValue.Object();
		data.Add("type", (int)MsgInfo.MsgType.BuyMoney);
		data.Add("orderNo", "1234567");
		data.Add("deltaMoney", 14000);
		data.Add("orinalDeltaMoney", 7000);
		json.Add(data);
		GetInstance().AddMsgs(json);
	}

	public void Init(){
	}

	public void EnableDisplay(){
		isDisplay_ = true;
	}

	/// <summary>
	/// Only the tip flag is reset here. The dialog flag is reset by the next ShowDialogMsg, which
	/// returns early while display is off.
	/// </summary>
	public void DisableDisplay() {
		isDisplay_ = false;
		isTipWorking_ = false;
	}

	/// <summary>
	/// Empties both queues but leaves the working flags as they are.
	/// </summary>
	public void Clear() {
		isDisplay_ = false;
		dialogMsgQueue_.Clear();
		tipMsgQueue_.Clear();
	}

	public void AddMsgs(MiniJson.JsonValue json){
		if(json.IsNull()) {
			return;
		}
		for(int index = 0; index < json.GetLength(); index ++){
			AddMsg(json.Get(index));
		}
	}

	public void AddMsg(MiniJson.JsonValue json){
		MsgInfo msg = new MsgInfo();
		msg.Init(json);

		// Types that are neither dialog nor tip, such as Friend and Society, are dropped.
		if(msg.IsDialog()) {
			dialogMsgQueue_.Enqueue(msg);
		} else if(msg.IsTip()) {
			tipMsgQueue_.Enqueue(msg);
		}
	}

	public void UpdateMsg(){
		if(!isDisplay_) {
			return;
		}
		// dialog is more important than tip
		if(!isDialogWorking_){
			ShowDialogMsg();
		} 
		if(!isTipWorking_) {
			ShowTipMsg();
		}	
	}

	public void ShowTipMsg(){
		if(!isDisplay_) {
			return;
		}
		if(tipMsgQueue_.Count <= 0){
			isTipWorking_ = false;
			return;
		}

		isTipWorking_ = true;
		MsgInfo msg = tipMsgQueue_.Dequeue();

		if(msg.IsHornMsg()) {
			// Passes itself as the callback, so the end of each tip shows the next one. When the
			// queue runs empty the flag clears, and UpdateMsg restarts the chain once new messages
			// arrive.
			HornTipController.Create(msg.GetContent(), ShowTipMsg);
		} else {
			TopTipController.Create(msg.GetContent(), ShowTipMsg);
		}
	}

	public void SetDialogMsgCallback(SystemDelegate.VoidDelegate callback) {
		dialogMsgCallback_ = callback;
	}

	public void ShowDialogMsg() {
		if(!isDisplay_) {
			isDialogWorking_ = false;
			return;
		}
		// The dialog callback fires once, when the queue is found empty, and is then cleared so a
		// later empty check does not call it again.
		if(dialogMsgQueue_.Count <= 0){
			if(dialogMsgCallback_ != null) {
				dialogMsgCallback_();
				dialogMsgCallback_ = null;
			}
			isDialogWorking_ = false;
			return;
		}

		isDialogWorking_ = true;
		HandleDialogMsg(dialogMsgQueue_.Dequeue());
	}

	public bool HasDialogMsg() {
		return dialogMsgQueue_.Count > 0;
	}

	private void HandleDialogMsg(MsgInfo msg) {
		if(msg.IsLevelUp()) {
			LevelUpTipController.Create(msg);
		} else if(msg.IsBuyMoney()) {
			BuyMoneyTipController.Create(msg);
		} else if(msg.IsAppRate()) {
			UIConfirmController.CreateAppRate(AppRateCallback, AppRateCancelCallback, LanguageManager.GetInstance().GetText("dialog_app_rate_notify"));
		}
	}

	private void AppRateCallback(GameObject go) {
		// Both outcomes of the rating request, and cancelling the prompt, call ShowDialogMsg so
		// the dialog queue moves on.
		SocketNetCommand command = new SocketNetCommand(this, 22800, AppRateSuccess, AppRateFail);
		command.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
		SocketManager.GetInstance().Send(command);
	}

	private void AppRateCancelCallback(GameObject go) {
		GetInstance().ShowDialogMsg();
	}

	private void AppRateSuccess(MiniJson.JsonValue jsonData) {
		PlayerInfo.GetInstance().SetAppRate(true);
		MobileSDK.RateApp();
		GetInstance().ShowDialogMsg();
	}

	private void AppRateFail(MiniJson.JsonValue jsonData) {
		GetInstance().ShowDialogMsg();
	}
}
