/*
 * Single shared store for arena state: the player's battle records, the last fetched opponents,
 * battle counts, reward state and the per-rank reward table. Records live in a SortedDictionary
 * keyed by the record itself and ordered by LogInfoComparer, and that order decides which records
 * are dropped when the list grows past GlobalConfigManager.LimitArenaRankInfoCount. Load reads the
 * records and the last opponent fetch time from a per-user JSON file, and Save writes them back;
 * adding records, loading opponents and ArenaInfo.SaveLogToLocal all end in Save. InitConfig must
 * run before GetArenaReward, because it fills the reward table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJson;
using System.Linq;

public class ArenaManager : RootManager {

    //======================================
    // const
    //======================================
	private static string ARENA_MSG_PATH_PREFIX = "BattleMsg";
    private const string ARENA_REWARD_CONFIG_PATH = "ClientConfigArenaReward";
    private const string CONFIG_JSON_ROOT = "root";

    //========================================
    // private variable
    //========================================
	private static ArenaManager instance_ = null;
	/// <summary>
	/// Key and value are the same object; LogInfoComparer decides both order and equality, so
	/// ContainsKey treats a record the comparer sees as equal as already present.
	/// </summary>
	private SortedDictionary<LogInfo,ArenaInfo> arenaSortedInfoMaps_ =  new SortedDictionary<LogInfo,ArenaInfo>(new LogInfoComparer());
	/// <summary>
	/// Holds up to four opponents; slots without an opponent stay null.
	/// </summary>
	private ArenaRankData[] enemiesList_ = new ArenaRankData[4];
    private long lastFetchEnemyTime_ = 0;
    /// <summary>
    /// -1 means no opponent list has been fetched, which makes IsRequestRefresh report true.
    /// </summary>
    private int lastFetchEnemyRank_ = -1;

    private int battleTimes_ = 0;

    private ArenaRewardConfig[] arenaRewardArray_;

    private int maxBattleCount_ = 15;

    private MiniJson.JsonValue rewardJson_ = null;
    private long lastRewardTime_;

    private long remaindTime_ = -1;

    //======================================
    // public methods
    //=====================================
	
	public static ArenaManager GetInstance(){
		if(instance_ == null){
			instance_ = new ArenaManager();
		}
		return instance_;
	}
	
	/// <summary>
	/// Drops records and reward state but keeps opponents, fetch time, battle count and the reward
	/// table, unlike Init, which also reloads the config and resets the opponents.
	/// </summary>
	public override void Clear(){
		arenaSortedInfoMaps_.Clear();

        rewardJson_ = null;
	}
	
	public override void Init(){
        this.InitConfig();
        rewardJson_ = null;
        arenaSortedInfoMaps_.Clear();
        enemiesList_ = new ArenaRankData[4];
    }

	public void Load(){
        this.InitConfig();
        arenaSortedInfoMaps_.Clear();
		
		JsonValue arenaLogJson = null;
		// Any read error is swallowed and handled like a missing file, so the record list stays
		// empty.
		try{
			arenaLogJson = HTUtility.ReadJsonFromFile(GetBattleLogPath());
		}catch(Exception){
			
		}
		
		if(arenaLogJson == null){
			return;
		}
		
		JsonValue arenaMsgJson = arenaLogJson.Get("arenaMsg");

		if(!arenaMsgJson.IsNull()){
			
			for(int i=0;i<arenaMsgJson.GetLength(); i++){
				ArenaInfo arenaInfo = new ArenaInfo();
				arenaInfo.Load(arenaMsgJson.Get(i));
			
				// Records equal under the comparer to one already loaded are skipped, so the first
				// one read wins.
				if(!arenaSortedInfoMaps_.ContainsKey(arenaInfo)){
					arenaSortedInfoMaps_[arenaInfo] = arenaInfo;
				}
			}
		}

		// lastFetchEnemyRank_ is not part of the file, so it keeps its current value; while it is
		// -1, IsRequestRefresh still reports true.
		lastFetchEnemyTime_ = arenaLogJson.Get("lastFetchEnemyTime").GetInt();
	}

    /// <summary>
    /// Each entry goes into slot rank_-1 of an array sized to the entry count, so ranks 1 to 3 fill
    /// slots 0 to 2; ranks must run from 1 with no gaps or repeats for every slot to be filled and
    /// every index to fit.
    /// </summary>
    public override void InitConfig()
    {
        JsonValue arenaDataJson = HTUtility.LoadJsonConfig(ARENA_REWARD_CONFIG_PATH);
        JsonValue arenaRewardArrayJson = arenaDataJson.Get(CONFIG_JSON_ROOT);
        arenaRewardArray_ = new ArenaRewardConfig[arenaRewardArrayJson.GetLength()];

        for (int i = 0; i < arenaRewardArrayJson.GetLength(); i++)
        {
            ArenaRewardConfig rewardConfig = new ArenaRewardConfig();
            rewardConfig.Init(arenaRewardArrayJson.Get(i));
            arenaRewardArray_[rewardConfig.rank_-1] = rewardConfig;
        }
    }
	
	public void Save(){
		JsonValue jsonValue = new JsonValue();
		
		// With no records the arenaMsg key is left out, and Load's IsNull check then skips it.
		if(arenaSortedInfoMaps_.Count!=0) {
			JsonValue arenaInfoArray = JsonValue.Array();
			
			foreach(ArenaInfo arenaInfo in arenaSortedInfoMaps_.Values){
				arenaInfoArray.Add(arenaInfo.Save());
			}
			
			jsonValue.Add("arenaMsg",arenaInfoArray);
		}

		jsonValue.Add("lastFetchEnemyTime",lastFetchEnemyTime_);
		HTUtility.WriteJsonToFile(jsonValue, GetBattleLogPath());
    }

    public long GetLastFetchEnemyTime()
    {
        return lastFetchEnemyTime_;
    }

    public long GetLastRewardTime()
    {
        return lastRewardTime_;
    }

    public JsonValue GetRewardJson()
    {
        return rewardJson_;
    }

    public void SetLastRewardTime()
    {
        lastRewardTime_ = GameManager.GetInstance().GetCurrentTime();
    }

    public bool IsReward()
    {
        return rewardJson_ != null;
    }

    /// <summary>
    /// Storing a reward also stamps the time; IsReward stays true until Clear or Init sets
    /// rewardJson_ back to null.
    /// </summary>
    public void SetRewardJson(JsonValue rewardJson)
    {
        rewardJson_ = rewardJson;
        lastRewardTime_ = GameManager.GetInstance().GetCurrentTime();
        Debug.Log("last reward time is " + lastRewardTime_);
    }

    public bool IsRequestRefresh()
    {
        // A refresh is due when nothing was fetched yet, when the player's rank number is now
        // smaller than at the last fetch, or when more than LimitArenaFetchTime has passed; e.g.
        // fetched at rank 120 and now at 95 gives true.
        if (lastFetchEnemyRank_ < 0 || lastFetchEnemyRank_ > PlayerInfo.GetInstance().GetRank())
        {
            Debug.Log(PlayerInfo.GetInstance().GetRank() + " rank is not equal " + lastFetchEnemyRank_);
            return true;
        }
        return GameManager.GetInstance().GetCurrentTime()-lastFetchEnemyTime_> GlobalConfigManager.LimitArenaFetchTime;
    }

	public ArenaRankData[] GetArenaEnemies(){
		return enemiesList_;
	}
	
	/// <summary>
	/// Replaces the list with a fresh four-slot array, so the JSON must hold at most four entries,
	/// and slots past its entries stay null. The fetch time and rank are recorded for
	/// IsRequestRefresh, and the file is saved.
	/// </summary>
	public ArenaRankData[] LoadArenaEnemies(JsonValue enemiesJson, int rank){
		enemiesList_ = new ArenaRankData[4];

        for (int i = 0; i < 4; i++)
        {
            enemiesList_[i] = null;
        }

		for(int i=0;i<enemiesJson.GetLength();i++){
			JsonValue enemyJson = enemiesJson.Get(i);
			
			enemiesList_[i] = new ArenaRankData();
			enemiesList_[i].Init(enemyJson);
		}
		
		lastFetchEnemyTime_  = GameManager.GetInstance().GetCurrentTime();

        lastFetchEnemyRank_ = rank;

		Save();
		
		return enemiesList_;
	}
	
	public void AddArenaInfos(JsonValue infosJson){
		bool needSave = false;
		for(int i=infosJson.GetLength()-1;i>=0;i--){
			
			// The log text of each entry is parsed into JSON and written back under the log key
			// before Init reads the entry.
			JsonValue log = MiniJson.JsonUtility.ToObjectFromJS( infosJson.Get(i).Get("log").GetString() );
			infosJson.Get(i).Add("log", log);

			ArenaInfo info = new ArenaInfo();
			info.Init(infosJson.Get(i));
			// Set for every entry, so any non-empty input triggers a save even when every entry
			// was a duplicate.
			needSave = true;
			if(!arenaSortedInfoMaps_.ContainsKey(info)){
				arenaSortedInfoMaps_[info] = info;
			}
		}
		
		// When over the limit, the first Count minus limit records in comparer order are removed
		// and destroyed; e.g. 53 records with a limit of 50 drop the first 3. They are collected
		// into an array first, because a SortedDictionary cannot be changed while it is being
		// enumerated.
		if(arenaSortedInfoMaps_.Count>GlobalConfigManager.LimitArenaRankInfoCount){
			SortedDictionary<LogInfo, ArenaInfo>.ValueCollection valueColl = arenaSortedInfoMaps_.Values;
			ArenaInfo[] array = new ArenaInfo[arenaSortedInfoMaps_.Count-GlobalConfigManager.LimitArenaRankInfoCount];
			int n = 0;
			foreach (ArenaInfo arenaInfo in valueColl) {
				if(n>=arenaSortedInfoMaps_.Count-GlobalConfigManager.LimitArenaRankInfoCount){
					break;
				}
				array[n++] = arenaInfo; 
			}
			foreach (ArenaInfo arenaInfo in array) {
				arenaSortedInfoMaps_.Remove(arenaInfo);
				DestroyArenaInfo(arenaInfo);
			}
		}
		
		if(needSave){
			Save();
		}
	}
	
	public void AddArenaInfos(ArenaInfo arenaInfo){

		// At or above the limit, the first record in comparer order is destroyed to make room. The
		// indexer then adds the record or overwrites an equal one, unlike the JSON overload, which
		// keeps the existing record.
		if(arenaSortedInfoMaps_.Count>=GlobalConfigManager.LimitArenaRankInfoCount){
			ArenaInfo firstInfo = arenaSortedInfoMaps_.Values.First();
			arenaSortedInfoMaps_.Remove(firstInfo);
			DestroyArenaInfo(firstInfo);
		}

		arenaSortedInfoMaps_[arenaInfo] = arenaInfo;
		Save();
	}

	private void DestroyArenaInfo(ArenaInfo arenaInfo){
		arenaInfo.OnDestroy();
	}

	/// <summary>
	/// Returns a copy in comparer order, so changing the array does not change the store.
	/// </summary>
	public ArenaInfo[] GetArenaInfoList(){
		ArenaInfo[] infoArray = new ArenaInfo[arenaSortedInfoMaps_.Count];

		arenaSortedInfoMaps_.Values.CopyTo(infoArray,0);

		return infoArray;
	}
	
	public int GetArenaInfoCount(){
		return arenaSortedInfoMaps_.Count;
	}


    public bool IsPermitArena()
    {
        return battleTimes_ > 0;
    }

    public void SetBattleTimes(int battleTimes)
    {
        battleTimes_ = battleTimes;
    }

    public int GetBattleTimes() 
    {
        return battleTimes_;
    }

    public int GetMaxBattleCount() {
        return maxBattleCount_;
    }


    public ArenaRewardConfig GetArenaReward( int rank) {
        // Ranks outside 1 to the table length give null; e.g. with 100 entries, rank 0 or 101
        // gives null and rank 1 reads slot 0.
        if (rank > arenaRewardArray_.Length)
        {
            return null;
        }
        if ( rank<1){
            return null;
        }
        return arenaRewardArray_[rank-1];
    }

    //=====================================
    // private method
	private string GetBattleLogPath(){
		// One file per user id, so the records of different accounts on one device stay apart.
		return ARENA_MSG_PATH_PREFIX+"_"+PlayerInfo.GetInstance().GetUserId();
	}
	
	private bool IsNpc(string id){
		// The id needs at least three characters, or Substring throws.
		string channelName = id.Substring(0,3);
        if (channelName.Equals("npc"))
        {
			return true;
		}
		return false;
	}

    public void SetRemaindTime(long remaindTime) 
    {
        remaindTime_ = remaindTime;
    }

    public long GetRemaindTime() 
    {
        return remaindTime_;
    }

}
