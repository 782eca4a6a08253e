/*
 * Tab content that lists occupy battle logs for the current occupy chapter and replays a chosen
 * one. On the first ActiveTab event it asks the server for logs, hands the reply to
 * OccupyConfigManager, and builds one OccupyLogItem per stored log. A replay button looks up its
 * log and fetches the battle log from the server if none is stored locally. It then loads that log
 * and opens a battle video scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class OccupyLogPanel : MonoBehaviour {
	private const short FETCH_OCCUPY_LOGS_COMMAND = 21507;
	private const short FETCH_BATTLE_LOG_COMMAND = 21508;
	public GameObject preLogItem;
	public UIGrid container;
	public UILabel storyNameLabel;
	private TabItemController root_;
	/// <summary>
	/// 如果正在进行replay记录本次放大镜对象的对应的log
	/// </summary>
	private OccupyLogInfo selectLogInfo_;
	private Dictionary<int, OccupyLogInfo> occupyLogMap_ = new Dictionary<int, OccupyLogInfo>();
	
	public void Awake(){
		root_ = gameObject.GetComponent<TabItemController>();
		root_.AddEventListener("ActiveTab",
		                    ActiveTab, GetInstanceID().ToString());
		int chapterId = SocietyManager.GetInstance().GetOccupyChapterId();
		storyNameLabel.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(chapterId));
	}
	
	/// <summary>
	/// Removes its own listener after the first call, so logs are requested once per panel.
	/// </summary>
	private void ActiveTab(GameObject go){
		RequestLogs();
		root_.RemoveEventListener("ActiveTab",
		                          GetInstanceID().ToString());
	}
	
	private void RequestLogs(){
		int chapterId = SocietyManager.GetInstance().GetOccupyChapterId();
		SocketNetCommand cmd = new SocketNetCommand(this, FETCH_OCCUPY_LOGS_COMMAND,
		                                            new SystemDelegate.NetDelegate(OnRequestSuccess));
		cmd.AddField("chapterId", chapterId);
		cmd.AddField("count", GlobalConfigManager.LimitOccupyTime);
		// lastTime comes from OccupyConfigManager's record of the last fetch for this chapter.
		cmd.AddField("lastTime",
		             OccupyConfigManager.GetInstance().GetLastFetchLogTime(chapterId));
		SocketManager.GetInstance().Send(cmd);
	}
	
	private void OnRequestSuccess(MiniJson.JsonValue json) {
		int chapterId = SocietyManager.GetInstance().GetOccupyChapterId();
		OccupyConfigManager.GetInstance().AddOccupyLogs(json.Get("occupyLogs"), chapterId);
		RefreshLogs();
	}
	
	private void RefreshLogs(){
		int chapterId = SocietyManager.GetInstance().GetOccupyChapterId();
		var logInfos = OccupyConfigManager.GetInstance().GetOccupyLogs(chapterId);
		if (logInfos == null) {
			root_.AddNoDataPanel();
			return;
		}
		// Walks the stored array from its end, so the last entry is added to the grid first. A
		// null array shows the no-data panel; an empty one adds no items and no no-data panel.
		for (int i = logInfos.Length - 1; i >= 0; --i) {
			var item = OccupyLogItem.Create(preLogItem, container.gameObject, logInfos[i]);
			// Buttons are keyed by instance id, so OnReplay can map the clicked button back to its
			// log.
			occupyLogMap_[item.btnObj.GetInstanceID()] = logInfos[i];
			UIEventListener.Get(item.btnObj).onClick = OnReplay;
		}
		container.Reposition();
	}

	public void OnReplay(GameObject go) {
		var logInfo = occupyLogMap_[go.GetInstanceID()];
		if (logInfo == null) {
			return;
		}
		// While another log is selected, further clicks are ignored; selectLogInfo_ is cleared
		// only when loading the battle log fails.
		if (selectLogInfo_ != null) {
			return;
		}
		selectLogInfo_ = logInfo;
		if (!logInfo.HasLog()) {
			SocketNetCommand cmd = new SocketNetCommand(this, FETCH_BATTLE_LOG_COMMAND,
				new SystemDelegate.NetDelegate(OnFetchLogSuccess));
			cmd.AddField("id", logInfo.GetId());
			SocketManager.GetInstance().Send(cmd);
			return;
		}
		ReplayImpl();
	}
	
	private void OnFetchLogSuccess(MiniJson.JsonValue json) {
		selectLogInfo_.SaveLogToLocal(json.Get("log"));
		ReplayImpl();
	}
	
	/// <summary>
	/// An exception from loading is logged and treated like a missing or empty log: a failure tip
	/// is shown and the selection is reset, so another replay can be tried.
	/// </summary>
	private void ReplayImpl() {
		MiniJson.JsonValue logJson = null;
		try {
			logJson = HTUtility.LoadBattleLog(selectLogInfo_.GetBattleLog());
		} catch (System.Exception e) {
			Debug.Log("Exception" + e.ToString());
			// 服务器那边发现异常时会刷空.如果又通知客户端再请求..此时找不到本地文件..
		}
		if (logJson == null || logJson.IsNull() || logJson.Get("log").IsNull()
		    || logJson.Get("log").GetLength() <= 0) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
			selectLogInfo_ = null;
			return;
		}
		if (!GuideManager.GetInstance().IsWorking()) {
			// 清除当前浮动界面
			SessionManager.GetInstance().SetPage(SessionManager.Page.Occupy);
		}
		BattleParams battleParams = new BattleParams(BattleSourceType.occupyVideo, logJson);
		battleParams.isVideo_ = true;
		battleParams.isWin_ = selectLogInfo_.IsWin();
		var scene = BattlePlayerScene.Create(battleParams);
		HTSceneManager.GetInstance().LoadScene(scene);
	}
}
