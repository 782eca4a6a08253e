/// <summary>
/// Two quest command codes: 316 turns watching on, 317 off.
/// </summary>
public class CommandType
{
	public const int QUEST_CMD_WATCH_ON = 316;
	public const int QUEST_CMD_WATCH_OFF = 317;
}
