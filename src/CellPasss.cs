/// <summary>
/// Wall 1, Start 4, End 5, then Nav 6, Chance 7, Took 8; 0, 2 and 3 have no name.
/// </summary>
public enum CellPasss
{
	Wall = 1,
	Start = 4,
	End = 5,
	Nav,
	Chance,
	Took,
}
