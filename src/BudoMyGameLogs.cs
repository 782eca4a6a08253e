/*
 * Keeps the player's own match logs in a queue, persisted to a per-user JSON file holding lastTime
 * and logs. Read fills the queue from that file once. Load appends a server batch sorted by
 * currentTime, raises lastTime to the newest currentTime seen, drops entries from the front so at
 * most 100 remain, and saves. ClearNoReceiveTag edits entries in place and saves again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BudoMyGameLogs
{
    private static string FILENAME_PREFIX = "BudoMyGameLogs_{0}";

    private static int MAX_LOGS_NUMS = 100;

    private long lastTime_ = 0;

    Queue<MiniJson.JsonValue> queue_ = new Queue<MiniJson.JsonValue>();

	public void Read()
    {
        // A non-empty queue means logs were already read or loaded, and reading again would
        // duplicate them.
        if (queue_.Count != 0) 
        {
            Debug.Log("已经读取我的比赛日志...");
            return;
        }
		MiniJson.JsonValue jsonVal = HTUtility.ReadJsonFromFile(
            string.Format(FILENAME_PREFIX, PlayerInfo.GetInstance().GetUserId()));
		if (jsonVal == null || jsonVal.IsNull())
        {
			Debug.Log("没有我的比赛日志..." + PlayerInfo.GetInstance().GetUserId());
			return;
		}
        lastTime_ = jsonVal.Get("lastTime").GetLong();
        var logs = jsonVal.Get("logs");
        for (int i = 0; i < logs.GetLength(); i++) 
        {
            queue_.Enqueue(logs.Get(i));
        }
	}

    public void Load(MiniJson.JsonValue json) 
    {
        var logs = json.Get("logs");
        if (logs.GetLength() == 0)
        {
            return;
        }

        var list = new List<MiniJson.JsonValue>();
        for (int i = 0; i < logs.GetLength(); i++)
        {
            // lastTime_ only moves forward, so GetLastTime reports the latest currentTime loaded
            // since the last Clear.
            lastTime_ = logs.Get(i).Get("currentTime").GetLong() > lastTime_ ? logs.Get(i).Get("currentTime").GetLong() : lastTime_;
            list.Add(logs.Get(i));
        }
        list.Sort(delegate(MiniJson.JsonValue x, MiniJson.JsonValue y)
        {
            if (x.Get("currentTime").GetLong() > y.Get("currentTime").GetLong())
                return 1;
            if (x.Get("currentTime").GetLong() < y.Get("currentTime").GetLong())
                return -1;
            return 0;
        });


        foreach (var item in list)
        {
            queue_.Enqueue(item);
        }
        // Example: 95 queued plus 10 new makes 105, so the first 5 are dequeued.
        int offset = Mathf.Max(0, queue_.Count - MAX_LOGS_NUMS);
        for (int i = 0; i < offset; i++)
        {
            queue_.Dequeue();
        }

        Save();

    }

    public long GetLastTime()
    {
        return lastTime_;
    }

    public Queue<MiniJson.JsonValue> GetLogQueue()
    {
        return queue_;
    }

    private void Save()
    {
        // Entries are written in dequeue order, front first.
        MiniJson.JsonValue[] arr = new MiniJson.JsonValue[queue_.Count];
        queue_.CopyTo(arr, 0);

        MiniJson.JsonValue main = MiniJson.JsonValue.Object();
        MiniJson.JsonValue logs = MiniJson.JsonValue.Array();
        for (int i = 0; i < arr.Length; i++)
        {
            logs.Add(arr[i]);
        }

        main.Add("lastTime", lastTime_);
        main.Add("logs", logs);
        HTUtility.WriteJsonToFile(main, string.Format(FILENAME_PREFIX, PlayerInfo.GetInstance().GetUserId()));
    }

    /// <summary>
    /// 获取尚未领取的次数!
    /// </summary>
    public int GetNoReceiveCount(int curCup)
    {
        int num = 0;
        foreach (var item in queue_)
        {
            // Counts entries from the current or previous session whose hasGetReward is false;
            // with curCup 10, sessions 9 and 10 count and 8 does not. isWin is not checked here.
            if ( (curCup - item.Get("session").GetInt()) < 2 && !item.Get("hasGetReward").GetBoolean())
            {
                num++;
            }
        }
        return num;
    }

    public int GetCurCupCount(int curCup)
    {
        int num = 0;
        foreach (var item in queue_)
        {
            if (curCup == item.Get("session").GetInt())
            {
                num++;
            }
        }
        return num;
    }

    public void ClearNoReceiveTag()
    {
        foreach (var item in queue_)
        {
            // Only winning entries are marked claimed, and the flag is replaced by removing and
            // re-adding it.
            if (!item.Get("hasGetReward").GetBoolean() && item.Get("isWin").GetInt() > 0)
            {
                item.Remove("hasGetReward");
                item.Add("hasGetReward", true);
            }
        }
        Save();
    }

    /// <summary>
    /// Only memory is emptied; the saved file stays as it is until the next Save.
    /// </summary>
    public void Clear()
    {
        lastTime_ = 0;
        queue_.Clear();
    }
}
