/*
 * Holds one maze level read from JSON: rewards, limits and a row-by-column grid of integer cell
 * values. The grid is parsed from a string field that itself holds JSON. The cell holding 4
 * becomes StartPos and the cell holding 5 becomes EndPos, stored as (row, column) in x and y.
 * Clone gives an independent copy for play.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class MazeConfig
{
	#region PROPERTY
	
	public int ID
	{
		get{return id;}
	}
	public int AddCoin
	{
		get{return addCoin;}
	}
	public int AddExp
	{
		get{return addExp;}
	}
	public int Type
	{
		get{return type;}
	}
	public int TimeLimit
	{
		get{return timeLimit;}
	}
	public Dictionary<int, int> RewardInfo
	{
		get{return rewardInfo;}
	}
	public int Row
	{
		get{return row;}
	}
	public int Column
	{
		get{return column;}
	}
	public int[,] Datas
	{
		get{return datas;}
	}
	public Vector2 StartPos
	{
		get{return startPos;}
	}
	public Vector2 EndPos
	{
		get{return endPos;}
	}
	#endregion
	
	#region CONFIG
	
	private const string LEVEL_KEY = "level";
	private const string DATA_KEY = "data";
	
	private int id;
	private int addCoin;
	private int addExp;
	private int type;
	private int timeLimit;
	private Dictionary<int, int> rewardInfo;
	private int row;
	private int column;
	private int[,] datas;
	private Vector2 startPos;
	private Vector2 endPos;
	
	public MazeConfig(JsonValue jsonData)
	{
		id = jsonData.Get("id").GetInt();		
		addCoin = jsonData.Get("addCoin").GetInt();
		addExp = jsonData.Get("addExp").GetInt();
		type = jsonData.Get("type").GetInt();
		timeLimit = jsonData.Get("timeLimit").GetInt();
		JsonValue jsonRewardInfo = jsonData.Get("rewardInfo");
		rewardInfo = new Dictionary<int, int>();
		// Rewards are keyed by type. A second entry with the same type makes Dictionary.Add throw,
		// and null entries are skipped.
		if(null != jsonRewardInfo && !jsonRewardInfo.IsNull())
		{
			for (int i = 0; i < jsonRewardInfo.GetLength(); i ++)
			{
				JsonValue reward = jsonRewardInfo.Get(i);
				if (null == reward)
				{
					continue;
				}
				this.rewardInfo.Add(reward.Get("type").GetInt(), reward.Get("num").GetInt());
			}
		}
			
		row = jsonData.Get("row").GetInt();
		column = jsonData.Get("column").GetInt();
		datas = new int[row, column];
		// The data field is a JSON string that is parsed a second time, and it must hold at least
		// row arrays of column numbers each.
		JsonValue jsonLevelDatas = MiniJson.JsonUtility.ToObject(jsonData.Get(DATA_KEY).GetString());
		for(int i = 0; i < row; i ++)
		{
			JsonValue	rowData = jsonLevelDatas.Get(i);
			for(int j = 0; j < column; j ++)
			{
				datas[i, j] = rowData.Get(j).GetInt();
				// Scanned row by row, so if several cells hold 4 or 5, the last one found wins;
				// with none, the position keeps its default (0, 0).
				if(datas[i, j] == 4)
				{
					startPos = new Vector2(i, j);
				}
				else if(datas[i, j] == 5)
				{
					endPos = new Vector2(i, j);
				}
			}
		}
	}
	
	public MazeConfig()
	{
	}
	
	public int[,] GetLevelData()
	{
		return datas;
	}
	
	public int GetLevelNodeData(Vector2 pos)
	{
		// The position's x is the row and its y is the column, matching how StartPos and EndPos
		// are stored; the float values are truncated to ints.
		int colomn = (int)pos.y;
		int row = (int)pos.x;
		return datas[row, colomn];
	}
	
	public MazeConfig Clone()
	{
		// Deep copy: rewards and the grid are copied so changing the clone leaves the loaded
		// config untouched; start and end positions are copied as well.
		MazeConfig config = new MazeConfig();
		config.id = id;
		config.addCoin = addCoin;
		config.addExp = addExp;
		config.type = type;
		config.timeLimit = timeLimit;
		config.rewardInfo = new Dictionary<int, int>();
		foreach (KeyValuePair<int, int> pair in rewardInfo)
		{
			config.rewardInfo.Add(pair.Key, pair.Value);
		}
		config.row = this.row;
		config.column = this.column;
		config.startPos = this.startPos;
		config.endPos = this.endPos;
		config.datas = new int[row, column];
		for(int i = 0; i < row; i ++)
		{
			for(int j = 0; j < column; j ++)
			{
				config.datas[i, j] = datas[i, j];
			}
		}
		return config;
	}
	#endregion
}
