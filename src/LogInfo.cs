/*
 * Holds one battle log entry's id, time, side and text, and orders entries by creation time.
 */
using UnityEngine;
using MiniJson;
using System.Collections.Generic;

public class LogInfo 
{
	public LogInfo(){}

	public bool HasLog()
	{
		return hasLog_;
	}

	public string GetBattleLog()
	{
		return battleLog_;
	}

	/// <summary>
	/// Hands the log text to HTUtility.RemoveBattleLog when there is one.
	/// </summary>
	public void OnDestroy()
	{
		//make sure memory is free
		if(battleLog_ != null)
		{
			HTUtility.RemoveBattleLog(battleLog_);
		}
	}

	public string GetId()
	{
		return id_;
	}

    /// <summary>
    /// The key is the creation time followed by the id, so 42 and "7" give "427".
    /// </summary>
    public string GetKeyCode()
    {
        return createdAt_ + string.Empty + id_;
    }

    public virtual void SaveLogToLocal(JsonValue logJson) { }

    public virtual bool IsAttack() { return isAttack_; }

	public long GetCreatedTime()
	{
		return createdAt_;
	}

	public virtual bool IsWinForMe()
	{
		return true;
	}
    #region variables

    protected bool hasLog_;
	protected string battleLog_;
	protected string id_;
	protected bool isAttack_;
	protected long createdAt_;

    #endregion variables
}

public class LogInfoComparer : IComparer<LogInfo>
{
	/// <summary>
	/// A matching id means equal. Otherwise the later-created entry sorts after, and equal times
	/// return -1.
	/// </summary>
	public int Compare(LogInfo x, LogInfo y) {
		if(x.GetId() == y.GetId()) 
        {
			return 0;
		}

		if(x.GetCreatedTime() > y.GetCreatedTime())
        {
			return 1;
		}
		return -1;
	}
}
