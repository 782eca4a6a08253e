/// <summary>
/// Three pay event kinds, with Common as the zero default.
/// </summary>
public enum PayEventType
{
	Common,
	SinglePay,
	Specify,
}
