// Maze requests. MazeManager also broadcasts each code's number as the event key of its reply;
// UIMazePanel hears the fetch and the start under their numbers (23904, 23900).
public enum SFSCmd
{
	FETCH_MAZE_INFO = 23904,
	START_MAZE = 23900,
	OPEN_MAZE_BOX = 27002,
	USE_MAZE_ITEM = 27003,
	END_MAZE = 27004,
}
