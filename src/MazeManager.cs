/*
 * Holds maze configuration and the state of one maze run, and wraps the network requests that
 * drive it. LoadMazeConfig fills two dictionaries from JSON config, one keyed by level and one by
 * maze ID, and CurConfig then looks up the maze chosen in SendStartGameMsg. Each Send method
 * builds a socket command with success and fail callbacks. The success callbacks apply currency
 * changes and broadcast an event keyed by the command number as a string. Awake publishes the
 * single instance, through which map building and pathfinding read CurConfig, Sailors and
 * CurSailorID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJson;
using System;

public class MazeManager : MonoBehaviour
{

    private const string ConfigPath = "GameConfigMazeLevel";
	private const string ConfigPath2 = "GameConfigMaze";
	
    private Dictionary<int, MazeLevelConfig> mazeLevelConfigInfo = new Dictionary<int, MazeLevelConfig>();
	private Dictionary<int, MazeConfig> mazeConfigInfo = new Dictionary<int, MazeConfig>();
	private MazeConfig curConfig = null;
	public Dictionary<int, MazeLevelConfig> MazeLevelConfigInfo
	{
		get { return mazeLevelConfigInfo; }
	}

	public Dictionary<int, MazeConfig> MazeConfigInfo
	{
		get { return mazeConfigInfo; }
	}

	/// <summary>
	/// Looks the config up on every read, so CurMazeID must name a loaded maze. With the -1 set in
	/// Awake or by a failed start, the dictionary indexer throws KeyNotFoundException.
	/// </summary>
	public MazeConfig CurConfig
	{
		get {
			curConfig = mazeConfigInfo[CurMazeID];
			return curConfig;
		}
	}

    private Dictionary<long, SailorInfo> sailors = new Dictionary<long, SailorInfo>();

    public Dictionary<long, SailorInfo> Sailors
    {
        get { return sailors; }
    }
    public long CurSailorID
    {
        get;
        set;
    }

    public int CurMazeID
    {
        get;
        set;
    }
	
	public int AvailCount
	{
		get;
		set;
	}
	
	public int HasBuyCount
	{
		get;
		set;
	}

	public int tickTime
	{
		get;
		set;
	}

	public int totalCoin
	{
		get;
		set;
	}
	
	public int totalExp
	{
		get;
		set;
	}

	public int totalMat
	{
		get;
		set;
	}

	private List<string> treasureIds = new List<string>();
	public List<string> TreasureIds
	{
		get { return treasureIds; }
		set { treasureIds = value; }
	}

	private bool isGameOver = false;
	public bool IsGameOver
	{
		get { return isGameOver; }
		set { isGameOver = value; }
	}
	
	private bool isGamePaused = false;
	public bool IsGamePaused
	{
		get { return isGamePaused; }
		set {isGamePaused = value; }
	}

	private bool isPass = false;
	
	public bool IsPass
	{
		get { return isPass; }
		set { isPass = value; }
	}

	/// <summary>
	/// Grid positions at which the map builder places no box. The builder replaces this list with
	/// Doc.TreasurePoses when Doc.IsEmpty is 0.
	/// </summary>
	public List<MazeInt2> usedPos = new List<MazeInt2>();

    static MazeManager instance = null;

	
	public static MazeManager Instance
	{
		get { return instance; }
	}
	
	//引用
    public MazeDoc Doc
    {
        get;
        set;
    }


    void Awake()
    {
        instance = this;
        CurSailorID = -1;
        CurMazeID = -1;
    }

    public void Init()
    {
        InitConfig();
    }

    public void Load()
    {

    }


    /// <summary>
    /// Empties only the two config dictionaries; sailors, treasure IDs, counts and run flags keep
    /// their values.
    /// </summary>
    public void Clear()
    {
		mazeConfigInfo.Clear();
        mazeLevelConfigInfo.Clear();
    }


    public void InitConfig()
    {
        LoadMazeConfig();
    }


    //加载出海的船员
    public Dictionary<long, SailorInfo> LoadSailors()
    {
        // Rebuilds the dictionary from the current ship's sailor list; Dictionary.Add throws
        // ArgumentException if two sailors share an ID.
        List<SailorInfo> tmpList = PlayerInfo.GetInstance().GetCurShip().GetSailorList();
        sailors.Clear();
        foreach (var item in tmpList)
        {
            sailors.Add(item.GetID(), item);
        }

        tmpList.Sort(new SailorStarComparer());
        return sailors;
    }


    public void LoadMazeConfig()
    {
		// Each entry's level string goes through int.Parse, which throws FormatException for a
		// non-integer. A repeated level replaces the earlier entry because the indexer assigns
		// rather than adds.
		JsonValue json = HTUtility.LoadJsonConfig(ConfigPath);
		JsonValue root = json.Get("root");
		mazeLevelConfigInfo.Clear();
		for(int i=0; i< root.GetLength(); i++)
		{
			MazeLevelConfig config = new MazeLevelConfig();
			config.Init(root.Get(i));
			mazeLevelConfigInfo[int.Parse(config.level)] = config;
		}
		
		
		json = HTUtility.LoadJsonConfig(ConfigPath2);
		// When this config cannot be loaded, mazeConfigInfo keeps its previous contents instead of
		// being cleared.
		if(json != null && !json.IsNull())
		{
			root = json.Get("root");
			mazeConfigInfo.Clear();
			for(int i=0; i< root.GetLength(); i++)
			{
				MazeConfig config = new MazeConfig(root.Get(i));
				mazeConfigInfo[config.ID] = config;
			}
		}
    }


	//开始一轮迷宫冒险
    public void SendStartGameMsg(int mazeId)
    {

        SocketNetCommand command = new SocketNetCommand(
            this, (short)SFSCmd.START_MAZE,
            new CSharpCallbackFun(OnStartGameSuccess),
            new CSharpCallbackFun(OnStartGameFail)
        );

        command.AddField("mazeId", mazeId);
        // Set before sending so that CurConfig, the end request and the map builder see the chosen
        // maze; OnStartGameFail sets it back to -1.
        CurMazeID = mazeId;
        SocketManager.GetInstance().Send(command);

    }

    void OnStartGameSuccess(MiniJson.JsonValue jsonData)
    {
		// The server's list replaces the local treasure IDs; a null list leaves them empty.
		JsonValue root = jsonData.Get("treasureIds");
		treasureIds.Clear();
		if(!root.IsNull())
		{
			for(int i=0; i<root.GetLength(); i++)
			{
				Debug.Log(root.Get(i).GetString());
				treasureIds.Add(root.Get(i).GetString());
			}
		}
		
		AvailCount = jsonData.Get("availCount").GetInt();
		NetUtility.ProcessCurrency(jsonData, true);
        // Listeners subscribe with the command number formatted as a decimal string; this event
        // carries no payload.
        EventNotificationCenter.GetInstance().Broadcast(((short)SFSCmd.START_MAZE).ToString());
	}

    void OnStartGameFail(MiniJson.JsonValue jsonData)
    {
        CurSailorID = -1;
        CurMazeID = -1;
    }


	//开箱
	public void SendOpenMazeBoxMsg(string treasureId)
	{
        SocketNetCommand command = new SocketNetCommand(
            this, (short)SFSCmd.OPEN_MAZE_BOX, 
            new CSharpCallbackFun(OnOpenMazeBoxSuccess),
            new CSharpCallbackFun(OnOpenMazeBoxFail)
        );

        command.AddField("treasureId", treasureId);
        SocketManager.GetInstance().Send(command);
	}

	void OnOpenMazeBoxSuccess(MiniJson.JsonValue jsonData)
	{
		if(jsonData.IsNull())
			return;
		
		NetUtility.ProcessCurrency(jsonData, true);
		EventNotificationCenter.GetInstance().Broadcast<JsonValue>(((short)SFSCmd.OPEN_MAZE_BOX).ToString(), jsonData);
	}


	void OnOpenMazeBoxFail(MiniJson.JsonValue jsonData)
	{
        
	}

    //结束迷宫冒险
    public void SendEndGameMsg()
    {
        SocketNetCommand command = new SocketNetCommand(
            this, (short)SFSCmd.END_MAZE,
            new CSharpCallbackFun(OnEndGameSuccess),
            new CSharpCallbackFun(OnEndGameFail)
        );
		
        command.AddField("mazeId", CurMazeID);
        command.AddField("sailorId", CurSailorID);
        SocketManager.GetInstance().Send(command);
    }

    void OnEndGameSuccess(MiniJson.JsonValue jsonData)
    {
		RewardInfo reward = null;
		if(jsonData.IsNull())
		{
			// A null reply still broadcasts, with a null RewardInfo payload, while a normal reply
			// broadcasts the raw JsonValue under the same key, so listeners must accept both
			// payload types.
			EventNotificationCenter.GetInstance().Broadcast<RewardInfo>(((short)SFSCmd.END_MAZE).ToString(), null);
			return;
		}

		reward = new RewardInfo();
		reward.Init(jsonData);

		NetUtility.ProcessCurrency(jsonData, true);
		// Requires LoadSailors to have run and CurSailorID to be one of its keys; otherwise the
		// indexer throws KeyNotFoundException.
		Sailors[CurSailorID].AddExp(jsonData.Get("addSailorExp").GetInt());
		
		EventNotificationCenter.GetInstance().Broadcast<MiniJson.JsonValue>(((short)SFSCmd.END_MAZE).ToString(), jsonData);
    }

    void OnEndGameFail(MiniJson.JsonValue jsonData)
    {

    }
    //使用冒险迷宫道具
    public void SendUseMazeItemMsg(int type)
	{
		SocketNetCommand command = new SocketNetCommand(
            this, (short)SFSCmd.USE_MAZE_ITEM,
            new CSharpCallbackFun(OnUseMazeItemSuccess),
            new CSharpCallbackFun(OnUseMazeItemFail)
        );
        command.AddField("type", type);
		curType = type;
        SocketManager.GetInstance().Send(command);
	}

	/// <summary>
	/// Keeps the type of the latest item request so the success handler can broadcast it. A second
	/// request sent before the first reply replaces it, and a success resets it to 0.
	/// </summary>
	private int curType = 0;
	void OnUseMazeItemSuccess(MiniJson.JsonValue jsonData)
	{
		if(jsonData.IsNull())
			return;
		NetUtility.ProcessCurrency(jsonData, true);
		EventNotificationCenter.GetInstance().Broadcast<int>(((short)SFSCmd.USE_MAZE_ITEM).ToString(), curType);
		curType = 0;
	}
	
	void OnUseMazeItemFail(MiniJson.JsonValue jsonData)
	{

	}
	
	//获取冒险迷宫信息
	public void SendFetchMazeInfoMsg()
    {
        SocketNetCommand command = new SocketNetCommand(
            this, (short)SFSCmd.FETCH_MAZE_INFO,
            new CSharpCallbackFun(OnFetchMazeInfoSuccess),
            new CSharpCallbackFun(OnFetchMazeInfoFail)
        );

        SocketManager.GetInstance().Send(command);
    }

    void OnFetchMazeInfoSuccess(MiniJson.JsonValue jsonData)
    {
        if(jsonData.IsNull())
			return;
			
		// A null reply changes nothing; otherwise both counts are overwritten before the
		// broadcast.
		AvailCount = jsonData.Get("availCount").GetInt();
		HasBuyCount = jsonData.Get("hasBuyCount").GetInt();
        EventNotificationCenter.GetInstance().Broadcast(((short)SFSCmd.FETCH_MAZE_INFO).ToString());
    }

    void OnFetchMazeInfoFail(MiniJson.JsonValue jsonData)
    {

    }
	

	/// <summary>
	/// Formats seconds as zero-padded minutes and seconds separated by " : ". Minutes wrap at 60,
	/// so hours are dropped. Example: 65 gives s=5 and m=1, and the last branch produces "01 : 05".
	/// 3725 gives m=62%60=2 and "02 : 05".
	/// </summary>
	public string TimeToString(int gameTime)
	{
		string str = String.Empty;
		int s = gameTime % 60;                        //返回秒
        int m = gameTime / 60 % 60;                   //返回分
		str =  m + " : " + s;
		if(s < 10)
			str = m + " : 0" + s;
		if(m < 10)
			str = "0" + m + " : " + s;
		if(s <10 && m < 10)
			str = "0" + m + " : 0" + s;
		return str;
	}
}


public class SailorStarComparer : IComparer<SailorInfo>
{
    /// <summary>
    /// Orders sailors by star count from highest to lowest. A lower star in xItem returns 1, which
    /// places it after yItem.
    /// </summary>
    public int Compare(SailorInfo xItem, SailorInfo yItem)
    {
        if (xItem.GetStar() < yItem.GetStar())
        {
            return 1;
        }
        else if (xItem.GetStar() == yItem.GetStar())
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }
}
