/// <summary>
/// Return code enum with one member fixed at 2400.
/// </summary>
public enum ReturnCode
{
	ArmamentReinforceFail = 2400,
}
