/// <summary>
/// Holds a money type with a start count and an add count, all set by its constructor.
/// </summary>
public class CurrencyPack
{
	public MoneyType currencyType_;
	public int startNum_;
	public int addNum_;

	public CurrencyPack(MoneyType currencyType, int startNum, int addNum)
	{
		currencyType_ = currencyType;
		startNum_ = startNum;
		addNum_ = addNum;
	}
}
