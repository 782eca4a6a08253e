/*
 * Replays a stored arena or rob battle log. When the log isn't cached, OnReplay fetches it over
 * the socket, saves it locally and then replays it; otherwise it replays the cached copy directly.
 * ReplayImpl parses the log and shows a fail tip if the log is unusable. It then sets the session
 * page unless the guide is working, and loads the battle scene.
 */
using UnityEngine;
using MiniJson;

public class LogReplayHelper {
	
	private LogInfo logInfo_;

	private bool isFetchRobLog_;

	public LogReplayHelper(LogInfo logInfo, bool isFetchRobLog) {
		logInfo_ = logInfo;
		isFetchRobLog_ = isFetchRobLog;
	}

	public void OnReplay() {
		// One of two message ids, picked by whether this is a rob log.
		short msgid = isFetchRobLog_ ? (short)21905 : (short)21302;
		if (!logInfo_.HasLog()) {
			SocketNetCommand cmd = new SocketNetCommand(msgid,
			                                            OnFetchLogSuccess,
			                                            OnFetchLogFail);
			cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
			cmd.AddField("id", logInfo_.GetId());
			SocketManager.GetInstance().Send(cmd);
		} else {
			if (HTSceneManager.GetInstance().IsLoadingScene())
				return;
			ReplayImpl();
		}
	}
	
	private void OnFetchLogSuccess(JsonValue json) {
		logInfo_.SaveLogToLocal(json.Get("log"));
		ReplayImpl();
	}
	
	private void OnFetchLogFail(JsonValue json) {
		WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
	}
	
	private void ReplayImpl() {
		JsonValue battle = null;
		// A parse exception leaves battle null, which leads to the fail tip below.
		try {
			battle = HTUtility.LoadBattleLog(logInfo_.GetBattleLog());
		} catch (System.Exception) {
		}
		
		if (battle == null || battle.IsNull() || battle.Get("log").IsNull() ||
		    battle.Get("log").GetLength() <= 0) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
			return;
		}
		
		if (isFetchRobLog_) {
			if (!GuideManager.GetInstance().IsWorking()) {
				SessionManager.GetInstance().SetPage(SessionManager.Page.Rob);
			}
		} else {
			if (!GuideManager.GetInstance().IsWorking()) {
				SessionManager.GetInstance().SetPage(SessionManager.Page.Arena);
			}
		}
		
		// A log where the player was not the attacker is shown reversed.
		bool revertBattle = logInfo_.IsAttack() ? false : true;		
		HTScene scene = HTSceneManager.GetInstance().LoadBattleScene(isFetchRobLog_ ? 1 : 0, battle, 
		                                                             revertBattle, true,logInfo_.IsWinForMe());
		HTSceneManager.GetInstance().LoadScene(scene);
	}
}
