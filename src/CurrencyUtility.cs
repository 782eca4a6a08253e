/*
 * Formats money amounts as text in four ways: short counts in thousands, counts grouped with
 * commas, a fee line that joins a coin part and a diamond part, and icon names looked up through
 * MoneyTypeHelper.
 */
using System.Globalization;

public static class CurrencyUtility
{
	private const long CUT_DOWN_LIMIT = 10000;
	private const long CUT_DOWN_UNIT = 1000;
	private const string CUT_DOWN_FORMAT = "{0}K";

	// From 10000 up a count is shown in thousands, so 25600 shows "25K".
	public static string CutDownNum(long num)
	{
		if (num < CUT_DOWN_LIMIT)
		{
			return num.ToString(CultureInfo.InvariantCulture);
		}
		// Integer division drops the remainder, so 10999 shows as 10K.
		return string.Format(CUT_DOWN_FORMAT, num / CUT_DOWN_UNIT);
	}

	public static string GetCommaNum(long num)
	{
		// The invariant culture with the #,0 pattern groups digits by threes, so 1234567 gives
		// 1,234,567.
		return num.ToString("#,0", CultureInfo.InvariantCulture);
	}

	public static string GetFeeText(int coin, int money)
	{
		string text = string.Empty;
		if (coin > 0)
		{
			// Coins are shortened by CutDownNum, while diamonds below are written in full.
			text = CutDownNum(coin) + " " + MoneyTypeHelper.GetMoneyTypeName(MoneyType.Coin);
		}
		if (money > 0)
		{
			if (text.Length > 0)
			{
				text += " + ";
			}
			text += money + " " + MoneyTypeHelper.GetMoneyTypeName(MoneyType.Diamond);
		}
		if (text.Length == 0)
		{
			// When neither part is positive, as with 0 coins and 0 diamonds, the text is 0.
			text = "0";
		}
		return text;
	}

	public static string GetIcon(MoneyType type)
	{
		return MoneyTypeHelper.GetCurrencyIconName(type);
	}
}
