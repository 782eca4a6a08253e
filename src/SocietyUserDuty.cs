/// <summary>
/// Duty enum whose single named member, Member, has value 2.
/// </summary>
public enum SocietyUserDuty
{
	Member = 2,
}
