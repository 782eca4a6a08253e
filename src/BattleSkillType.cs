/// <summary>
/// No named values; default(BattleSkillType) is an unnamed 0.
/// </summary>
public enum BattleSkillType
{
}
