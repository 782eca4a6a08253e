/*
 * Holds the scene objects built for a maze. It answers end and walkability queries from the config
 * grid captured at construction, not from those objects.
 */
using UnityEngine;

public class MazeMapInfo
{

    GameObject[,] datas_; //地图的平面对象
    GameObject player_; //玩家对象
    GameObject end_; //结束对象

	MazeConfig curLevelConfig = null;

    public MazeMapInfo(GameObject[,] datas, GameObject player, GameObject end)
    {
        datas_ = datas;
        player_ = player;
        end_ = end;

		curLevelConfig = MazeManager.Instance.CurConfig;
    }

    public GameObject[,] GetDatas()
    {
        return datas_;
    }

    public GameObject GetPlayer()
    {
        return player_;
    }

    public GameObject GetEnd()
    {
        return end_;
    }

    /// <summary>
    /// Indexes by truncating casts without bounds checks, so out-of-range coordinates throw
    /// IndexOutOfRangeException.
    /// </summary>
    public GameObject GetData(Vector2 meshPos)
    {
        return datas_[(int)meshPos.x, (int)meshPos.y];
    }

    /// <summary>
    /// 是否是终点
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool IsEnd(Vector2 pos)
    {
        // x is the row (first array index) and y the column. Coordinates are rounded, so (1.4,
        // 2.6) checks cell [1,3], and anything outside the grid is not the end.
        int xIndex = Mathf.RoundToInt(pos.x);
        int yIndex = Mathf.RoundToInt(pos.y);
        if (yIndex < 0 || xIndex < 0)
        {
            return false;
        }
		if (yIndex >= curLevelConfig.Column || xIndex >= curLevelConfig.Row)
        {
            return false;
        }
		if (curLevelConfig.Datas[xIndex, yIndex] == (int)(CellPasss.End))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 给出坐标，判断是否可以行走
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool IsWalkable(Vector2 pos)
    {
        int xIndex = Mathf.RoundToInt(pos.x);
        int yIndex = Mathf.RoundToInt(pos.y);
        if (yIndex < 0 || xIndex < 0)
        {
            return false;
        }
		if (yIndex >= curLevelConfig.Column || xIndex >= curLevelConfig.Row)
        {
            return false;
        }
		// Every value except Wall counts as walkable, including start, end, nav and chance cells.
		if (curLevelConfig.Datas[xIndex, yIndex] != (int)CellPasss.Wall)
        {
            return true;
        }
        return false;
    }
}
