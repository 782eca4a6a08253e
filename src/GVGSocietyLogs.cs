/*
 * Keeps the player's GVG match logs as a queue of JSON items, capped at the newest 100, and
 * mirrors them to a per-user file. Read fills the queue from that file once. Load appends a
 * received batch and saves, and the count helpers scan the queue by session. lastTime_ tracks the
 * newest currentTime seen and is written with the logs, so callers can read it through
 * GetLastTime.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using MiniJson;

/// <summary>
/// 社团联盟日志
/// </summary>
public class GVGSocietyLogs {
	private const string NORMAL_EXT_FORMAT = @"{0}.json";
	private const string CRYPT_EXT_FORMAT = @"{0}.bjs";
    private static string FILENAME_PREFIX = @"GVGMySocietyLogs_{0}";
    private static int MAX_LOGS_NUMS = 100;
    private long lastTime_ = 0;
    private Queue<JsonValue> queue_ = new Queue<JsonValue>();
    /// <summary>
    /// Does nothing if the queue already holds items, so calling it again never duplicates entries;
    /// a missing or null file leaves lastTime_ unchanged.
    /// </summary>
    public void Read() {
        // 如果数据已经加载就直接返回了..
        if (queue_.Count != 0) {
            Debug.Log("已经读取我的比赛日志...");
            return;
        }
        var json = HTUtility.ReadJsonFromFile(string.Format(FILENAME_PREFIX,
			PlayerInfo.GetInstance().GetUserId()));
        if (json == null || json.IsNull()) {
            Debug.Log("没有我的比赛日志..." + PlayerInfo.GetInstance().GetUserId());
            return;
        }
        lastTime_ = json.Get("lastTime").GetLong();
        var jsonItems = json.Get("logs");
        for (int i = 0; i < jsonItems.GetLength(); ++i) {
            queue_.Enqueue(jsonItems.Get(i));
        }
    }

    /// <summary>
    /// A batch with no logs returns before saving. Only the new batch is sorted by currentTime
    /// before it goes after the existing items, so the queue is ordered by batch first, then by
    /// time within each batch.
    /// </summary>
    public void Load(JsonValue json) {
        var jsonItems = json.Get("logs");
        if (jsonItems.GetLength() == 0) {
            return;
        }
        var logItemList = new List<JsonValue>();
        for (int i = 0; i < jsonItems.GetLength(); ++i) {
            // 更新最新记录的时间.
            lastTime_ = jsonItems.Get(i).Get("currentTime").GetLong() > lastTime_ ?
                jsonItems.Get(i).Get("currentTime").GetLong() : lastTime_;
            // 将本次收到的日志放入队列..
            logItemList.Add(jsonItems.Get(i));
        }
        // 以升序方式排序.
        logItemList.Sort((x, y) => {
            if (x.Get("currentTime").GetLong() > y.Get("currentTime").GetLong()) {
                return 1;
            } else if (x.Get("currentTime").GetLong() < y.Get("currentTime").GetLong()) {
                return -1;
            } else {
                return 0;
            }
        });
        foreach (var item in logItemList) {
            queue_.Enqueue(item);
        }
        // 如果超过最大个数, 则需要移除最前面的一些记录.
        for (int i = 0, count = Mathf.Max(0, queue_.Count - MAX_LOGS_NUMS); i < count; ++i) {
            queue_.Dequeue();
        }
        Save();
    }

    public long GetLastTime() {
        return lastTime_;
    }

    public Queue<JsonValue> GetLogQueue() {
        return queue_;
    }

    /// <summary>
    /// CopyTo fills the array in dequeue order, so the file lists logs oldest first, next to
    /// lastTime_.
    /// </summary>
    private void Save() {
        var items = new JsonValue[queue_.Count];
        queue_.CopyTo(items, 0);
        var jsonItems = JsonValue.Object();
        var jsonArray = JsonValue.Array();
        for (int i = 0; i < items.Length; ++i) {
            jsonArray.Add(items[i]);
        }
        jsonItems.Add("lastTime", lastTime_);
        jsonItems.Add("logs", jsonArray);
        HTUtility.WriteJsonToFile(jsonItems, string.Format(FILENAME_PREFIX,
			PlayerInfo.GetInstance().GetUserId()));
    }

    /// <summary>
    /// Returns 0 when GVGManager reports the player has not joined. Otherwise it counts logs of
    /// session curCup whose hasGetReward is false; logs without that field are skipped, not
    /// counted.
    /// </summary>
    public int GetNoReceiveCount(int curCup) {
        int count = 0;
        if (!GVGManager.GetInstance().GetJoinStatus()) {
            return count;
        }
        foreach (var log in queue_) {
            if (curCup == log.Get("session").GetInt()) {
                var hasReceive = false;
                if (log.Get("hasGetReward").IsNull()) {
                    // 到达这边有一种情况是曾经退出宾客及外援身份后再次加入宾客即外援.这边发现之前的奖励不能领..
                    // 保险点不绘制提示..
                    continue;
                }
                hasReceive = log.Get("hasGetReward").GetBoolean();
                if (!hasReceive) {
                    count++;
                }
            }
        }
        return count;
    }

    public int GetCurCupCount(int curCup) {
        int count = 0;
        foreach (var log in queue_) {
            if (curCup == log.Get("session").GetInt()) {
                count++;
            }
        }
        return count;
    }
    
    /// <summary>
    /// index is a position in queue order, with the front at 0. The matching entry is changed in
    /// place, and the file is saved even when nothing matched.
    /// </summary>
    public void ClearNoReceiveTag(int index) {
        int i = 0;
        foreach (var log in queue_) {
            if (i == index) {
                // 未领取且胜利的记录标记为已领取..
                if (!log.Get("hasGetReward").GetBoolean() && log.Get("isWin").GetInt() > 0) {
                    log.Remove("hasGetReward");
                    log.Add("hasGetReward", true);
                }

            }
            ++i;
        }
        Save();
    }

    /// <summary>
    /// Empties memory only; the file stays until RemoveFile, and a later Read loads it again.
    /// </summary>
    public void Clear() {
        lastTime_ = 0;
        queue_.Clear();
    }

	/// <summary>
	/// 移除当前发生数据...
	/// </summary>
    public static void RemoveFile() {
		// The path gets the .json extension in develop mode and .bjs otherwise; a failed delete is
		// only logged.
		string filename = String.Format(FILENAME_PREFIX,
			PlayerInfo.GetInstance().GetUserId());
		string path = null;
		if (SystemConstant.DEVELOP_MODE) {
			path = String.Format(NORMAL_EXT_FORMAT, filename);
		} else {
			path = String.Format(CRYPT_EXT_FORMAT, filename);
		}
		try {
			File.Delete(path);
		} catch (Exception) {
			Debug.Log("fail to remove the file " + path);
		}
	}
}
