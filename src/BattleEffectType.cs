/// <summary>
/// A single value, magic, which is 0 and so the default.
/// </summary>
public enum BattleEffectType
{
	magic,
}
