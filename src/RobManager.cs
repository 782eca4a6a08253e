/*
 * Keeps the player's pillage state in one lazily created shared instance: the player's own
 * profile, convoy counts and info, two capped queues of recently queried player IDs, and three
 * sorted log maps split by log kind. PullLocalInfo sends a request, and its reply goes through
 * FetchInfoSuccess into FetchNow. FetchNow rebuilds the profile and convoy data and merges the
 * incoming logs. Save trims nothing itself; AddRobLogInfos trims each map to a configured limit,
 * and the logs go to and from a per-user JSON file through Save and Load. Rob counts and the
 * recover time are read from and written to PlayerInfo rather than held here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RobManager : RootManager
{
    /// <summary>
    /// Created on first GetInstance call and reused afterwards; Clear resets its contents but keeps
    /// the same object.
    /// </summary>
    private static RobManager instance_ = null;

    private static string ROB_MSG_PATH_PREFIX = "RobMsg";
    private static string ROB_MSG_KEY = "robMsg";


    private static string NEXT_TIME_KEY = "nextTime";

    private RobPlayerInfo myRobPlayerInfo_;
    /// <summary>
    /// Server-side time of the last successful fetch. It is sent back as lastLogTime on the next
    /// request, persisted by Save, and compared in IsRequireFetch.
    /// </summary>
    private long lastFetchBasicTime_;
    protected int convoyAvailableCount_;
    protected int convoyBuyCount_;
    //玩家搜索的对手信息
    private ConvoyInfo convoyInfo_ = new ConvoyInfo();
    //玩家ID队列
    private Queue<string> queryEnemyIDs_ = new Queue<string>();
    /// <summary>
    /// Both ID queues hold at most 20 entries, oldest first; see AddEnemyInfo and
    /// AddConvoyPlayerInfo.
    /// </summary>
    private Queue<string> queryConvoyIDs_ = new Queue<string>();
    //掠夺日志
    private SortedDictionary<LogInfo, RobLogInfo> robAttackInfoMap_ = new SortedDictionary<LogInfo, RobLogInfo>(new LogInfoComparer());

    /// <summary>
    /// Logs are routed into these three maps by GetRobLogInfoMap and kept in LogInfoComparer order,
    /// which decides which entries CheckAndRemoveMap drops first.
    /// </summary>
    private SortedDictionary<LogInfo, RobLogInfo> robDefendInfoMap_ = new SortedDictionary<LogInfo, RobLogInfo>(new LogInfoComparer());
    private SortedDictionary<LogInfo, RobLogInfo> robConvoyInfoMap_ = new SortedDictionary<LogInfo, RobLogInfo>(new LogInfoComparer());

    /// <summary>
    /// Invoked once after the next fetch succeeds and then cleared; set only through PullLocalInfo.
    /// </summary>
    private EventCallback fetchInfoCallback_ = new CSharpEventCallback(null);

    private MonoBehaviour fetchInfoMono_ = null;

    /// <summary>
    /// Refresh callback fired after every successful fetch while shipHeadMono_ is non-null.
    /// </summary>
    private EventCallback shipHeadRobMsg_ = new CSharpEventCallback(null);

    private MonoBehaviour shipHeadMono_ = null;

    public static RobManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new RobManager();
        }

        return instance_;
    }

    /// <summary>
    /// Resets every field to its starting value, including replacing both callbacks with fresh
    /// empty ones; Init relies on this.
    /// </summary>
    public override void Clear()
    {
        myRobPlayerInfo_ = null;
        lastFetchBasicTime_ = 0;
        queryEnemyIDs_.Clear();
        queryConvoyIDs_.Clear();
        robAttackInfoMap_.Clear();
        robDefendInfoMap_.Clear();
        robConvoyInfoMap_.Clear();
        convoyInfo_ = new ConvoyInfo();
        convoyAvailableCount_ = 0;
        convoyBuyCount_ = 0;
        shipHeadMono_ = null;
        shipHeadRobMsg_ = new CSharpEventCallback(null);
        fetchInfoCallback_ = new CSharpEventCallback(null);
        fetchInfoMono_ = null;
    }
    public override void Init()
    {
        Clear();
    }

    //load loacl battle log
    public void Load()
    {
        // A read failure or a null result returns early and leaves the in-memory maps and fetch
        // time untouched.
        MiniJson.JsonValue root = null;
        try
        {
            root = HTUtility.ReadJsonFromFile(GetBattleLogPath());

        }
        catch (Exception ex)
        {
            return;
        }
        if (root == null)
        {
            return;
        }

        // A missing or null log array skips the loop, but lastFetchBasicTime is still read below.
        MiniJson.JsonValue logInfos = root.Get(ROB_MSG_KEY);
        if (logInfos != null && !logInfos.IsNull())
        {
            for (int i = 0; i < logInfos.GetLength(); i++)
            {

                RobLogInfo robLogInfo = new RobLogInfo();
                robLogInfo.Load(logInfos.Get(i));

                // Each saved entry is re-sorted by its own kind, because Save writes all three
                // maps into one flat array.
                SortedDictionary<LogInfo, RobLogInfo> robLogInfoMap = GetRobLogInfoMap(robLogInfo);

                // Uses the indexer, so a duplicate key in the file overwrites the earlier entry
                // instead of throwing.
                robLogInfoMap[robLogInfo] = robLogInfo;
            }
        }
        lastFetchBasicTime_ = root.Get("lastFetchBasicTime").GetLong();
    }

    /// <summary>
    /// Writes attack, then defend, then convoy logs into one array under ROB_MSG_KEY, followed by
    /// the last fetch time, to the file named by GetBattleLogPath.
    /// </summary>
    public void Save()
    {
        MiniJson.JsonValue root = new MiniJson.JsonValue();
        MiniJson.JsonValue logValue = MiniJson.JsonValue.Array();
        if (robAttackInfoMap_.Count != 0)
        {
            foreach (RobLogInfo robLogInfo in robAttackInfoMap_.Values)
            {
                logValue.Add(robLogInfo.Save());
            }
        }
        if (robDefendInfoMap_.Count != 0)
        {
            foreach (RobLogInfo robLogInfo in robDefendInfoMap_.Values)
            {
                logValue.Add(robLogInfo.Save());
            }
        }
        if (robConvoyInfoMap_.Count != 0)
        {
            foreach (RobLogInfo robLogInfo in robConvoyInfoMap_.Values)
            {
                logValue.Add(robLogInfo.Save());
            }
        }
        // The log key is written only when at least one log exists; Load accepts its absence.
        if (logValue.GetLength() > 0)
        {
            root.Add(ROB_MSG_KEY, logValue);
        }
        root.Add("lastFetchBasicTime", lastFetchBasicTime_);
        HTUtility.WriteJsonToFile(root, GetBattleLogPath());
    }

    public void SetShipHeadRobMsgCallback(MonoBehaviour shipHeadMono, EventCallback refreshCallback)
    {
        shipHeadMono_ = shipHeadMono;
        shipHeadRobMsg_ = refreshCallback;
    }

    /// <summary>
    /// Reads the player's convoy data and both convoy counters from the same reply JSON that
    /// FetchNow receives.
    /// </summary>
    public void FetchConvoyPlayer(MiniJson.JsonValue json)
    {
        convoyInfo_.FetchPlayer(json);
        convoyAvailableCount_ = json.Get("convoyAvailableCount").GetInt();
        convoyBuyCount_ = json.Get("convoyBuyCount").GetInt();
    }

    public bool IsPermitConvoy()
    {
        return convoyAvailableCount_ > 0;
    }

    public void SetConvoyCount(int availCount)
    {
        convoyAvailableCount_ = availCount;
    }

    public int GetConvoyCount()
    {
        return convoyAvailableCount_;
    }

    public int GetConvoyBuyCount()
    {
        return convoyBuyCount_;
    }

    public void SetConvoyBuyCount(int value)
    {
        convoyBuyCount_ = value;
    }

    /// <summary>
    /// Rebuilds the player's own profile from the reply, stamps the fetch time, refreshes convoy
    /// data and merges the reply's pillage logs. The steps are independent of one another, but
    /// AddRobLogInfos may save, so the fetch time must already be set before it runs.
    /// </summary>
    public void FetchNow(MiniJson.JsonValue json)
    {
        myRobPlayerInfo_ = new RobPlayerInfo();
        myRobPlayerInfo_.InitMyself(json);//init myself
        // Stored two units before the current time, so the next lastLogTime request and
        // IsRequireFetch measure from slightly earlier than now.
        lastFetchBasicTime_ = GameManager.GetInstance().GetCurrentTime() - 2;
        FetchConvoyPlayer(json);
        convoyInfo_.FetchInfo(json);
        AddRobLogInfos(json.Get("pillageLogs"));

    }

    /// <summary>
    /// Keeps the newest 20 IDs: with 20 queued, adding a 21st drops the oldest first.
    /// GetPreEnemiesJson returns them oldest first.
    /// </summary>
    public void AddEnemyInfo(RobPlayerInfo robPlayerInfo)
    {
        if (queryEnemyIDs_.Count >= 20)
        {
            queryEnemyIDs_.Dequeue();
        }
        queryEnemyIDs_.Enqueue(robPlayerInfo.GetUserId());
    }

    public void AddConvoyPlayerInfo(AbilityInfo convoyPlayerInfo)
    {
        if (queryConvoyIDs_.Count >= 20)
        {
            queryConvoyIDs_.Dequeue();
        }
        queryConvoyIDs_.Enqueue(convoyPlayerInfo.GetUserId());
    }
    /// <summary>
    /// Merges server log entries into the kind-specific maps, trims each map, and saves if the
    /// array had any element at all, even when every entry was already present.
    /// </summary>
    public void AddRobLogInfos(MiniJson.JsonValue infosJson)
    {
        bool needSaved = false;
        // Walks the array from last to first. Since insertion is skipped for existing keys, the
        // entry seen first wins when two share a key.
        for (int i = infosJson.GetLength() - 1; i >= 0; i--)
        {
            RobLogInfo robLogInfo = new RobLogInfo();
            robLogInfo.Init(infosJson.Get(i));

            SortedDictionary<LogInfo, RobLogInfo> robLogInfoMap = GetRobLogInfoMap(robLogInfo);

            needSaved = true;
            if (!robLogInfoMap.ContainsKey(robLogInfo))
            {
                robLogInfoMap[robLogInfo] = robLogInfo;
            }
        }

        // All three maps are trimmed even when the incoming array is empty.
        CheckAndRemoveMap(robAttackInfoMap_);
        CheckAndRemoveMap(robDefendInfoMap_);
        CheckAndRemoveMap(robConvoyInfoMap_);

        if (needSaved)
        {
            Save();
        }
    }
    //delete arenaInfo
    private void CheckAndRemoveMap(SortedDictionary<LogInfo, RobLogInfo> robInfoMap)
    {
        // When a map holds more than LimitRobRankInfoCount entries, it removes the surplus from
        // the front in comparer order. For example, with a limit of 50 and 53 entries, the first 3
        // are collected and then removed.
        if (robInfoMap.Count > GlobalConfigManager.LimitRobRankInfoCount)
        {
            // The victims are copied into an array first, because removing from a SortedDictionary
            // while enumerating its values throws an InvalidOperationException.
            SortedDictionary<LogInfo, RobLogInfo>.ValueCollection c = robInfoMap.Values;
            RobLogInfo[] valueInfos = new RobLogInfo[robInfoMap.Count - GlobalConfigManager.LimitRobRankInfoCount];
            int i = 0;
            foreach (RobLogInfo item in c)
            {
                if (i >= robInfoMap.Count - GlobalConfigManager.LimitRobRankInfoCount)
                {
                    break;
                }
                valueInfos[i++] = item;
            }
            foreach (RobLogInfo item in valueInfos)
            {
                robInfoMap.Remove(item);
                // Each removed log is also told to destroy itself through OnDestroy.
                DestroyArenaInfo(item);
            }
        }
    }

    public long GetLastFetchTime()
    {
        return lastFetchBasicTime_;
    }

    private void DestroyArenaInfo(RobLogInfo robLogInfo)
    {
        robLogInfo.OnDestroy();
    }

    public RobPlayerInfo GetMyRobPlayerInfo()
    {
        return myRobPlayerInfo_;
    }

    /// <summary>
    /// The three list getters return copies in comparer order, so callers can keep or modify the
    /// arrays without touching the maps.
    /// </summary>
    public RobLogInfo[] GetAttackRobLogInfoList()
    {
        RobLogInfo[] robLogInfoList = new RobLogInfo[robAttackInfoMap_.Count];
        robAttackInfoMap_.Values.CopyTo(robLogInfoList, 0);
        return robLogInfoList;
    }

    public RobLogInfo[] GetDefendRobLogInfoList()
    {
        RobLogInfo[] robLogInfoList = new RobLogInfo[robDefendInfoMap_.Count];
        robDefendInfoMap_.Values.CopyTo(robLogInfoList, 0);
        return robLogInfoList;
    }
    /// <summary>
    /// Filters the defend logs in comparer order, keeping only those whose IsWin is true; it
    /// returns an empty list when none match.
    /// </summary>
    public List<RobLogInfo> GetDefendWinRobLog()
    {
        List<RobLogInfo> ret = new List<RobLogInfo>();
        foreach (RobLogInfo log in robDefendInfoMap_.Values)
        {
            if (log.IsWin())
            {
                ret.Add(log);
            }
        }

        return ret;
    }

    public RobLogInfo[] GetConvoyRobLogInfoList()
    {
        RobLogInfo[] robLogInfoList = new RobLogInfo[robConvoyInfoMap_.Count];
        robConvoyInfoMap_.Values.CopyTo(robLogInfoList, 0);
        return robLogInfoList;
    }

    public int GetRobLogInfoCount()
    {
        return robAttackInfoMap_.Count + robDefendInfoMap_.Count + robConvoyInfoMap_.Count;
    }

    public int GetAttackLogInfoCount()
    {
        return robAttackInfoMap_.Count;
    }

    public int GetDefendLogInfoCount()
    {
        return robDefendInfoMap_.Count;
    }

    public bool IsPermitRob()
    {
        return PlayerInfo.GetInstance().GetRobAvailableCount() > 0;
    }

    /// <summary>
    /// A fetch is needed when no profile has been loaded yet, or when more than LimitRobFetchTime
    /// has passed since lastFetchBasicTime_.
    /// </summary>
    public bool IsRequireFetch()
    {
        return myRobPlayerInfo_ == null || (GameManager.GetInstance().GetCurrentTime() - lastFetchBasicTime_ > GlobalConfigManager.LimitRobFetchTime);
    }

    public ConvoyInfo GetConvoyInfo()
    {
        return convoyInfo_;
    }

    public void ResetConvoyInfo()
    {
        convoyInfo_ = new ConvoyInfo();
    }

    public int GetAvailableCount()
    {
        return PlayerInfo.GetInstance().GetRobAvailableCount();
    }

    public void SetAvailableCount(int count)
    {
        PlayerInfo.GetInstance().SetRobAvailableCount(count);
    }

    /// <summary>
    /// Adds PeriodOfPillageTime times 60 to the stored recover time. For example, a stored 1000
    /// with a period of 30 gives 1000 + 1800 = 2800.
    /// </summary>
    public long GetRecoverTime()
    {
        return PlayerInfo.GetInstance().GetRobRecoverTime() + GlobalConfigManager.PeriodOfPillageTime * 60;
    }

    public void SetRecoverTime(long recoverTime)
    {
        PlayerInfo.GetInstance().SetRobRecoverTime(recoverTime);
    }

    public void ClearPreEnemies()
    {
        queryEnemyIDs_.Clear();
    }

    public void ClearPreConvoyPlayers()
    {
        queryConvoyIDs_.Clear();
    }

    /// <summary>
    /// Serialises the queued IDs oldest first into a JSON array, which is empty when the queue is
    /// empty.
    /// </summary>
    public MiniJson.JsonValue GetPreEnemiesJson()
    {
        string[] enemyArray = new string[queryEnemyIDs_.Count];
        queryEnemyIDs_.CopyTo(enemyArray, 0);
        MiniJson.JsonValue arrayJson = MiniJson.JsonValue.Array();
        for (int i = 0; i < enemyArray.Length; i++)
        {
            arrayJson.Add(enemyArray[i]);
        }
        return arrayJson;
    }

    public MiniJson.JsonValue GetPreConvoyPlayersJson()
    {
        string[] convoyArray = new string[queryConvoyIDs_.Count];
        queryConvoyIDs_.CopyTo(convoyArray, 0);
        MiniJson.JsonValue arrayJson = MiniJson.JsonValue.Array();
        for (int i = 0; i < convoyArray.Length; i++)
        {
            arrayJson.Add(convoyArray[i]);
        }
        return arrayJson;
    }

    /// <summary>
    /// A null successCallback leaves any previously registered callback and mono in place. The
    /// reply is always handled by FetchInfoSuccess.
    /// </summary>
    public void PullLocalInfo(MonoBehaviour mono, EventCallback successCallback)
    {
        if (successCallback != null)
        {
            fetchInfoCallback_ = successCallback;
            fetchInfoMono_ = mono;
        }

        SocketNetCommand cmd = new SocketNetCommand(mono, 21904, FetchInfoSuccess);
        // Sends the last fetch time, so its value after Load or FetchNow shapes what the server
        // returns.
        cmd.AddField("lastLogTime", GetInstance().GetLastFetchTime());
        SocketManager.GetInstance().Send(cmd);
    }

    /// <summary>
    /// FetchNow may already have saved through AddRobLogInfos; this Save writes again so the new
    /// fetch time and profile-driven state reach the file.
    /// </summary>
    private void FetchInfoSuccess(MiniJson.JsonValue json)
    {
        Debug.Log("FetchInfoSuccess json: " + MiniJson.JsonUtility.ToStringForJS(json));
        FetchNow(json);
        Save();

        // The fetch callback runs only if a mono was registered with it.
        if (fetchInfoMono_ != null && fetchInfoCallback_ != null)
        {
            fetchInfoCallback_.Call();
        }
        if (shipHeadMono_ != null)
        {
            shipHeadRobMsg_.Call();
        }
        // Cleared after every reply, so a callback registered through PullLocalInfo fires once.
        fetchInfoCallback_ = null;
    }

    /// <summary>
    /// Each user ID gets its own log file, so switching accounts reads a different file.
    /// </summary>
    string GetBattleLogPath()
    {
        return ROB_MSG_PATH_PREFIX + "_" + PlayerInfo.GetInstance().GetUserId();
    }


    /// <summary>
    /// Convoy is checked before attack, so a log that is both goes to the convoy map; anything that
    /// is neither lands in the defend map.
    /// </summary>
    private SortedDictionary<LogInfo, RobLogInfo> GetRobLogInfoMap(RobLogInfo robLogInfo)
    {
        SortedDictionary<LogInfo, RobLogInfo> robLogInfoMap = robDefendInfoMap_;
        if (robLogInfo.IsConvoyLog())
        {
            robLogInfoMap = robConvoyInfoMap_;
        }
        else if (robLogInfo.IsAttack())
        {
            robLogInfoMap = robAttackInfoMap_;
        }
        return robLogInfoMap;
    }
}
