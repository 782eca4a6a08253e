/// <summary>
/// Attack is 0 and nullNow follows as 1.
/// </summary>
public enum BattleSkillCastTime
{
	Attack = 0,
	nullNow,
}
