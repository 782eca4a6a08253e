/*
 * Holds one logo's id, its price as a currency type and amount, and a count limit, all read from
 * JSON by Init; instances sort by logo id ascending.
 */
using System;
using MiniJson;

public class SocietyLogoConfig : IComparable
{
	private int logoId_;
	private MoneyType moneyType_;
	private int moneyCount_;
	private int countLimit_;

	public void Init(JsonValue json)
	{
		logoId_ = json.Get("id").GetInt();
		moneyType_ = (MoneyType)json.Get("currencyType").GetInt();
		moneyCount_ = json.Get("currency").GetInt();
		countLimit_ = json.Get("countLimit").GetInt();
	}

	public int GetLogoId()
	{
		return logoId_;
	}

	public MoneyType GetMoneyType()
	{
		return moneyType_;
	}

	public int GetMoneyCount()
	{
		return moneyCount_;
	}

	public int GetCountLimit()
	{
		return countLimit_;
	}

	/// <summary>
	/// An argument that is not a SocietyLogoConfig compares as equal, just like two configs sharing
	/// an id.
	/// </summary>
	public int CompareTo(object other)
	{
		if (!(other is SocietyLogoConfig))
		{
			return 0;
		}

		SocietyLogoConfig config = (SocietyLogoConfig)other;

		if (logoId_ < config.GetLogoId())
		{
			return -1;
		}
		if (logoId_ == config.GetLogoId())
		{
			return 0;
		}
		return 1;
	}
}
