/// <summary>
/// Four ability-info kinds, numbered 0 to 3 in declared order.
/// </summary>
public enum AbilityInfoType
{
	other,
	player,
	robPlayer,
	storyEnemy,
}
