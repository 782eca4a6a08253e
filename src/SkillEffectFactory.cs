/*
 * Holds effect configurations for skills as a single scene instance. Awake registers the instance
 * and maps each boss effect factory by its bossSkillName. GetSkillEffect first asks the factory
 * mapped to bossId and falls back to the shared effects or fastEffects arrays indexed by skillId.
 */
using UnityEngine;
using System.Collections.Generic;

 
/// <summary>
/// 专门用于加载特效，包括企业技能、大炮技能以及npc技能，最后一种由于还是自己添加，所以不在此列
/// </summary>
public class SkillEffectFactory : MonoBehaviour {
	
	private static SkillEffectFactory instance_ = null;
	public EffectConfig[] effects;
	public EffectConfig[] fastEffects;
	public BossSkillEffectFactory[] bossEffects;
	private Dictionary<string, BossSkillEffectFactory> bossEffectMap = new Dictionary<string, BossSkillEffectFactory>();
	public void Awake(){
		// A second Awake only logs, then replaces the stored instance.
		if(instance_ != null){
			Debug.Log("Constructor twice!!!" + gameObject.name);		 
		}
		instance_ = this;		 
		//这里初始化任何东西  构造函数中不要加任何东西	
		instance_.Init();
	}
	
	public static SkillEffectFactory GetInstance(){
		return instance_;
	}
	
	
	private void Init(){
		foreach(BossSkillEffectFactory item in bossEffects){
			// A later entry with the same bossSkillName overwrites an earlier one.
			bossEffectMap[item.bossSkillName] = item;
		}
	}
	
	
	public EffectConfig GetSkillEffect(string bossId, int skillId, bool isFast){
		if(bossEffectMap.ContainsKey(bossId)){
			EffectConfig config =  bossEffectMap[bossId].GetSkillEffect(skillId, isFast);
			// A null config from the boss factory falls through to the shared tables. Example:
			// skillId 2 with 5 effects gives effects[2], or fastEffects[2] when isFast is true.
			if(config != null)
			{
				return config;
			}
		}
		Debug.Log(fastEffects.Length + " the id is " + skillId);
		if(skillId >= effects.Length){
			// A skillId at or past the length of effects yields a fresh default EffectConfig.
			return new EffectConfig();
		}
		
		if(isFast){
			return fastEffects[skillId];
		}
		return effects[skillId];
	}
	
	/// <summary>
	/// The default cannon effect is the cannon_ of entry 0 in the chosen array.
	/// </summary>
	public CannonEffectContent GetDefaultCannonEffect(bool isFast){
		if(isFast){
			return fastEffects[0].cannon_;
		}
		Debug.Log(effects[0].cannon_);
		return effects[0].cannon_;
	}
 
	
	public void DestroyIt(){
		DestroyImmediate(gameObject);
	}
	
}
