/// <summary>
/// Names the status code 1023 as HasGottenTask.
/// </summary>
public enum StatusCodeType
{
	HasGottenTask = 1023,
}
