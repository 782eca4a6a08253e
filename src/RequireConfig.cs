/*
 * Holds one requirement read from JSON: an id, a currency type and amount, a minimum level, VIP
 * level and story id, a sort order and a version code. Init must run before the getters return
 * anything but zero, and instances sort by order_ ascending through CompareTo.
 */
using System;
using MiniJson;

public class RequireConfig : IComparable
{
	public int id_;
	public MoneyType moneyType_;
	public int moneyCount_;
	public int limitLevel_;
	public int vipLevel_;
	public int order_;
	public int storyId_;

	/// <summary>
	/// Private, unlike the other fields, and read only through the non-virtual GetVersionCode.
	/// </summary>
	private int versionCode_;

	public virtual void Init(JsonValue requireJson)
	{
		id_ = requireJson.Get("id").GetInt();
		order_ = requireJson.Get("order").GetInt();
		// The integer is cast to MoneyType as it stands; RequireConfigHelper treats any value
		// above zero as a real currency.
		moneyType_ = (MoneyType)requireJson.Get("currencyType").GetInt();
		moneyCount_ = requireJson.Get("currency").GetInt();
		limitLevel_ = requireJson.Get("level").GetInt();
		vipLevel_ = requireJson.Get("vipLevel").GetInt();
		storyId_ = requireJson.Get("storyId").GetInt();
		versionCode_ = requireJson.Get("versionCode").GetInt();
	}

	public virtual int GetId()
	{
		return id_;
	}

	public virtual MoneyType GetCurrencyType()
	{
		return moneyType_;
	}

	public virtual int GetCurrencyCount()
	{
		return moneyCount_;
	}

	public virtual int GetLimitLevel()
	{
		return limitLevel_;
	}

	public virtual int GetVipLevel()
	{
		return vipLevel_;
	}

	public virtual int GetOrder()
	{
		return order_;
	}

	public int GetVersionCode()
	{
		return versionCode_;
	}

	/// <summary>
	/// Compares order_ only, so two configs with the same order count as equal, and so does any
	/// argument that is not a RequireConfig.
	/// </summary>
	public virtual int CompareTo(object other)
	{
		if (!(other is RequireConfig))
		{
			return 0;
		}

		RequireConfig config = (RequireConfig)other;

		if (GetOrder() < config.GetOrder())
		{
			return -1;
		}
		if (GetOrder() == config.GetOrder())
		{
			return 0;
		}
		return 1;
	}
}
