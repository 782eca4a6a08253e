/*
 * Sends one arena battle request (21301) as soon as it is created and hands the reply to a
 * callback the caller supplies. Create calls Init, which stores the target, callback and isTry
 * flag and calls StartBattle at once, so there is no separate start call. On success the reply
 * first updates currency, today's arena count and tasks, and only then reaches the callback; on
 * failure, only status 1044 gives feedback.
 */
using UnityEngine;

public class ArenaEasierBattle
{
    ArenaRankData prepareToAttack_;
    MiniJson.JsonValue battleLog_;
    bool isWin_;
    bool isTry_;
    SystemDelegate.NetDelegate startReplayCallback_;

    public static ArenaEasierBattle Create(ArenaRankData arenaRankData, SystemDelegate.NetDelegate callback, bool isTry)
    {
        ArenaEasierBattle arenaBattle = new ArenaEasierBattle();

        arenaBattle.Init(arenaRankData, callback, isTry);

        return arenaBattle;
    }

    public void Init(ArenaRankData arenaRankData, SystemDelegate.NetDelegate callback, bool isTry)
    {
        prepareToAttack_ = arenaRankData;
        isTry_ = isTry;
        startReplayCallback_ = callback;

        StartBattle();
    }

    private void StartBattle()
    {
        SocketNetCommand command = new SocketNetCommand((short)21301, OnStartReplay, OnStartReplayFail);
        command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        command.AddField("targetGpId", prepareToAttack_.id_);
        // The isTry field is sent only when true, so it is 1 whenever present.
        if (isTry_)
        {
            command.AddField("isTry", isTry_ ? 1 : 0);
        }

        SocketManager.GetInstance().Send(command);
    }

    private void OnStartReplay(MiniJson.JsonValue json)
    {
        NetUtility.ProcessCurrency(json);
        PlayerInfo.GetInstance().SetArenaTodayNum(json.Get("arenaTodayNum").GetInt());
        TaskManager.GetInstance().ProcessAllTask();
        // Called last so the callback sees the updated player state.
        startReplayCallback_(json);
    }

    private void OnStartReplayFail(MiniJson.JsonValue json)
    {
        // Reads status sc; any code other than 1044 is ignored.
        int status = json.Get("sc").GetInt();

        if (status == 1044)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_arena_stat_running"));
        }
    }

	private bool IsNpc(string id) 
	{
		string prefix = id.Substring(0 , 3);
		if(prefix.Equals("npc"))
		{
			return true;
		}
		return false;
	}

}
