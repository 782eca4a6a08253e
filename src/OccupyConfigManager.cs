/*
 * Keeps two tables keyed by chapter id: reward rows that InitConfig reads from the config, and
 * per-chapter log sets whose order and duplicate checks come from LogInfoComparer. LoginPostInit
 * has to run once the player id is known, because GetLogPath builds the file name from it.
 * AddOccupyLogs merges server logs through AddLog and then rewrites the whole file. SaveLogs
 * flattens every chapter into one array, and LoginPostInit regroups the logs by each loaded log's
 * chapter id.
 */
using System;
using System.Collections.Generic;
using MiniJson;

// The occupation rewards per chapter (config GameConfigOccupyReward) and the player's occupation
// battle logs per chapter, kept oldest first in OccupyMsg_<gpId>.
public class OccupyConfigManager
{
	private const string CONFIG_FILE = "GameConfigOccupyReward";
	private const string CONFIG_ROOT = "root";
	private const string OCCUPY_MSG_PATH_PREFIX = "OccupyMsg";
	private const string LOGS_KEY = "occupyLogs";

	private static OccupyConfigManager instance_;

	private Dictionary<int, OccupyRewardConfig> rewardConfigs_ = new Dictionary<int, OccupyRewardConfig>();
	/// <summary>
	/// SortedDictionary matches keys with the comparer set in AddLog, so two distinct log objects
	/// the comparer finds equal count as the same key.
	/// </summary>
	private Dictionary<int, SortedDictionary<LogInfo, OccupyLogInfo>> logs_ = new Dictionary<int, SortedDictionary<LogInfo, OccupyLogInfo>>();

	public static OccupyConfigManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new OccupyConfigManager();
		}
		return instance_;
	}

	public void InitConfig()
	{
		rewardConfigs_.Clear();
		JsonValue root = HTUtility.LoadJsonConfig(CONFIG_FILE).Get(CONFIG_ROOT);
		for (int i = 0; i < root.GetLength(); ++i)
		{
			OccupyRewardConfig config = new OccupyRewardConfig();
			config.Init(root.Get(i));
			// A later row with the same chapter id replaces the earlier one.
			rewardConfigs_[config.GetChapterId()] = config;
		}
	}

	public void Clear()
	{
		rewardConfigs_.Clear();
		logs_.Clear();
	}

	// Reads the player's saved logs; the player id is known only after login.
	public void LoginPostInit()
	{
		// Cleared first so logs from an earlier login do not mix with this player's. A missing or
		// unreadable file leaves the table empty.
		logs_.Clear();
		JsonValue json = null;
		try
		{
			json = HTUtility.ReadJsonFromFile(GetLogPath());
		}
		catch (Exception)
		{
		}
		if (json == null || json.IsNull())
		{
			return;
		}
		JsonValue logs = json.Get(LOGS_KEY);
		for (int i = 0; i < logs.GetLength(); ++i)
		{
			OccupyLogInfo info = new OccupyLogInfo();
			info.Load(logs.Get(i));
			AddLog(info);
		}
	}

	public OccupyRewardConfig GetRewardConfig(int chapterId)
	{
		OccupyRewardConfig config;
		rewardConfigs_.TryGetValue(chapterId, out config);
		return config;
	}

	// Adds the logs the server sent for a chapter (a log already held is kept) and saves them.
	public void AddOccupyLogs(JsonValue logsJson, int chapterId)
	{
		if (logsJson == null || logsJson.IsNull() || logsJson.GetLength() == 0)
		{
			return;
		}
		for (int i = 0; i < logsJson.GetLength(); ++i)
		{
			JsonValue logJson = logsJson.Get(i);
			// A log without its own chapterId takes the one passed in, written into the JSON
			// itself, so AddLog files it under that chapter.
			if (logJson.Get(OccupyLogInfo.CHAPTER_ID_KEY).IsNull())
			{
				logJson.Add(OccupyLogInfo.CHAPTER_ID_KEY, chapterId);
			}
			OccupyLogInfo info = new OccupyLogInfo();
			info.Init(logJson);
			AddLog(info);
		}
		// The file is rewritten even when every log was already held.
		SaveLogs();
	}

	// The chapter's logs, oldest first, or null when there are none.
	public OccupyLogInfo[] GetOccupyLogs(int chapterId)
	{
		SortedDictionary<LogInfo, OccupyLogInfo> chapterLogs;
		if (!logs_.TryGetValue(chapterId, out chapterLogs) || chapterLogs.Count == 0)
		{
			return null;
		}
		OccupyLogInfo[] infos = new OccupyLogInfo[chapterLogs.Count];
		chapterLogs.Values.CopyTo(infos, 0);
		return infos;
	}

	// The creation time of the newest log held for the chapter, 0 when none.
	public long GetLastFetchLogTime(int chapterId)
	{
		long lastTime = 0;
		SortedDictionary<LogInfo, OccupyLogInfo> chapterLogs;
		if (logs_.TryGetValue(chapterId, out chapterLogs))
		{
			// Takes the largest creation time whatever the comparer's order; for example, times
			// 100, 300 and 200 give 300.
			foreach (OccupyLogInfo info in chapterLogs.Values)
			{
				if (info.GetCreatedTime() > lastTime)
				{
					lastTime = info.GetCreatedTime();
				}
			}
		}
		return lastTime;
	}

	public void SaveLogs()
	{
		JsonValue logs = JsonValue.Array();
		foreach (SortedDictionary<LogInfo, OccupyLogInfo> chapterLogs in logs_.Values)
		{
			foreach (OccupyLogInfo info in chapterLogs.Values)
			{
				logs.Add(info.Save());
			}
		}
		JsonValue json = JsonValue.Object();
		json.Add(LOGS_KEY, logs);
		HTUtility.WriteJsonToFile(json, GetLogPath());
	}

	private void AddLog(OccupyLogInfo info)
	{
		SortedDictionary<LogInfo, OccupyLogInfo> chapterLogs;
		if (!logs_.TryGetValue(info.GetChapterId(), out chapterLogs))
		{
			chapterLogs = new SortedDictionary<LogInfo, OccupyLogInfo>(new LogInfoComparer());
			logs_[info.GetChapterId()] = chapterLogs;
		}
		// When the comparer finds an equal log already held, the held copy stays and the new one
		// is dropped.
		if (!chapterLogs.ContainsKey(info))
		{
			chapterLogs[info] = info;
		}
	}

	private string GetLogPath()
	{
		// The file is per player; for example, user id 42 gives OccupyMsg_42.
		return OCCUPY_MSG_PATH_PREFIX + "_" + PlayerInfo.GetInstance().GetUserId();
	}
}
