/*
 * Holds Budo data for other screens through a static instance set in Awake, so GetInstance returns
 * null until that Awake has run. It loads two JSON config tables and keeps exchange records from a
 * server reply. It also writes, reads and deletes fight log files under the writable path.
 * Finally, it caches the live betInfo list that BudoLiveController fetches, which
 * ChangeBetLiveJson and ChangeRewardLiveJson edit in place.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using MiniJson;

/// <summary>
/// 天下第一武道大会
/// </summary>
public class BudoManager : MonoBehaviour {

    private static BudoManager instance_;

    /// <summary>
    /// Reward configs are keyed first by ID and then by Type.
    /// </summary>
    private Dictionary<int, Dictionary<int, BudoRewardConfig>> configData_ = new Dictionary<int, Dictionary<int, BudoRewardConfig>>();

    private BudoExchangeConfig[] budoExchangeConfigs_;
    private BudoMyGameLogs logCache_ = new BudoMyGameLogs();
    private List<StoreTradeInfo> msg_ = new List<StoreTradeInfo>();
    private long updateAt_ = 0L;

    // 括请求回来的直播日志
    private MiniJson.JsonValue tempLiveJson = null;

    public static BudoManager GetInstance() 
    {
        return instance_;
    }

    void Awake() 
    {
        instance_ = this;
    }

    private static string CONFIG_PATH = "GameConfigBudo";
    private static string BUDO_EXCHANGE_CONFIG_PATH = "GameConfigBudoReward";
	public void InitConfig() 
	{
        // Rows are added to configData_ without emptying it first. A repeated ID and Type pair
        // keeps the last row read, and rows from an earlier call stay unless Clear ran before. The
        // exchange array is rebuilt in file order on each call.
        if (logCache_ != null)
        {
            logCache_.Clear();
        }
		var configRoot = HTUtility.LoadJsonConfig(CONFIG_PATH).Get("root");
        for (int i = 0; i < configRoot.GetLength(); i++)
		{
			var elementInfo = configRoot.Get(i);
			var config = new BudoRewardConfig();
			config.Load(elementInfo);
			
			Dictionary<int, BudoRewardConfig> resultData = null;
			if (!configData_.TryGetValue(config.ID, out resultData))
			{
			    resultData = new Dictionary<int, BudoRewardConfig>();
			    configData_[config.ID] = resultData;
			}
			configData_[config.ID][config.Type] = config;
		}

        var configBudoExchangeConfig = HTUtility.LoadJsonConfig(BUDO_EXCHANGE_CONFIG_PATH).Get("root");
        budoExchangeConfigs_ = new BudoExchangeConfig[configBudoExchangeConfig.GetLength()];
        for (int i = 0; i < configBudoExchangeConfig.GetLength(); i++)
        {
            var config = new BudoExchangeConfig();
            config.Init(configBudoExchangeConfig.Get(i));
            budoExchangeConfigs_[i] = config;
        }
	}
	
	/// <summary>
	/// Returns null when either the ID or the Type is absent.
	/// </summary>
	public BudoRewardConfig GetConfig(int id, int type) 
	{
		Dictionary<int, BudoRewardConfig> resultData = null;
		if (configData_.TryGetValue(id, out resultData))
		{
			BudoRewardConfig result = null;
			if (resultData.TryGetValue(type, out result))
			{
				return result;
			}
		}
		return null;
	}

    public Dictionary<int, BudoRewardConfig> GetConfig(int id)
    {
        Dictionary<int, BudoRewardConfig> data;
        if (configData_.TryGetValue(id, out data))
        {
            return data;
        }
        return null;
    }

    public BudoMyGameLogs GetBudoMyGameLogs() 
    {
        return logCache_;
    }

    public void Clear()
    {
        budoExchangeConfigs_ = null;
        configData_.Clear();
    }

    public void Load(MiniJson.JsonValue jsonData)
    {
        MiniJson.JsonValue jsonExChangeRecords = jsonData.Get("exchangeRecordsInfo");
        // A missing or empty record list leaves the previous records in msg_; only a non-empty
        // list replaces them.
        if (!jsonExChangeRecords.IsNull() && jsonExChangeRecords.GetLength() > 0)
        {
            msg_.Clear();
            for (int i = 0; i < jsonExChangeRecords.GetLength(); i++)
            {
                StoreTradeInfo storeTradeInfo = new StoreTradeInfo();
                storeTradeInfo.Init(jsonExChangeRecords.Get(i));
                msg_.Add(storeTradeInfo);
            }
        }
    }
	
	public BudoExchangeConfig[] GetBudoExchangeConfigs() 
	{
        return budoExchangeConfigs_;
	}

    public List<StoreTradeInfo> GetMsgs()
    {
        return msg_;
    }

	/// <summary>
	/// IDs are 1-based and indices 0-based, so ID 1 maps to index 0.
	/// </summary>
	private int GetIdToIndex(int id) 
    {
	    return id - 1;
	}

    private int GetIndexToId(int index) 
    {
        return index + 1;
    }

    public void SetUpdateAt(long time)
    {
        updateAt_ = time;    
    }

    public long GetUpdateAt()
    {
        return updateAt_;
    }

	/// <summary>
	/// Reads a budo log file and parses the contents
	/// as Json.
	/// </summary>
	public MiniJson.JsonValue LoadBudoLog(string logId)
	{
		string content = HTUtility.ReadFile(HTUtility.GetWritablePath(GlobalConfig.GetBudoLogFileName(logId)));
		// Null is returned both when the file text is null and when it does not parse, so callers
		// treat both as no saved log.
		if (content == null)
		{
			return null;
		}
		
		MiniJson.JsonValue jsonData = HTUtility.ToJsonValue(content);
		if (jsonData == null)
		{
			Debug.Log("[HTUtility] LoadBudoLog: could not parse the json config " + logId);
			return null;
		}
		return jsonData;
	}

    public void SaveBudoLog(string logId, MiniJson.JsonValue jsonData) 
    {
        // The BudoLog folder under the writable path is created if absent before the file is
        // written.
        string saveDir = HTUtility.GetWritablePath("BudoLog/");
        if (!Directory.Exists(saveDir))
        {
            Directory.CreateDirectory(saveDir);
        }

        HTUtility.WriteFile(HTUtility.GetWritablePath(GlobalConfig.GetBudoLogFileName(logId)), MiniJson.JsonUtility.ToString(jsonData));
    }

	// 刪除武道會日志文件
	public void RemoveBudoLog(string logId)
	{
		string filePath = HTUtility.GetWritablePath(GlobalConfig.GetBudoLogFileName(logId));
		// A failed delete is only logged and swallowed, so callers get no signal of it.
		try{
			File.Delete(filePath);
		} catch(System.Exception e) {
			Debug.Log("fail to remove the file " + filePath);
			Debug.Log("Exception" + e.ToString ());
		}
	}
	#region about tempJson
	// 缓存直播数据
	public void SetTempJson(MiniJson.JsonValue json) 
	{
		tempLiveJson = json;
	}

	public JsonValue GetTempLiveJson() 
	{
		return tempLiveJson;
	}
	#endregion

	// 1 attack 2 defend
	public void ChangeBetLiveJson(int index, int type) {
		// Both methods need SetTempJson to have run, and index must be a position in the cached
		// betInfo array. hasBet is replaced by removing and re-adding it. Type 1 marks the attack
		// side's betWin true and defend false; any other value does the reverse.
		tempLiveJson.Get(index).Remove("hasBet");
		tempLiveJson.Get(index).Add("hasBet", true);
		// 修改投注
		if (type == 1) {
			tempLiveJson.Get (index).Get ("attack").Add ("betWin", true);
			tempLiveJson.Get (index).Get ("defend").Add ("betWin", false);
		} else {
			tempLiveJson.Get (index).Get ("attack").Add ("betWin", false);
			tempLiveJson.Get (index).Get ("defend").Add ("betWin", true);
		}
	}

	/// <summary>
	/// Only the chosen side's hasGetReward is replaced with true; type 1 is attack and anything
	/// else is defend.
	/// </summary>
	public void ChangeRewardLiveJson(int index, int type) {
		if (type == 1) {
			tempLiveJson.Get (index).Get ("attack").Remove ("hasGetReward");
			tempLiveJson.Get (index).Get ("attack").Add ("hasGetReward", true);
		} else {
			tempLiveJson.Get (index).Get ("defend").Remove ("hasGetReward");
			tempLiveJson.Get (index).Get ("defend").Add ("hasGetReward", true);
		}
	}
}
