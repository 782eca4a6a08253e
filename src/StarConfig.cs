/*
 * Holds one star's settings read from a JSON object: its ids, level type, description, coin cost,
 * two reward names with counts and eight combat stats. It also keeps a list of enemies added
 * afterwards. Init reads each field with Get(...).GetInt or GetString and derives the sign id from
 * the star id through GlobalConfig.CalSignId. The node type starts as locked, both on construction
 * and on each Init, and changes only through SetFightType and SetLockType.
 */
using System.Collections.Generic;
using MiniJson;

public class StarConfig
{
	private int starId_;
	private int signId_;
	private LevelType levelType_;
	private DivineMapNodeType nodeType_;
	private string starDesc_;
	private int costCoin_;

	private string reward1_;
	private int num1_;
	private string reward2_;
	private int num2_;

	private int attack_;
	private int armor_;
	private int hp_;
	private int motion_;
	private int hit_;
	private int dodge_;
	private int critical_;
	private int tenacity_;

	private List<StarEnemy> enemies_ = new List<StarEnemy>();

	public StarConfig()
	{
		nodeType_ = DivineMapNodeType.locked;
	}

	public void Init(JsonValue jsonData)
	{
		// Resets the node type so a re-initialised config starts locked again; the enemy list is
		// not cleared here, so enemies added earlier stay.
		nodeType_ = DivineMapNodeType.locked;

		starId_ = jsonData.Get("id").GetInt();
		signId_ = GlobalConfig.CalSignId(starId_);
		levelType_ = (LevelType)jsonData.Get("levelType").GetInt();
		starDesc_ = jsonData.Get("desc").GetString();
		costCoin_ = jsonData.Get("costCoin").GetInt();

		reward1_ = jsonData.Get("reward1").GetString();
		num1_ = jsonData.Get("num1").GetInt();
		reward2_ = jsonData.Get("reward2").GetString();
		num2_ = jsonData.Get("num2").GetInt();

		attack_ = jsonData.Get("attack").GetInt();
		armor_ = jsonData.Get("armor").GetInt();
		hp_ = jsonData.Get("hp").GetInt();
		motion_ = jsonData.Get("motion").GetInt();
		hit_ = jsonData.Get("hit").GetInt();
		dodge_ = jsonData.Get("dodge").GetInt();
		critical_ = jsonData.Get("critical").GetInt();
		tenacity_ = jsonData.Get("tenacity").GetInt();
	}

	public int GetStarId()
	{
		return starId_;
	}

	public int GetSignId()
	{
		return signId_;
	}

	public string GetGameObjectId()
	{
		// For example, signId_ 3 and starId_ 12 give "StarNode_3_12".
		return "StarNode_" + signId_ + "_" + starId_;
	}

	public LevelType GetLevelType()
	{
		return levelType_;
	}

	public bool IsBoss()
	{
		// Any level type other than normal and elite counts as a boss.
		return levelType_ != LevelType.normal && levelType_ != LevelType.elite;
	}

	public string GetStarDesc()
	{
		return starDesc_;
	}

	public int GetCostCoin()
	{
		return costCoin_;
	}

	public string GetReward1()
	{
		return reward1_;
	}

	public int GetNum1()
	{
		return num1_;
	}

	public string GetReward2()
	{
		return reward2_;
	}

	public int GetNum2()
	{
		return num2_;
	}

	public int GetAttack()
	{
		return attack_;
	}

	public int GetArmor()
	{
		return armor_;
	}

	public int GetHp()
	{
		return hp_;
	}

	public int GetMotion()
	{
		return motion_;
	}

	public int GetHit()
	{
		return hit_;
	}

	public int GetDodge()
	{
		return dodge_;
	}

	public int GetCritical()
	{
		return critical_;
	}

	public int GetTenacity()
	{
		return tenacity_;
	}

	public DivineMapNodeType GetNodeType()
	{
		return nodeType_;
	}

	public void SetFightType()
	{
		nodeType_ = DivineMapNodeType.fight;
	}

	public void SetLockType()
	{
		nodeType_ = DivineMapNodeType.locked;
	}

	public List<StarEnemy> GetEnemies()
	{
		return enemies_;
	}

	public void AddEnemy(StarEnemy enemy)
	{
		enemies_.Add(enemy);
	}

	public StarEnemy GetLastEnemy()
	{
		// Stays null when no enemy has been added yet.
		StarEnemy enemy = null;
		if (enemies_.Count > 0)
		{
			enemy = enemies_[enemies_.Count - 1];
		}
		return enemy;
	}
}
