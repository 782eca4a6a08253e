/*
 * Holds one row of warship level data: the stats granted at an id, level and step, plus the
 * experience, nobility rank, currency and inherit coin values tied to it and an item requirement.
 * Init fills every field from a JSON row, and CompareTo orders rows by ShipUtility's hash of id,
 * level and step, so sorted lists follow that hash.
 */
using System;
using UnityEngine;
using MiniJson;


public class WarShipLevelConfig:  IComparable
{
	public const int LEVELCOUNT = 100;
	public const int STEPCOUNT = 100;
	private int id_;
    private JsonValue requireKnapsack_ = null;
	private int level_;
	private int step_;

	private int attack_;                  //攻击
	private int armor_;                   //护甲
	private int hp_;                      //hp
	private int motion_;                  //机动
	private int hit_;                      //hit
	private int dodge_;
	private int critical_;
	private int tenacity_;                //韧性

	private int needNobility_;            //所需爵位

	private int exp_;                       //升级所需的经验

	private int currencyType_;

	private int currencyCount_;          //升级所需的货币

	private int inheritCoin_;

    private int knapsackType_;
    private int knapsackNum_;


    /// <summary>
    /// Each key except knapsack is read straight as an int.
    /// </summary>
    public void Init(JsonValue requireJson)
	{
		id_ = requireJson.Get("id").GetInt();
		level_ = requireJson.Get("level").GetInt();
		step_ = requireJson.Get("step").GetInt();

		//属性
		attack_ = requireJson.Get("attack").GetInt();
		armor_ = requireJson.Get("armor").GetInt();
		hp_ = requireJson.Get("hp").GetInt();
		motion_ = requireJson.Get("motion").GetInt();
		hit_ = requireJson.Get("hit").GetInt();
		dodge_ = requireJson.Get("dodge").GetInt();
		critical_ = requireJson.Get("critical").GetInt();
		tenacity_ = requireJson.Get("tenacity").GetInt();

		//exp
		exp_ = requireJson.Get("exp").GetInt();

		//needNobility
		needNobility_ = requireJson.Get("needNobility").GetInt();

		//currency
		currencyType_ = requireJson.Get("currencyType").GetInt();
		currencyCount_ = requireJson.Get("currency").GetInt();

		//inheritCoin_
		inheritCoin_ = requireJson.Get("inheritCoin").GetInt();

        // The knapsack value is a JSON array stored inside a string and is parsed here; the whole
        // array is kept in requireKnapsack_.
        requireKnapsack_ = MiniJson.JsonUtility.ToObjectFromJS(requireJson.Get("knapsack").GetString());
        if (requireKnapsack_ != null && !requireKnapsack_.IsNull())
        {
            // Each pass overwrites the type and count, so the scalar getters report the last array
            // entry; with a null or empty array they keep their previous values, 0 on a fresh
            // object.
            for (int i = 0; i < requireKnapsack_.GetLength(); i++)
            {
                knapsackType_ = requireKnapsack_.Get(i).Get("type").GetInt();
                knapsackNum_ = requireKnapsack_.Get(i).Get("num").GetInt();
            }
        }
	}

    public int GetKnapsackType()
    {
        return knapsackType_;
    }

    public int GetKnapsackNum()
    {
        return knapsackNum_;
    }

    public int GetInHeritCoin()
	{
		return inheritCoin_;
	}
	
	public int GetCurrencyType()
	{
		return currencyType_;
	}
	
	public int GetCurrencyCount()
	{
		return currencyCount_;
	}

	public int GetId()
	{
		return id_;
	}

    public JsonValue GetRequireKnapsack()
    {
        return requireKnapsack_;
    }

	public int GetLevel()
	{
		return level_;
	}

	public int GetStep()
	{
		return step_;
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

    public int GetHashId()
    {
        return ShipUtility.GetHashId(id_, level_, step_);
    }

	public int GetExp()
	{
		return exp_;
	}

	public int GetNeedNobility()
	{
		return needNobility_;
	}

    /// <summary>
    /// Anything that is not a WarShipLevelConfig, including null, compares equal (0).
    /// </summary>
    public int CompareTo(object other)
    {
        if (!(other is WarShipLevelConfig))
        {
            return 0;
        }
        WarShipLevelConfig targetConfig = ((WarShipLevelConfig)other);

        // Example: hashes 5 and 9 give -1, and 9 and 5 give 1.
        if (GetHashId() < targetConfig.GetHashId())
        {
            return -1;
        }

        if (GetHashId() == targetConfig.GetHashId())
        {
            return 0;
        }

        return 1;
    }
}
