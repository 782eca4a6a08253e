/*
 * Builds a runtime view of one skill at one level by combining a SkillTable definition with a
 * SkillLevelInfo record. Init copies the table's fixed fields, parses the table's description
 * string as JSON into desc_, and parses the level's data string into the numeric property map.
 * ReplacePropValueDesc then serves as a regex MatchEvaluator that turns placeholders in
 * description text into those property numbers.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;
using System;
using System.Text.RegularExpressions;


public class SkillInfo
{
	public const string PERCENT_SIMBOY = "%";
	/// <summary>
	/// Both arguments must be non-null. Load runs last, so propMap_ reflects this level's data.
	/// </summary>
	public void Init(SkillTable skillTable, SkillLevelInfo skillLevel)
	{
		id_ = skillTable.GetID();
		name_ = skillTable.GetName();
		level_ = skillLevel.GetLevel();

		desc_ = MiniJson.JsonUtility.ToObjectFromJS(skillTable.GetDesc());		
		type_ = (BattleSkillType)skillTable.GetSkillType();			
		castTarget_ = (BattleCastTarget)skillTable.GetCastTarget();
		castTime_ = (BattleSkillCastTime)skillTable.GetCastTime();
		buffType_ = skillTable.GetBuffType();
		isAttack_ = skillTable.IsAttack();

		Load(MiniJson.JsonUtility.ToObjectFromJS(skillLevel.GetData()));
	}

	/// <summary>
	/// Each key's value is read as a double and stored as a float, and a repeated key overwrites
	/// the earlier value. If any conversion throws, the error is logged and the remaining keys are
	/// skipped, but keys already stored stay in the map.
	/// </summary>
	public void Load(JsonValue jsonValue)
	{
		try{
			foreach (string key in jsonValue.GetKeys()) 
			{
				JsonValue valueObj = jsonValue.Get(key);
				if (propMap_.ContainsKey(key)) {
					propMap_[key] = (float)valueObj.GetDouble();
				} else {
					propMap_.Add(key, (float)valueObj.GetDouble());
				}
			}
		}catch(Exception){
			Debug.LogError("fail to convert the battle properties");
		}
	}



	public int GetLevel()
	{
		return level_;
	}

	public BattleSkillType GetSkillType()
	{
		return type_;		
	}
	
	public int GetID()
	{
		return id_;
	}
	
	public string GetName()
	{
		return name_;
	}
	
	public BattleSkillCastTime GetCastTime()
	{
		return castTime_;
	}
	
	public BattleCastTarget GetCastTarget()
	{
		return castTarget_;		
	}
	
	public bool IsAttack()
	{
		return isAttack_;
	}
	
	public BattleBuffType GetBuffType()
	{
		return buffType_;
	}
	
	public JsonValue GetExtraData()
	{
		return extraData_;
	}
	
	/// <summary>
	/// The match text loses its outer braces through GetKey. If a "%" is present, the last
	/// character is dropped and the value is scaled by 100. For example, "{atk%}" becomes "atk%",
	/// so "atk" is looked up, and 0.25 gives "25". Without "%", the raw value is written.
	/// </summary>
	public string ReplacePropValueDesc(Match m)
	{
		string anyString = GetKey(m.Value);
		int endIndex = anyString.LastIndexOf(PERCENT_SIMBOY);		
		string returnval = string.Empty;
		if(endIndex != -1 ){
			returnval += (GetPropValueByKey(anyString.Substring(0, anyString.Length - 1)) * 100);
		}else{
			returnval += GetPropValueByKey(anyString);
		}
		
		return returnval;
	}
	
	/// <summary>
	/// Returns the absolute value, so a stored -0.3 reads as 0.3. A missing key yields 0.
	/// </summary>
	public float GetPropValueByKey(string key)
	{
		float returnval = 0;
		if(propMap_.ContainsKey(key)){
			returnval = Mathf.Abs(propMap_[key]);
		}
		return returnval;
	}

	/// <summary>
	/// Identity is the skill ID alone, and level is ignored.
	/// </summary>
	public bool Equals(SkillInfo skillInfo)
	{
		return skillInfo.GetID().Equals(GetID());
	}
	
	public JsonValue GetDesc()
	{
		return desc_;
	}
	
	/// <summary>
	/// Removes the first and last characters, for example "{hp}" gives "hp". Null or empty input is
	/// returned unchanged.
	/// </summary>
	public string GetKey(string val)
	{
		if(string.IsNullOrEmpty(val)){
			return val;
		}
		return val.Substring(1, val.Length - 2);
	}
	
	private int id_ = 1;
	private string name_;
	private int level_ = 1;
	//first:key, second:value
	private Dictionary<string, float> propMap_ = new Dictionary<string, float>();
	
	private JsonValue desc_;
	
	//主动还是被动
	private BattleSkillType type_;
	
	private BattleBuffType buffType_ = BattleBuffType.Negative;
	private BattleCastTarget castTarget_ = BattleCastTarget.none;
	
	private BattleSkillCastTime castTime_ = BattleSkillCastTime.Attack;
	
	private bool isAttack_;
	private JsonValue extraData_;	
	
}
