/// <summary>
/// Request codes, with each member set to its explicit protocol number.
/// </summary>
public enum NetProtocol
{
	KTRequestGetFameRank = 20014,
	KTRequestGetLikeRank = 20015,
	KTRequestFireSailor = 21207,
	KTRequestEmploySailor = 21218,
	KTRequestGetSailorRank = 21219,
}
