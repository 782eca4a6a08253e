// Maze requests. MazeManager also broadcasts each code's number as the event key of its reply.
public enum SFSCmd
{
	FETCH_MAZE_INFO = 27000,
	START_MAZE = 27001,
	OPEN_MAZE_BOX = 27002,
	USE_MAZE_ITEM = 27003,
	END_MAZE = 27004,
}
