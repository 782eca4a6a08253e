/// <summary>
/// Three states of a pay activity, numbered 0 to 2 in order.
/// </summary>
public enum PayAcitivityState
{
	Process,
	Finish,
	End,
}
