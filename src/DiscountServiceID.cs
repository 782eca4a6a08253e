/// <summary>
/// Holds one service id constant, ARTIFACT_UPGRATECOST, whose value is 17.
/// </summary>
public class DiscountServiceID
{
	public const int ARTIFACT_UPGRATECOST = 17;
}
