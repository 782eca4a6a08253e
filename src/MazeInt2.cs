/// <summary>
/// int类型的二位向量
/// </summary>
public class MazeInt2
{
    /// <summary>
    /// Stores both coordinates as given, with no range check.
    /// </summary>
    public MazeInt2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
    public int x { get; set; }
    public int y { get; set; }
}
