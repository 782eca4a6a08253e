/*
 * A singleton that loads two JSON config tables, builds the player's society skill list from a
 * server reply and sums the skills' current bonuses per attribute type. InitConfig fills data_
 * (skill id to level to config) and buffData_ (buff id to config) and tracks the highest level
 * seen. It has to run before InitNetJson, which only creates infos for ids found in buffData_.
 * After the list is rebuilt, DisposeAddRate recomputes the totals and the success event fires
 * through the GUIEvent made in Awake. GetInstance returns what Awake last stored, so it is null
 * until a component has woken.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocietySkillManager : MonoBehaviour {
	public static string Event_RequestSuccess = "Event_RequestSuccess";
	public static string Event_RequestFail = "Event_RequestFail";

	private static string CONFIG_PATH = "GameConfigSocietyBuffLevel";
	private static string BUFF_CONFIG_PATH = "GameConfigBattleBuff";
	
	public static SocietySkillManager GetInstance() { 
		return instance_;
	}

	void Awake() {
		instance_ = this;		
		event_ = new GUIEvent ();
		event_.SetGameObject (gameObject);
	}
	
	public void Start() {		
	}
	
	public void InitConfig() {
		
		MiniJson.JsonValue jsonValue = HTUtility.LoadJsonConfig(CONFIG_PATH);
		MiniJson.JsonValue rootValue = jsonValue.Get("root");
		
		for (int idx = 0; idx < rootValue.GetLength(); ++idx) {			
			MiniJson.JsonValue itemConfigJson = rootValue.Get(idx);
			SocietySkillConfig config = new SocietySkillConfig();
			config.InitJson(itemConfigJson);
			if (!data_.ContainsKey(config.ID)) {
				data_[config.ID] = new Dictionary<int, SocietySkillConfig>();
			}
			// maxLv_ is one value across all skill ids, the highest level in the table. maxStep_
			// is overwritten by every row at the current maximum, so it ends as the MaxStep of the
			// last such row.
			maxLv_ = Mathf.Max(maxLv_, config.Level);
			if (maxLv_==config.Level) {
				maxStep_ = config.MaxStep;
			}
			
			// A later row with the same id and level replaces the earlier one.
			data_[config.ID][config.Level] = config;			
		}
		
		MiniJson.JsonValue jsonbuffValue = HTUtility.LoadJsonConfig(BUFF_CONFIG_PATH);
		MiniJson.JsonValue rootbuffValue = jsonbuffValue.Get("root");
		for (int idx = 0; idx < rootbuffValue.GetLength(); ++idx) {			
			MiniJson.JsonValue itemConfigJson = rootbuffValue.Get(idx);
			SocietySkillBuffConfig config = new SocietySkillBuffConfig();
			config.InitJson(itemConfigJson);
			// Duplicate buff ids keep the last row read.
			buffData_[config.ID] = config;
		}		
	}
	
	public void ClearInfo() {
		infoList_.Clear();
	}

	private int maxLv_;
	private int maxStep_;
	
	/// <summary>
	/// The result depends only on lv reaching maxLv_; iStep plays no part.
	/// </summary>
	public bool IsEndStage(int lv, int iStep) {
		return lv==maxLv_;
	}
	
	public SocietySkillConfig GetConfig(int id, int lv) {
		if (data_.ContainsKey(id) 
			&& data_[id].ContainsKey(lv)
		   ) {
			return data_[id][lv];
		} else {
			//返回空数据
			if (lv==0) {
				return new SocietySkillConfig();
			}
			return null;
		}
	}
	
	public SocietySkillBuffConfig GetBuffConfig(int id) {
		if (buffData_.ContainsKey(id)) {
			return buffData_[id];
		}
		
		return null;
	}
	
	//returns
	public int GetReqFailedSc() {
		return reqFailedSc_;
	}
	
	public GUIEvent GetEvent() {
		return event_;
	}
	
	public List<SocietySkillInfo> GetInfoList() {
		return infoList_;
	}
	
	/// <summary>
	/// Rebuilds the totals first, then looks up the position of propertyName in a list ordered like
	/// the buff Type values. For example, "hp" at index 3 returns the summed percent of all Type 3
	/// skills; an unknown name returns 0.
	/// </summary>
	public float  GetSkillAddRate(string propertyName) {
		string[] nameArray = new string[]{
			".",
			"attack",
			"armor",
			"hp",
			"motion",
			"crit",
			"tenacity",
			"dodge",
			"hit",
		};
		
		
		DisposeAddRate ();
		
		int index = 0;
		foreach(var item in nameArray) {
			if (item==propertyName) {
				return addRoteArray[index];
			}
			index++;
		}
		
		return 0;
	}
	
	public string GetPropertyName(int type) {
		string[] namePropertyArray = new string[]{
			".",
			"user_attr_attack",
			"user_attr_armor",
			"user_attr_hp",
			"user_attr_motion",
			"user_attr_crit",
			"user_attr_tenacity",
			"user_attr_dodge",
			"user_attr_hit",
		};
		
		// type must lie from 0 to 8, or the array index throws.
		return LanguageManager.GetInstance().GetText(namePropertyArray[type]);
	}
	
	/// <summary>
	/// Linear search of the current list; returns an empty string when no info has that id, and
	/// also logs when the list is empty.
	/// </summary>
	public string  GetSkillNameById(int id) {
		foreach(var item in infoList_) {
			if (item.ID==id) {
				return LanguageManager.GetInstance().GetText(item.Name);
			}
		}
		
		if (infoList_==null || infoList_.Count==0) {
			Debug.Log("当前没有 SocietySkillInfo List");
		}
		
		return string.Empty;
	}
	
	public void OnRequset(MiniJson.JsonValue json) {
		InitNetJson (json);
	}
	/// <summary>
	/// Rebuilds the list by looping over buffData_ and, for each buff, over every reply entry.
	/// Reply entries whose id has no buff config are dropped, and the list follows buffData_'s
	/// iteration order rather than the reply's order.
	/// </summary>
	public void InitNetJson(MiniJson.JsonValue jsonValue) {
		infoList_.Clear ();

		MiniJson.JsonValue buffsValue = jsonValue.Get("buffs");
		
		foreach(var item in buffData_) {
		
			for (int idx = 0; idx < buffsValue.GetLength(); ++idx) {					
				
				if (item.Value.ID == buffsValue.Get(idx).Get("id").GetInt()) {
					MiniJson.JsonValue itemConfigJson = buffsValue.Get(idx);
					SocietySkillInfo config = new SocietySkillInfo();
					config.Init(itemConfigJson);				
					infoList_.Add(config);					
				}
			}
		}
		
		DisposeAddRate ();
		
		event_.TrigerEvent(Event_RequestSuccess);
	}
	
	/// <summary>
	/// Keeps the last nonzero status for GetReqFailedSc, so a zero code leaves the earlier one,
	/// then fires the failure event.
	/// </summary>
	void OnLoadFail(MiniJson.JsonValue json) {
		int statusCode = json.Get("sc").GetInt();		
		if (statusCode!=0) {
			reqFailedSc_ = statusCode;
		}		
		event_.TrigerEvent(Event_RequestFail);		
	}
	
	/// <summary>
	/// Zeroes all ten slots, then adds each info's CurPropertyPercent at index Type: two Type 1
	/// skills with 20 and 30 give 50 in slot 1. A Type of 10 or more would fall outside the array.
	/// </summary>
	private void DisposeAddRate() {
		
		for (int idx = 0; idx < addRoteArray.Length; ++idx) {
			addRoteArray[idx] = 0;
		}
		
		foreach(var item in infoList_) {
			addRoteArray[item.Type] += item.CurPropertyPercent;
		}	
	}
	
	private float[] addRoteArray = new float[10];
	protected static SocietySkillManager instance_;	
	protected GUIEvent event_;
	protected Dictionary<int,Dictionary<int, SocietySkillConfig>> data_ = new Dictionary<int,Dictionary<int, SocietySkillConfig>>();
	protected Dictionary<int, SocietySkillBuffConfig> buffData_ = new Dictionary<int, SocietySkillBuffConfig>();
	protected List<SocietySkillInfo> infoList_ = new List<SocietySkillInfo>();
	
	protected int reqFailedSc_;
}
