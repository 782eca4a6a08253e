/// <summary>
/// Stage_16 is 1 and Stage_2 is 4: the number in each name halves as the value rises by one.
/// </summary>
public enum BudoStage
{
	Stage_16 = 1,
	Stage_8 = 2,
	Stage_4 = 3,
	Stage_2 = 4,
}
