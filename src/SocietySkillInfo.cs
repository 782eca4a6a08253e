/*
 * Holds one society skill's state (id, level and the step reached within that level) taken from a
 * server JSON entry. It asks SocietySkillManager for three configs: the one for the current level,
 * the one for the next level, and the buff config for the id. Init parses the entry and does the
 * lookups; Reset repeats only the lookups. After the ID or Level setters run, Reset must be called
 * before the config-backed properties follow the change. Next-level properties return 0 when there
 * is no next level, while the buff properties read buffConfig_ directly.
 */
using UnityEngine;

public class SocietySkillInfo {
	public SocietySkillInfo () {
	}

	/// <summary>
	/// The "times" field becomes the current step within the level.
	/// </summary>
	public void Init (MiniJson.JsonValue jsonValue) {
		id_ = jsonValue.Get ("id").GetInt();
		level_ = jsonValue.Get ("level").GetInt();
		curStep_ = jsonValue.Get("times").GetInt();
		
		curConfig_ = SocietySkillManager.GetInstance().GetConfig(id_, level_);
		// GetConfig gives null for a missing level above 0, so at the top level nextConfig_ is
		// null, while a missing level 0 comes back as an empty config object.
		nextConfig_ = SocietySkillManager.GetInstance().GetConfig(id_, level_+1);
		buffConfig_ = SocietySkillManager.GetInstance().GetBuffConfig(id_);
		
		// Only logs and carries on; the next-level getters below check for null, the other getters
		// read their config directly.
		if (buffConfig_ ==null || curConfig_==null || nextConfig_==null) {
			Debug.Log("配置出错了!level_"+level_+"curStep_"+curStep_);
		}
	}
	
	public void Reset() {
		curConfig_ = SocietySkillManager.GetInstance().GetConfig(id_, level_);
		nextConfig_ = SocietySkillManager.GetInstance().GetConfig(id_, level_+1);
		buffConfig_ = SocietySkillManager.GetInstance().GetBuffConfig(id_);
	}
	public SocietySkillConfig CurConfig {
		get { return curConfig_; }
	}
	public SocietySkillConfig NextConfig {
		get { return nextConfig_; }
	}
	public SocietySkillBuffConfig BuffConfig {
		get { return buffConfig_; }
	}
	
	/// <summary>
	/// The manager compares only the level with the highest level in the level table; the step is
	/// passed along but does not decide the result.
	/// </summary>
	public bool IsEndStage() {
		return SocietySkillManager.GetInstance ().IsEndStage (level_, curStep_);
	}
	
	public int ID {
		get { return id_; }
		set { id_ = value; }
	}	
	
	public int Level {
		get { return level_; }
		set { level_ = value; }
	}
	
	public int CurStep {
		get { return curStep_; }
		set { curStep_ = value; }
	}
	
	
	public string PropertyName {
		// Type indexes the manager's attribute key table, so Type 3 looks up the localized text
		// for user_attr_hp.
		get { return SocietySkillManager.GetInstance().GetPropertyName(buffConfig_.Type); }
	}
	
	public string Name { 
		get { return buffConfig_.Name; }
	}
	
	public int Type {
		get { return buffConfig_.Type; }
	}
	
	public int Duration {
		get { return buffConfig_.Duration; }
	}
	
	public int Source {
		get { return buffConfig_.Source; }
	}

	public int IconId {
		get { return buffConfig_.IconId; }
	}

	public float CurPropertyPercent {
		get { return curConfig_.Percent; }
	}
	
	/// <summary>
	/// Falls back to 0 when there is no next level, which is the case at the top level.
	/// </summary>
	public float NextPropertyPercent {
		get { 
			if (nextConfig_!=null) {
				return nextConfig_.Percent; 
			} else {
				return 0;
			}
		}
	}
	
	public int MaxStep {
		get { 			
			if (nextConfig_!=null) {
				return nextConfig_.MaxStep; 
			} else {
				return 0;
			}
		}
	}
	
	public int MoneyType {
		get { 			
			if (nextConfig_!=null) {
				return nextConfig_.MoneyType; 
			} else {
				return 0;
			}
		}
	}
	
	public int MoneyNums {
		get { 
			if (nextConfig_!=null) {
				return nextConfig_.MoneyNums; 
			} else {
				return 0;
			}
		}
	}
	
	SocietySkillConfig curConfig_;
	SocietySkillConfig nextConfig_;
	SocietySkillBuffConfig buffConfig_;
	
	int id_;
	int level_;
	int curStep_;
	float curPropertyPercent_;
	int moneyType_;
	int moneyNums_;
}
