/// <summary>
/// Chat kinds World to PrivateChat run 1 to 4; 0 has no name.
/// </summary>
public enum ChatType
{
	World = 1,
	Society = 2,
	System = 3,
	PrivateChat = 4,
}
