/*
 * One level's row of the player config. Init copies each JSON field into a matching public int
 * field, for example exp into needExp_ and critical into baseCrit_. Only integers are kept, so the
 * object holds no reference to the JSON.
 */
using MiniJson;

public class PlayerConfig
{
	public int level_;
	public int needExp_;
	public int rewardPhysicalPower_;
	public int cabinGroupNum_;

	public int baseHp_;
	public int baseAttack_;
	public int baseArmor_;
	public int baseMotion_;
	public int baseHit_;
	public int baseDodge_;
	public int baseCrit_;
	public int baseTenacity_;

	public void Init(JsonValue requireJson)
	{
		level_ = requireJson.Get("level").GetInt();
		needExp_ = requireJson.Get("exp").GetInt();
		rewardPhysicalPower_ = requireJson.Get("pp").GetInt();
		cabinGroupNum_ = requireJson.Get("cabinGroupNum").GetInt();

		baseHp_ = requireJson.Get("hp").GetInt();
		baseAttack_ = requireJson.Get("attack").GetInt();
		baseArmor_ = requireJson.Get("armor").GetInt();
		baseMotion_ = requireJson.Get("motion").GetInt();
		baseHit_ = requireJson.Get("hit").GetInt();
		baseDodge_ = requireJson.Get("dodge").GetInt();
		baseCrit_ = requireJson.Get("critical").GetInt();
		baseTenacity_ = requireJson.Get("tenacity").GetInt();
	}
}
