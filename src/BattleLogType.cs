/// <summary>
/// Five log kinds, numbered 0 to 4 in declared order.
/// </summary>
public enum BattleLogType
{
	skillCast,
	mount,
	unmount,
	play,
	instance,
}
