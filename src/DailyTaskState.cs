/// <summary>
/// Three task states, numbered 0 to 2: UnStart, Start and Finish.
/// </summary>
public enum DailyTaskState
{
	UnStart = 0,
	Start = 1,
	Finish = 2,
}
