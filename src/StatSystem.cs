/*
 * Reports progress stages, as StatStatus values, to the server and keeps the next stage still to
 * report in a local JSON file, so stages already sent are not sent again in later sessions. Awake
 * loads the saved stage and, while it is below stat_finish, subscribes HandleStat to
 * STAT_NOTI_EVENT. Each accepted event sends command 307, moves the stage past the one just sent
 * and saves it. Once stat_finish is reached the listener is removed, and OnDestroy removes it if
 * it is still held.
 */
using MiniJson;
using System;
using UnityEngine;

public class StatSystem : MonoBehaviour {
	
	public const string STAT_NOTI_EVENT = "stat_events";
	const string LOCALPATH="StatData";
	/// <summary>
	/// Tracks whether HandleStat is registered, so the listener is removed at most once, either on
	/// reaching stat_finish or in OnDestroy.
	/// </summary>
	public bool isNoti = false;
	
	StatStatus curState_= StatStatus.stat_login;
	
	public	void		Awake(){
		Load();
		isNoti = false;

		if(curState_ < StatStatus.stat_finish){
			//需要监听通知
			isNoti = true;
			EventNotificationCenter.GetInstance().AddListener<int>(STAT_NOTI_EVENT,HandleStat);
		}
	}
	
	void Load(){
		JsonValue json = HTUtility.ReadJsonFromFile(LOCALPATH);
		// A null result from the file read starts again at stat_login.
		if(json==null) {
			curState_ = StatStatus.stat_login;
			return;
		}
		curState_ = (StatStatus)json.Get("state").GetInt();
	}
	
	void HandleStat(int statInt){
		StatStatus state = (StatStatus)statInt;
		// Stages below curState_ were already reported and are dropped; the current stage or any
		// later one is sent.
		if(state<curState_) return;
		SocketNetCommand command = new SocketNetCommand(this,307,new CSharpCallbackFun(null));
		command.UnAddGID();
		command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		
		command.AddField("type",(int)state);
		command.AddField("loginId",SessionManager.GetInstance().GetLoginId());
		command.SetIsBlock(false);
		command.SetDoGlobalHandle(false);
		command.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
		SocketManager.GetInstance().Send(command);
		
		
		// The next stage is counted from the stage just sent, not from curState_, so jumps skip
		// stages: with curState_ at 2, receiving 4 sends 4 and sets curState_ to 5, so 2 and 3 are
		// never sent.
		curState_ =(StatStatus)((int)state+1);
		Save();
		
		if(curState_ == StatStatus.stat_finish){
			if(isNoti){
				isNoti = false;
				EventNotificationCenter.GetInstance().RemoveListener<int>(STAT_NOTI_EVENT,HandleStat);
			}
		}
	}
	
	void Save(){
		JsonValue json = new JsonValue();
		json.Add("state",(int)curState_);
		HTUtility.WriteJsonToFile(json,LOCALPATH);
	}
	
	/// <summary>
	/// Enum.GetName returns null when curState_ holds a number with no named member.
	/// </summary>
	string GetStateName(){
		return Enum.GetName(typeof(StatStatus),curState_);
	}
	
	
	public void OnDestroy(){
		if(isNoti){
			isNoti = false;
			EventNotificationCenter.GetInstance().RemoveListener<int>(STAT_NOTI_EVENT,HandleStat);
		}
	}
}
