/// <summary>
/// Three pay event states, with None as the zero default.
/// </summary>
public enum PayEventState
{
	None,
	Finish,
	End,
}
