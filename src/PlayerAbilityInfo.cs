/*
 * Ability data for a player. InitMySelf fills it from the local PlayerInfo, with combat stats
 * looked up by level, while Init reads another player's fields from JSON on top of the base
 * AbilityInfo parsing.
 */
using System.Collections.Generic;

public class PlayerAbilityInfo : AbilityInfo {
	protected string userId_;
	protected int nobility_;
	protected int arenaRank_;
	protected int robRank_;
	protected bool isFriend_;

	public void InitMySelf(){
		userId_ = PlayerInfo.GetInstance().GetUserId();
		name_ = PlayerInfo.GetInstance().GetUserName();
		icon_ = PlayerInfo.GetInstance().GetIcon();
		level_ = PlayerInfo.GetInstance().GetLevel();
		nobility_ = PlayerInfo.GetInstance().GetNobilityLevel();
		BattleInfo info = PlayerManager.GetInstance().GetBattleInfo(level_);
		attack_ = info.attack_;
		hp_ = info.hp_;
		armor_ = info.armor_;
		motion_ = info.motion_;
		hit_ = info.hit_;
		dodge_ = info.dodge_;
		critical_ = info.critical_;
		tenacity_ = info.tenacity_;
		
		isFriend_ = false;
		
		Dictionary<int, int> selectSkills = PlayerInfo.GetInstance().GetSelectedSkills();
		Dictionary<int, int> skillAvailable = PlayerInfo.GetInstance().GetSkillAvailable();
		// Builds one SkillPair per selected skill, pairing its id with its entry in the
		// available-skill map, or 0 when that id has no entry.
		int index = 0;
		skills_ = new SkillPair[selectSkills.Count];
		foreach (int key in selectSkills.Keys) {
			int val;
			if (!skillAvailable.TryGetValue(selectSkills[key], out val)) {
				val = 0;
			}
			SkillPair pair = new SkillPair(selectSkills[key], val);
			skills_[index++] = pair;
		}
	}
	
	public override void Init(MiniJson.JsonValue json){
		base.Init(json);
		userId_ = json.Get("gpId").GetString();
		// Falls back to the nobilityLevel key when nobility is null.
		if (json.Get("nobility").IsNull()) {
			nobility_ = json.Get("nobilityLevel").GetInt();
		} else {
			nobility_ = json.Get("nobility").GetInt();
		}
		arenaRank_ = json.Get("arenaRank").GetInt();
		robRank_ = json.Get("pillageRank").GetInt();
		// Any positive isFriend value marks a friend.
		isFriend_ = json.Get("isFriend").GetInt() > 0 ? true : false;
	}

	public override string GetUserId(){
		return userId_;
	}
	
	public void SetName(string name){
		name_ = name;
	}
	
	public void SetIcon(int icon){
		icon_ = icon;
	}

	/// <summary>
	/// The nobility level is reported as the star value.
	/// </summary>
	public override int GetStar(){
		return nobility_;
	}

	public override AbilityInfoType GetInfoType(){
		return AbilityInfoType.player;
	}

	public int GetArenaRank(){
		return arenaRank_;
	}

	public string GetArenaRankStr(){
		// Ranks of 9999 and above, and negative ranks, are shown as "10000+".
		if (arenaRank_ >= 9999 || arenaRank_ < 0) {
			return "10000+";
		}
		return arenaRank_.ToString();
	}
	
	public int GetRobRank(){
		return robRank_;
	}
	
	public bool IsFriend(){
		return isFriend_;
	}

	public string GetRobRankStr(){
		// Ranks past the configured limit, or negative ranks, show the limit followed by "+".
		if (robRank_ > GlobalConfigManager.RobRankLimitCount || robRank_ < 0) {
			return GlobalConfigManager.RobRankLimitCount + "+";
		}
		return robRank_.ToString();
	}
	
	public int SetHp(int hp){
		hp_ = hp;
		return hp_;
	}
}
