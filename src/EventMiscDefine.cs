// Event keys heard as X.ToString(), so they are numbers: the maze codes MazeManager broadcasts.
public class EventMiscDefine
{
	public const short GM_GAME_END_MSG = (short)SFSCmd.END_MAZE;
	public const short GM_USE_MAZE_ITEM_MSG = (short)SFSCmd.USE_MAZE_ITEM;
	public const short GM_RECEIVE_MAZE_BOX_MSG = (short)SFSCmd.OPEN_MAZE_BOX;
}
