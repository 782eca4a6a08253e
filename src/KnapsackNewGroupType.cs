/// <summary>
/// Two values: None is 0 and CRYSTAL is 1.
/// </summary>
public enum KnapsackNewGroupType
{
	None,
	CRYSTAL,
}
