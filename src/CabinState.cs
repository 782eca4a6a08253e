/// <summary>
/// Five states, numbered 0 to 4 in declared order.
/// </summary>
public enum CabinState
{
	closed,
	reset,
	building,
	upgrading,
	working,
}
