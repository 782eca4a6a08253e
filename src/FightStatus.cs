/// <summary>
/// Two states: Idel at 0 and Fight at 1.
/// </summary>
public enum FightStatus
{
	Idel = 0,
	Fight = 1,
}
