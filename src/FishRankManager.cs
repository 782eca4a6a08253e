/*
 * Holds per-scene fishing ranking state for four scenes: two JsonValue-backed classes parse
 * current and last-week rank rows, and FishRankManager, a lazily created singleton, keeps them in
 * arrays indexed by scene id minus one. Init loads scene configs from a local JSON config, Refresh
 * replaces the rank arrays from a server reply and stamps the time, and IsRequireRefresh compares
 * that stamp with a configured maximum age. Saved in-progress games are read back from a per-user,
 * per-scene log file, giving null when the file is empty or belongs to another scene.
 */
using MiniJson;

public class FishRankData : ArenaRankData
{
	public int fishScore_;
	
	public int myScore_;
	
	public int sceneId_;
	
	public int availableCount_;
	
	public int buyCount_;
	
	public override void Init (JsonValue json)
	{
		base.Init (json);
		this.fishScore_ = json.Get("score").GetInt();
		this.myScore_ = json.Get("myScore").GetInt();
		this.sceneId_ = json.Get("sceneId").GetInt();
		this.availableCount_ = json.Get("availableCount").GetInt();
		this.buyCount_ = json.Get("hasBuyCount").GetInt();
	}
}

public class FishLastWeekRank : ArenaRankData
{
	public int fishScore_;
	
	public int sceneId_;
	
	public bool isReceived_;
	
	public override void Init (JsonValue json)
	{
		base.Init (json);
		this.fishScore_ = json.Get("score").GetInt();
		this.sceneId_ = json.Get("sceneId").GetInt();
		// Any positive isReceived value counts as already collected.
		this.isReceived_ = (json.Get("isReceived").GetInt() > 0) ? true : false;
	}
}

/// <summary>
/// Fish rank manager.
/// </summary>
public class FishRankManager : RootManager
{
	private static FishRankManager instance_;

	/// <summary>
	/// Zero makes IsRequireRefresh report true once the current time exceeds the maximum age;
	/// RequireRefreshTime resets it to force the same result.
	/// </summary>
	private long lastRefreshTime_ = 0;
	
	private static string INFO_KEY = "infos";
	
	private static string REWARDS_KEY = "rewards";
	
	private static string FISH_SCENE_CONFIG_PATH = "GameConfigFishScene";
	
	public static FishRankManager GetInstance()
	{
		if(instance_ == null)
		{
			instance_ = new FishRankManager();
		}
		
		return instance_;
	}
	
	/// <summary>
	/// Builds fresh empty four-slot arrays instead of clearing in place, so callers holding the old
	/// arrays keep the old contents.
	/// </summary>
	public override void Clear()
	{
		this.rankInfos_ = new FishRankData[4];
		this.lastRankInfos_ = new FishLastWeekRank[4];	
		this.lastRefreshTime_ = 0;
		this.fishSceneConfigs_ = new FishSceneConfig[4];
	}

	public void RequireRefreshTime()
	{
		this.lastRefreshTime_ = 0;
	}
	
	public override void Init()
	{
		this.Clear();
		JsonValue root = HTUtility.LoadJsonConfig(FISH_SCENE_CONFIG_PATH).Get("root");
		
		// Exactly the first four config entries are read, and each is stored by its id rather than
		// its position, so their ids must be 1 to 4.
		for(int i = 0; i < 4; ++i)
		{
			JsonValue sceneJson = root.Get(i);
			FishSceneConfig scene = new FishSceneConfig();
			scene.Init(sceneJson);
			
			int id = scene.id_;
			this.fishSceneConfigs_[this.GetSceneIndexById(id)] = scene;
		}
	}
	
	public FishInfo GetFishInfoById(int sceneId)
	{
		string logPath = GlobalConfig.GetFishLogPath(PlayerInfo.GetInstance().GetUserId(), sceneId);
		// The log is parsed only when ConfigFileManager's MD5 check on the path passes; otherwise
		// null is returned.
		if (ConfigFileManager.GetInstance().IsEqualMd5(logPath))
		{
			JsonValue logJson = HTUtility.ReadJsonFromFile(logPath);
			if (logJson == null || logJson.IsNull() 
				|| logJson.Get("root") == null || logJson.Get("root").IsNull())
			{
				return null;
			}
			
			FishInfo info = new FishInfo();
			info.Load(logJson.Get("root"));
			
			// A log written for a different scene is rejected.
			if(info.GetSceneId() != sceneId)
				return null;
			
			return info;
		}
		
		return null;
	}
	
	private FishRankData[] rankInfos_ = new FishRankData[4];
	
	private FishLastWeekRank[] lastRankInfos_ = new FishLastWeekRank[4];
	
	public void Refresh(JsonValue json)
	{
		// New arrays are built on every refresh, so a scene missing from the reply ends up null
		// instead of keeping its previous data.
		this.rankInfos_ = new FishRankData[4];
		this.lastRankInfos_ = new FishLastWeekRank[4];
		
		JsonValue infoJson = json.Get(INFO_KEY);
		for(int i = 0; i < infoJson.GetLength(); ++i)
		{
			JsonValue itemJson = infoJson.Get(i);
			FishRankData info = new FishRankData();
			info.Init(itemJson);
			this.rankInfos_[this.GetSceneIndexById(info.sceneId_)] = info;
		}
		
		JsonValue rewardJson = json.Get(REWARDS_KEY);
		for(int i = 0; i < rewardJson.GetLength(); ++i)
		{
			JsonValue itemJson = rewardJson.Get(i);
			FishLastWeekRank info = new FishLastWeekRank();
			info.Init(itemJson);
			this.lastRankInfos_[this.GetSceneIndexById(info.sceneId_)] = info;
		}
		
		this.lastRefreshTime_ = GameManager.GetInstance().GetCurrentTime();
	}
	
	/// <summary>
	/// Same log lookup as GetFishInfoById but without the MD5 check, returning the raw root object
	/// instead of a FishInfo.
	/// </summary>
	public JsonValue GetContinueJson(int sceneId)
	{
		string logPath = GlobalConfig.GetFishLogPath(PlayerInfo.GetInstance().GetUserId(), sceneId);
		JsonValue rootJson = HTUtility.ReadJsonFromFile(logPath);
		if(rootJson == null || rootJson.IsNull() 
			|| rootJson.Get("root") == null || rootJson.Get("root").IsNull())
		{
			return null;
		}
		
		if(rootJson.Get("root").Get("sceneId").GetInt() != sceneId)
		{
			return null;
		}
		
		return rootJson.Get("root");
	}
	
	public bool GetIsRunning(int sceneId)
	{
		return this.fishSceneRunnings_[this.GetSceneIndexById(sceneId)];
	}
	
	public bool IsRequireRefresh()
	{
		// Example: refreshed at 1000, maximum age 300, current time 1350 gives 350 > 300, so a
		// refresh is due.
		return GameManager.GetInstance().GetCurrentTime() - this.lastRefreshTime_ > GlobalConfigManager.FishRefreshMaxTime;
	}
	
	public FishLastWeekRank[] GetLastWeekRanks()
	{
		return this.lastRankInfos_;
	}
	
	public FishRankData[] GetRankInfos()
	{
		return this.rankInfos_;
	}
	
	public FishRankData GetRankInfo(int sceneId)
	{
		return this.rankInfos_[this.GetSceneIndexById(sceneId)];
	}
	
	public FishLastWeekRank GetLastWeekRank(int sceneId)
	{
		return this.lastRankInfos_[this.GetSceneIndexById(sceneId)];
	}

	private bool[] fishSceneRunnings_ = new bool[4];
	
	private FishSceneConfig[] fishSceneConfigs_ = new FishSceneConfig[4];
	
	public FishSceneConfig[] GetFishSceneConfigs()
	{
		return this.fishSceneConfigs_;
	}
	
	/// <summary>
	/// Scene ids start at 1; an id outside 1 to 4 makes every indexed lookup throw
	/// IndexOutOfRangeException.
	/// </summary>
	private int GetSceneIndexById(int id)
	{
		return id - 1;
	}

	private int GetSceneIdByIndex(int index)
	{
		return index + 1;
	}
}
