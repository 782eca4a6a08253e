/// <summary>
/// Eight values numbered 0 to 7 in declaration order, None first.
/// </summary>
public enum KnapsackGroupType
{
	None,
	Card,
	Armament,
	ArmamentStepBook,
	Crystal,
	TreasureMap,
	MetallElement,
	MazeTools,
}
