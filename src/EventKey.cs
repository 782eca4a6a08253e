// Event keys heard as X.ToString(), so they are numbers: the maze codes MazeManager broadcasts.
public class EventKey
{
	public const short READ_RES_ADD_BOX_MSG = (short)SFSCmd.OPEN_MAZE_BOX;
}
