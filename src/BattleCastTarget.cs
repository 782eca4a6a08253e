/// <summary>
/// A single value, none, which is 0 and so the default.
/// </summary>
public enum BattleCastTarget
{
	none,
}
