/// <summary>
/// Coin 1, Diamond 2, Repute 3; no value is 0.
/// </summary>
public enum MoneyType
{
	Coin = 1,
	Diamond = 2,
	Repute = 3
}
