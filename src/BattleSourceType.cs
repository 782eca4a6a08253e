/// <summary>
/// Thirteen values: arena 0, rob 1, the rest counting on up to endSea at 12.
/// </summary>
public enum BattleSourceType
{
	arena = 0,
	rob = 1,
	story,
	friend,
	treasure,
	occupy,
	occupyVideo,
	guide,
	star,
	budoChallenge,
	budoMyGameLog,
	gvgLog,
	endSea,
}
