/// <summary>
/// UNKNOWN and none share 0, so that value has two names; tw follows as 1 and the rest count on to
/// 8.
/// </summary>
public enum ChannelType
{
	UNKNOWN = 0,
	none = 0,
	tw,
	gamebase,
	velnevia_tw,
	velnevia_th,
	velnevia_esa,
	velnevia_pss,
	velnevia_au,
	Garvofen,
}
