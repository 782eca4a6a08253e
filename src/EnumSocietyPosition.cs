/// <summary>
/// Declares one member, SOCIETY_DUTY_COMMEN, fixed at the value 2.
/// </summary>
public enum EnumSocietyPosition
{
	SOCIETY_DUTY_COMMEN = 2,
}
