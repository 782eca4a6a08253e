/// <summary>
/// Seven rank kinds, numbered zero to six in declaration order.
/// </summary>
public enum RankType
{
	arena,
	rob,
	sailor,
	fame,
	like,
	devote,
	endSea,
}
