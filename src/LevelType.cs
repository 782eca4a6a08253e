/// <summary>
/// Two values, normal 0 and elite 1; the default is normal.
/// </summary>
public enum LevelType
{
	normal,
	elite,
}
