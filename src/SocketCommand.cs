/// <summary>
/// Command enum whose one member, UpLevelWarship, carries code 23500.
/// </summary>
public enum SocketCommand
{
	UpLevelWarship = 23500,
}
