/// <summary>
/// A single value, Negative, which is 0 and so the default.
/// </summary>
public enum BattleBuffType
{
	Negative,
}
