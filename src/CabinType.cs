/// <summary>
/// Three cabin kinds: living 0, business 1, military 2.
/// </summary>
public enum CabinType
{
	living = 0,
	business = 1,
	military = 2,
}
