/// <summary>
/// Five platform kinds, numbered 0 to 4, with Dummy as the default.
/// </summary>
public enum PlatformType
{
	Dummy,
	ND91,
	PPIOS,
	VelneVia,
	Garvofen,
}
