/// <summary>
/// Maps each of the three MoneyType values to PlayerInfo's balance check and cost calls, an icon
/// name, and localized name and shortage texts from LanguageManager. A value outside the three
/// gives false, changes nothing, or gives an empty string. CutDown reads the balance before
/// spending, so the notice carries the old balance and a negative change: spending 30 coins from
/// 100 sends a CurrencyPack of Coin, 100 and -30. GetCurrencyIconKey returns the same string as
/// GetCurrencyIconName.
/// </summary>
public static class MoneyTypeHelper
{
	public static bool CheckEnough(MoneyType type, int count)
	{
		switch (type)
		{
		case MoneyType.Coin:
			return PlayerInfo.GetInstance().IsCoinEnough(count);
		case MoneyType.Diamond:
			return PlayerInfo.GetInstance().IsMoneyEnough(count);
		case MoneyType.Repute:
			return PlayerInfo.GetInstance().IsReputeEnough(count);
		}
		return false;
	}

	// Takes the count off the player's balance; with isNotify the panels hear the change.
	public static void CutDown(MoneyType type, int count, bool isNotify)
	{
		int last = 0;
		switch (type)
		{
		case MoneyType.Coin:
			last = PlayerInfo.GetInstance().GetCoin();
			PlayerInfo.GetInstance().CostCoin(count);
			break;
		case MoneyType.Diamond:
			last = PlayerInfo.GetInstance().GetMoney();
			PlayerInfo.GetInstance().CostMoney(count);
			break;
		case MoneyType.Repute:
			last = PlayerInfo.GetInstance().GetRepute();
			PlayerInfo.GetInstance().CostRepute(count);
			break;
		default:
			return;
		}
		if (isNotify)
		{
			NetUtility.SendCurrencyMessage(new CurrencyPack(type, last, -count));
		}
	}

	public static string GetCurrencyIconName(MoneyType type)
	{
		switch (type)
		{
		case MoneyType.Coin:
			return "coin";
		case MoneyType.Diamond:
			return "diamond";
		case MoneyType.Repute:
			return "repute";
		}
		return string.Empty;
	}

	public static string GetCurrencyIconKey(MoneyType type)
	{
		return GetCurrencyIconName(type);
	}

	public static string GetMoneyTypeName(MoneyType type)
	{
		switch (type)
		{
		case MoneyType.Coin:
			return LanguageManager.GetInstance().GetText("player_info_coin");
		case MoneyType.Diamond:
			return LanguageManager.GetInstance().GetText("player_info_money");
		case MoneyType.Repute:
			return LanguageManager.GetInstance().GetText("player_info_repute");
		}
		return string.Empty;
	}

	public static string GetMoneyTypeNoEnough(MoneyType type)
	{
		switch (type)
		{
		case MoneyType.Coin:
			return LanguageManager.GetInstance().GetText("basic_no_coin");
		case MoneyType.Diamond:
			return LanguageManager.GetInstance().GetText("basic_no_enough_money");
		case MoneyType.Repute:
			return LanguageManager.GetInstance().GetText("basic_no_enough_repute");
		}
		return string.Empty;
	}
}
