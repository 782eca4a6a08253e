/// <summary>
/// Names war-ship status codes, each with an explicit number.
/// </summary>
public enum StateCodeWarShip
{
	NeedNoblility = 1053,
	noWarShip = 3201,
	noEnoughMaterial = 3204,
	upLevelWarShipError = 3206,
}
