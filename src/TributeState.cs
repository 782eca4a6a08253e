/// <summary>
/// Three tribute states with implicit values 0, 1 and 2, in declared order.
/// </summary>
public enum TributeState
{
	noHelp,
	helped,
	fetched,
}
