/*
 * Loads one maze level from JSON into a row-by-column grid of tile codes plus item counts, and can
 * write it back out or copy it. Init fills datas row by row and records the cells that hold the
 * start and end codes; Save emits the same keys that Init reads. GetLevelNodeData indexes the grid
 * with pos.x as the row and pos.y as the column.
 */
using MiniJson;
using System.Collections.Generic;
using UnityEngine;

///记录走迷宫的配置数据  
public class MazeLevelConfig
{
    //配置名字   
    public string level;
    //行数   
    public int row;
    //列数   
    public int column;
    //地块元素   
    public int[,] datas;

    public Vector2 startPos;

    public Vector2 endPos;

    /// <summary>
    /// Item counts per knapsack type from the level's knapsacks array; when a type repeats, the
    /// last count is kept.
    /// </summary>
    private Dictionary<KnapsackType, int> knapsackMap = new Dictionary<KnapsackType, int>();
   
    private static string LEVEL_KEY = "level";
    private static string DATA_KEY = "data";
    /// <summary>  
    /// 初始化  
    /// </summary>  
    /// <param name="json"></param>  
    public void Init(JsonValue json)
    {
        level = json.Get(LEVEL_KEY).GetString();
        row = json.Get("row").GetInt();
        column = json.Get("column").GetInt();
        datas = new int[row, column];
        JsonValue jsonData = json.Get(DATA_KEY);
        // Row i of the data array fills datas[i, *]. If several cells carry the start or end code,
        // the last one scanned wins; if none does, the position stays at (0,0).
        for (int i = 0; i < row; ++i)
        {
            JsonValue rowData = jsonData.Get(i);
            for (int j = 0; j < column; ++j)
            {
                datas[i, j] = rowData.Get(j).GetInt();
                if (datas[i, j] == (int) MazeDict.START)
                {
                    // Positions are stored as (row, column).
                    startPos = new Vector2(i, j);
                }
                else if (datas[i, j] == (int) MazeDict.END)
                {
                    endPos = new Vector2(i, j);
                }
            }
        }

        knapsackMap.Clear();
        JsonValue knapsacks = json.Get("knapsacks");
        for (int i = 0; i < knapsacks.GetLength(); i++)
        {
            JsonValue knapsackObj = knapsacks.Get(i);

            KnapsackType type = (KnapsackType)knapsackObj.Get("type").GetInt();
            int num = knapsackObj.Get("num").GetInt();
            knapsackMap[type] = num;
        }
    }

    /// <summary>  
    /// 获取地图数据  
    /// </summary>  
    /// <returns></returns>  
    public int[,] GetLevelData()
    {
        return datas;
    }

    /// <summary>  
    /// 获取地图数据  
    /// </summary>  
    /// <returns></returns>  
    public int GetLevelNodeData(Vector2 pos)
    {
        // Example: pos (2,5) reads datas[2,5], that is row 2 and column 5, the same order as
        // startPos.
        int x = (int)pos.y;
        int y = (int)pos.x;
        return datas[y, x];
    }

    /// <summary>
    /// 把当前配置导出成json
    /// </summary>
    /// <returns></returns>
    public JsonValue Save()
    {
        JsonValue root = new JsonValue();
        root.Add(LEVEL_KEY, level);
        root.Add("row", row);
        root.Add("column", column);

        JsonValue datasJson = JsonValue.Array();
        for (int i = 0; i < row; ++i)
        {
            JsonValue rowData = JsonValue.Array();
            for (int j = 0; j < column; ++j)
            {
                rowData.Add(datas[i, j]);
            }
            datasJson.Add(rowData);
        }
        root.Add(DATA_KEY, datasJson);

        JsonValue knapsacks = JsonValue.Array();
        // Entries come out in the dictionary's enumeration order.
        foreach(var pair in knapsackMap)
        {
            JsonValue temp = new JsonValue();
            temp.Add("type", (int)pair.Key);
            temp.Add("num", pair.Value);
            knapsacks.Add(temp);
        }
        root.Add("knapsacks", knapsacks);
        return root;
    }

    public MazeLevelConfig Clone()
    {
        // Copies the name, the size and a fresh grid, so edits to the clone leave this grid alone;
        // startPos, endPos and the item counts are not copied and keep their defaults.
        MazeLevelConfig result = new MazeLevelConfig();

        result.level = level;
        result.row = row;
        result.column = column;
        result.datas = new int[row, column];
        for (int i = 0; i < row; ++i)
        {
            for (int j = 0; j < column; ++j)
            {
                result.datas[i, j] = datas[i, j];
            }
        }
        return result;
    }

}
