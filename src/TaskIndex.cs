/// <summary>
/// A single task index value, COUNT, set to 1.
/// </summary>
public enum TaskIndex
{
	COUNT = 1,
}
