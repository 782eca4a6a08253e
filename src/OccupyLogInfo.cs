/*
 * Holds one occupy battle record parsed from JSON: chapter, the lord and occupying societies,
 * their member lists, id, creation time and win flag. Next to the parsed fields it keeps its own
 * copy of the JSON. SaveLogToLocal adds the battle log path to that copy, and Save hands it back
 * for persisting. Init starts a record with no local log, while Load also restores hasLog and
 * battleLog from JSON written that way.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class OccupyLogInfo : LogInfo {
	public const string CHAPTER_ID_KEY = "chapterId";
	public const string LORD_SOCIETY_KEY = "lordSociety";
	public const string OCCUPY_SOCIETY_KEY = "occupySociety";
	public const string LORD_MEMBERS_KEY = "lordMembers";
	public const string OCCUPY_MEMBERS_KEY = "occupyMembers";
	public const string INFO_ID_KEY = "id";
	public const string IS_WIN_KEY = "isWin";
	public const string CREATED_AT_KEY = "createdAt";
	public const string LOG_KEY = "log";
	public const string LOG_FILE_KEY = "battleLog";
	public const string HAS_LOG_KEY = "hasLog";
	private int chapterId_;
	private SocietyInfo lordSocietyInfo_;
	private SocietyInfo occupySocietyInfo_;
	private List<SocietyLordInfo> lordMembersCache_ = new List<SocietyLordInfo>();
	private List<SocietyLordInfo> occupyMembersCache_ = new List<SocietyLordInfo>();
	private bool isWin_;

	private JsonValue jsonCache_;

	public void Init(JsonValue json) {
		BaseInit(json);
		hasLog_ = false;
	}
	
	private void BaseInit(JsonValue json) {
		chapterId_ = json.Get(CHAPTER_ID_KEY).GetInt();
		lordSocietyInfo_ = new SocietyInfo();
		lordSocietyInfo_.Init(json.Get(LORD_SOCIETY_KEY));
		occupySocietyInfo_ = new SocietyInfo();
		occupySocietyInfo_.Init(json.Get(OCCUPY_SOCIETY_KEY));
		var lordMembers = json.Get(LORD_MEMBERS_KEY);
		// Both member caches are cleared before refilling, so calling Init or Load again replaces
		// the lists instead of growing them.
		lordMembersCache_.Clear();
		for (int i = 0, count = lordMembers.GetLength();i < count; ++i) {
			var member = lordMembers.Get(i);
			var remote = new SocietyLordInfo();
			remote.Init(member);
			lordMembersCache_.Add(remote);
		}
		var occupyMembers = json.Get(OCCUPY_MEMBERS_KEY);
		occupyMembersCache_.Clear();
		for (int i = 0, count = occupyMembers.GetLength();i < count; ++i) {
			var member = occupyMembers.Get(i);
			var remote = new SocietyLordInfo();
			remote.Init(member);
			occupyMembersCache_.Add(remote);
		}
		// The id may arrive as a string or a number; a number becomes its decimal text, so 42 is
		// stored as "42".
		if (json.Get(INFO_ID_KEY).GetValueType() == typeof(string)) {
			id_ = json.Get(INFO_ID_KEY).GetString();
		} else {
			id_ = json.Get(INFO_ID_KEY).GetLong().ToString();
		}
		createdAt_ = json.Get(CREATED_AT_KEY).GetLong();
		// 拼凑起来..
		string logJsonStr = "{\"root\" : " + MiniJson.JsonUtility.ToString(json) + "}";
		jsonCache_ = MiniJson.JsonUtility.ToObject(logJsonStr);
		jsonCache_ = jsonCache_.Get("root");
		// 没有则默认为输
		isWin_ = json.Get(IS_WIN_KEY).GetInt() > 0 ? true : false;
	}

	public void Load(JsonValue json) {
		BaseInit(json);
		hasLog_ = json.Get(HAS_LOG_KEY).GetInt() > 0 ? true : false;
		// battleLog is read only when hasLog is above 0; a null battleLog gives an empty path.
		if (hasLog_) {
			if (json.Get(LOG_FILE_KEY).IsNull()) {
				battleLog_ = string.Empty;
			} else {
				battleLog_ = json.Get(LOG_FILE_KEY).GetString();
			}
		}
	}
	
	/// <summary>
	/// Always marks the record as having a log, even when the received log is empty, in which case
	/// the stored path is empty. Either way the cached JSON gets hasLog and battleLog, and
	/// OccupyConfigManager is asked to save.
	/// </summary>
	public override void SaveLogToLocal(JsonValue logJson) {
		hasLog_ = true;
		jsonCache_.Add(HAS_LOG_KEY, 1);
		if (logJson == null || logJson.IsNull() || string.IsNullOrEmpty(logJson.GetString())) {
			battleLog_ = string.Empty;
			jsonCache_.Add(LOG_FILE_KEY, battleLog_);
			OccupyConfigManager.GetInstance().SaveLogs();
			return;
		}
		battleLog_ = HTUtility.SaveBattleLogToLocal(logJson, GameManager.GetInstance().GetCurrentTime());
		jsonCache_.Add(LOG_FILE_KEY, battleLog_);
		OccupyConfigManager.GetInstance().SaveLogs();
	}
	
	/// <summary>
	/// Returns the live cached object, not a copy.
	/// </summary>
	public JsonValue Save() {
		return jsonCache_;
	}

	public int GetChapterId() {
		return chapterId_;
	}

	public SocietyInfo GetLordSocietyInfo() {
		return lordSocietyInfo_;
	}

	public SocietyInfo GetOccupySocietyInfo() {
		return occupySocietyInfo_;
	}

	public List<SocietyLordInfo> GetLordMembers() {
		return lordMembersCache_;
	}

	public List<SocietyLordInfo> GetOccupyMembers() {
		return occupyMembersCache_;
	}

	public bool IsWin() {
		return isWin_;
	}
}
