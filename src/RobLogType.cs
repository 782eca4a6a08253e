/// <summary>
/// Three rob log kinds, numbered zero to two by order.
/// </summary>
public enum RobLogType
{
	attack,
	defend,
	convoy,
}
