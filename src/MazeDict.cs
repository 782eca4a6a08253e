/// <summary>
/// Values copied from CellPasss.Start and End, so they stay equal.
/// </summary>
public enum MazeDict
{
	START = (int)CellPasss.Start,
	END = (int)CellPasss.End,
}
