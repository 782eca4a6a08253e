/*
 * Holds one player's pillage profile: rank, pillage coin, optional guild, and the ability fields
 * inherited from AbilityInfo. InitMyself builds the local player from reply JSON plus local player
 * data and the level's BattleInfo stats. InitFromLog reads every field from a log entry instead.
 * Save writes the keys that InitFromLog and InitBasic read, so a saved entry can be loaded back,
 * with only attack, armor, hp and motion among the combat stats.
 */
using UnityEngine;

public class RobPlayerInfo : AbilityInfo
{
	protected string userId_;
	protected int nobility_;
	protected int rank_;

	protected long robCoin_;

    protected SocietyInfo society_;
	public RobPlayerInfo ()
	{
	}
	
	/// <summary>
	/// The JSON supplies only rank, coin and guild; RefreshMySelf fills identity and stats
	/// afterwards.
	/// </summary>
	public void InitMyself (MiniJson.JsonValue json)
	{
		InitBasic(json);
		RefreshMySelf ();
	}

	protected void InitBasic(MiniJson.JsonValue json)
	{
		rank_ = json.Get ("rank").GetInt();
		robCoin_ = json.Get("pillageCoin").GetLong();
		// A guild is created only when the key is not null; otherwise society_ keeps its previous
		// value, which is null on a new object.
		if (!json.Get("society").IsNull())
		{
			society_ = new SocietyInfo();
			society_.Init(json.Get("society"));
		}
	}
	
	/// <summary>
	/// Copies identity from PlayerInfo, then takes the combat stats from the BattleInfo for the
	/// player's current level, so level_ must be set before the lookup.
	/// </summary>
	public void RefreshMySelf ()
	{
		userId_ = PlayerInfo.GetInstance ().GetUserId ();
		name_ = PlayerInfo.GetInstance ().GetUserName ();
		icon_ = PlayerInfo.GetInstance ().GetIcon ();
		level_ = PlayerInfo.GetInstance ().GetLevel ();
		nobility_ = PlayerInfo.GetInstance().GetNobilityLevel();
		BattleInfo battleInfo = PlayerManager.GetInstance().GetBattleInfo(
			level_);
		attack_ = battleInfo.attack_;
		hp_ = battleInfo.hp_;
		armor_ = battleInfo.armor_;
		motion_ = battleInfo.motion_;
		hit_ = battleInfo.hit_;
		dodge_ = battleInfo.dodge_;
		critical_ = battleInfo.critical_;
		tenacity_ = battleInfo.tenacity_;

	}

	/// <summary>
	/// Reads rank, coin and guild through InitBasic, then overwrites identity and four combat stats
	/// from the same JSON.
	/// </summary>
	public void InitFromLog(MiniJson.JsonValue json)
	{
		InitBasic (json);
		userId_ = json.Get("gpId").GetString();
		name_ = json.Get ("name").GetString ();
		icon_ = json.Get ("icon").GetInt();
		level_ = json.Get ("level").GetInt();
		attack_ = json.Get ("attack").GetInt();
		armor_ = json.Get ("armor").GetInt();
		hp_ = json.Get ("hp").GetInt();
		motion_ = json.Get ("motion").GetInt();
		nobility_ = json.Get ("nobility").GetInt();
	}
	
	public override  MiniJson.JsonValue Save ()
	{
		MiniJson.JsonValue json = new MiniJson.JsonValue ();
		json.Add ("gpId", userId_);
		json.Add ("name", name_);
		json.Add ("icon", icon_);
		json.Add ("level", level_);
		json.Add ("rank", rank_);
		json.Add("pillageCoin", robCoin_);
		json.Add ("attack", attack_);
		json.Add ("armor", armor_);
		json.Add ("hp", hp_);
		json.Add ("motion", motion_);
		json.Add ("nobility", nobility_);

		// The guild is written as a nested object with id, name, logo and isKing.
		if (society_ != null)
		{
			json.Add("society", ToJsonValue());
		}

		return json;
	}

	private MiniJson.JsonValue ToJsonValue()
	{
		MiniJson.JsonValue js = new MiniJson.JsonValue();
		js.Add("id", society_.GetSocietyID());
		js.Add("name", society_.GetSocietyName());
		js.Add("logo", society_.GetSocietyLogoID());
		js.Add("isKing", society_.IsKing());
		return js;
	}

    public SocietyInfo GetSociety()
    {
        return society_;
    }
	public override string GetUserId ()
	{
		return userId_;
	}
	
	public string GetUserName ()
	{
		return name_;
	}

	public int GetNobility()
	{
		return nobility_;
	}

    /// <summary>
    /// Star level for this info type is the nobility value.
    /// </summary>
    public override int GetStar()
    {
        return nobility_;
    }
	
	public void SetNobility(int nobility)
	{
		nobility_ = nobility;
	}
	
	public override int GetIcon ()
	{
		return icon_;
	}
	
	public override int GetLevel ()
	{
		return level_;
	}
	
	public int GetRank ()
	{
		return rank_;
	}

	public long GetRobCoin()
	{
		return robCoin_;
	}

	public void AddRobCoin(int AddCoin)
	{
		robCoin_ += AddCoin;
	}

	/// <summary>
	/// True when the first three characters of the user ID are "sys"; the ID must have at least
	/// three characters.
	/// </summary>
	public bool IsSysAccount()
	{
		string type = GetUserId().Substring(0, 3);
		return type == "sys";
	}

	public override AbilityInfoType GetInfoType ()
	{
		return AbilityInfoType.robPlayer;
	}
}
