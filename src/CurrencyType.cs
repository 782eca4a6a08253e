/// <summary>
/// Holds a single integer constant, Money, whose value is 1.
/// </summary>
public class CurrencyType
{
	public const int Money = 1;
}
