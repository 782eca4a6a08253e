/// <summary>
/// Enum whose two members carry the fixed codes 20009 and 20010.
/// </summary>
public enum ProtocolsID
{
	PullGift = 20009,
	GetGift = 20010,
}
