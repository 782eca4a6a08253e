/// <summary>
/// Buy state of a store item: 0 not bought, 1 bought, 2 bought by others.
/// </summary>
public enum StoreItemBuyState
{
	notBuy = 0,
	bought = 1,
	boughtByOthers = 2,
}
