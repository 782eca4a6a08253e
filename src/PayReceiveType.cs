/// <summary>
/// Two receive kinds, with Center as the zero default.
/// </summary>
public enum PayReceiveType
{
	Center,
	Finish,
}
