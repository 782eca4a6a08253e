/// <summary>
/// Names the numeric status codes 1 and 4 for login and finish.
/// </summary>
public enum StatStatus
{
	stat_login = 1,
	stat_finish = 4,
}
