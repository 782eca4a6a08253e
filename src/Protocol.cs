/// <summary>
/// Holds a nested enum of command ids with one explicit number.
/// </summary>
public class Protocol
{
	public enum CommandId
	{
		EXCHANGE_SLOT = 23101,
	}
}
