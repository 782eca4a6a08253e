/*
 * Keeps the skill configuration in a lazily created singleton. InitConfig loads the skill table
 * into a map keyed by ID and the level table into a nested map keyed by ID and then level.
 * GetSkillInfo joins one entry from each map into a fresh SkillInfo. ShowSkill resolves the
 * player's current level for a skill and opens a detail tip for it. InitConfig must run before any
 * lookup, and Clear empties both maps without resetting the instance.
 */
using MiniJson;
using System.Collections.Generic;
using UnityEngine;

public class SkillManager
{

	public static SkillManager GetInstance()
	{
		if (instance_ == null) {
			instance_ = new SkillManager();
		}
		return instance_;
	}
	
	public void Clear()
	{
		skillConfig_.Clear();
		skillLevelConfig_.Clear();
	}
	
	public void InitConfig()
	{		
		// Each table is read from its "root" array. Duplicate skill IDs are resolved by
		// assignment, so the last row wins.
		JsonValue jsonConfig = HTUtility.LoadJsonConfig(SKILL_CONFIG);;
		JsonValue skillRoot = jsonConfig.Get(CONFIG_ROOT);
		for (int n = 0; n < skillRoot.GetLength (); n++) {
			SkillTable skillTable = new SkillTable ();
			skillTable.Init (skillRoot.Get (n));
			skillConfig_[skillTable.GetID()] = skillTable;
		}
		
		JsonValue skillLevelConfig = HTUtility.LoadJsonConfig(SKILL_LEVEL_CONFIG);;
		JsonValue skillLevelConfigRoot = skillLevelConfig.Get(CONFIG_ROOT);
		for (int n = 0; n < skillLevelConfigRoot.GetLength (); n++) {
			SkillLevelInfo skillLevelInfo = new SkillLevelInfo ();
			skillLevelInfo.Init (skillLevelConfigRoot.Get (n));
			AddSkillLevelInfo (skillLevelInfo);
		}
	}

	public Dictionary<int, SkillTable>.KeyCollection GetSkillIds()
	{
		return skillConfig_.Keys;
	}
	
	/// <summary>
	/// Returns null for an unknown skill ID. A known ID whose level row is absent makes the nested
	/// dictionary lookup throw instead.
	/// </summary>
	public SkillInfo GetSkillInfo(int skillId, int level)
	{
		SkillTable skillTable = null;
		if(!skillConfig_.TryGetValue(skillId, out skillTable))
		{
			return null;
		}
		
		SkillLevelInfo skillLevel = GetSkillLevelInfo(skillId, level);
		SkillInfo skillInfo = new SkillInfo();
		skillInfo.Init(skillTable, skillLevel);
		return skillInfo;
	}
	
	/// <summary>
	/// Zero maps to Attack and negative IDs map to nullNow before any table lookup. Positive IDs
	/// missing from the table also fall back to Attack.
	/// </summary>
	public BattleSkillCastTime GetSkillCastTime(int skillId)
	{
		if(skillId == 0)
		{
			return BattleSkillCastTime.Attack;
		}else if(skillId < 0){
			return BattleSkillCastTime.nullNow;
		}

		BattleSkillCastTime returnval = BattleSkillCastTime.Attack;
		SkillTable skillTable = null;
		if(skillConfig_.TryGetValue(skillId, out skillTable)){
			returnval = (BattleSkillCastTime)skillTable.GetCastTime();
		}
		return returnval;
	}
	
	public int GetSkillCount(){
		return skillConfig_.Count;
	}
	
	/// <summary>
	/// Uses plain indexers, so a missing ID or level throws KeyNotFoundException.
	/// </summary>
	private SkillLevelInfo GetSkillLevelInfo(int skillId, int level)
	{
		return skillLevelConfig_[skillId][level];
	}

	/// <summary>
	/// Creates the inner level map on first sight of an ID. Dictionary.Add throws if the same ID
	/// and level pair appears twice.
	/// </summary>
	private void AddSkillLevelInfo(SkillLevelInfo levelInfo)
	{
		Dictionary<int, SkillLevelInfo> subDict;
		if (!skillLevelConfig_.TryGetValue (levelInfo.GetID (), out subDict)) {
			subDict = new Dictionary<int, SkillLevelInfo> ();
			skillLevelConfig_[levelInfo.GetID()] = subDict;
		}
		subDict.Add (levelInfo.GetLevel (), levelInfo);
	}

	/// <summary>
	///  显示技能信息
	/// </summary>
	/// <param name="skillId">技能ID</param>
	public UIComponent ShowSkill(int skillId){
		// Skill levels are recalculated first so that the available-skill map is current before it
		// is read.
		PlayerManager.GetInstance ().CalSkillLevel ();
		Dictionary<int, int> skillAvailable = PlayerInfo.GetInstance().GetSkillAvailable();
		// A stored level of 0 is raised to 1, so the tip always shows level 1 data at minimum. The
		// skill ID must be present in the map, or the indexer throws.
		int skillLevel = Mathf.Max(1, skillAvailable[skillId]);
		SkillInfo info = SkillManager.GetInstance().GetSkillInfo(skillId, skillLevel);
		return ShowSkill(info);
	}

	public UIComponent ShowSkill(SkillInfo skill)
	{
		return SkillTipDetailController.Create(skill);
	}

	public SkillManager(){}
	
	//技能配置
	private const string SKILL_CONFIG = "GameConfigSkill";
	//技能级别配置
	private const string SKILL_LEVEL_CONFIG = "GameConfigSkillLevel";
	
	//技能表现效果配置
	private const string SKILL_EFFECT_CONFIG = "GameConfigSkillEffect";
	//技能表现效果配置
	private const string FAST_SKILL_EFFECT_CONFIG = "GameConfigSkillEffect_fast";
	
	private const string CONFIG_ROOT = "root";
	
	private static SkillManager instance_ = null;

	//技能配置表	<skillId, skillConfig>
	private Dictionary<int, SkillTable> skillConfig_ = new Dictionary<int, SkillTable>();
	//技能等级配置表			<skillId, <level, skillLevelConfig>
	private Dictionary<int, Dictionary<int, SkillLevelInfo>> skillLevelConfig_ = new Dictionary<int, Dictionary<int, SkillLevelInfo>>();
}


//技能详情配置
public class SkillTable
{
	/// <summary>
	/// Reads id, name and desc directly, so those three keys must exist. The other fields go
	/// through JsonUtility.GetInt with an extra argument. A positive isAttack value becomes true,
	/// and zero or a negative value becomes false.
	/// </summary>
	public void Init(JsonValue jsonData)
	{
		id_ = jsonData.Get("id").GetInt();
		name_ = jsonData.Get("name").GetString();
		desc_ = jsonData.Get("desc").GetString();
		skillType_ = (BattleSkillType)MiniJson.JsonUtility.GetInt(jsonData, "skillType", 1);
		castTarget_ = (BattleCastTarget)MiniJson.JsonUtility.GetInt(jsonData, "castTarget", 1);
		castTime_ = (BattleSkillCastTime)MiniJson.JsonUtility.GetInt(jsonData, "castTime", 0);
		int isAttack = MiniJson.JsonUtility.GetInt(jsonData, "isAttack", 0);
		isAttack_ = isAttack > 0 ? true : false;
		buffType_ = (BattleBuffType)MiniJson.JsonUtility.GetInt(jsonData, "buffType", 0);
	}

	public int GetID()
	{
		return this.id_;
	}
	
	public string GetName()
	{
		return this.name_;
	}

	public string GetDesc()
	{
		return this.desc_;
	}
	
	public BattleSkillType GetSkillType()
	{
		return this.skillType_;
	}
	
	public BattleCastTarget GetCastTarget()
	{
		return this.castTarget_;
	}
	
	public BattleSkillCastTime GetCastTime()
	{
		return this.castTime_;
	}
	
	public bool IsAttack()
	{
		return this.isAttack_;
	}
	
	public BattleBuffType GetBuffType()
	{
		return this.buffType_;
	}
	
	public SkillLevelInfo GetLevelInfo()
	{
		return this.levelInfo_;
	}
	
	private int id_;
	private string name_;
	private string desc_;
	private SkillLevelInfo levelInfo_;
	private BattleSkillType skillType_;
	private BattleCastTarget castTarget_;
	private BattleSkillCastTime castTime_;	
	private bool isAttack_;
	private BattleBuffType buffType_;
}
