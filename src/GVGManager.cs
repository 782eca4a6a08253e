/*
 * Scene-wide singleton for guild-battle state. It holds reward configs keyed by type, the shared
 * society log cache, replay logs saved as files under the writable path, and the live list JSON
 * that bet and reward results are written back into. It also keeps win and loss counters, the
 * current session and the join status. GetInstance returns null until this component's Awake has
 * run.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

public class GVGManager : MonoBehaviour
{
	private static GVGManager instance_;
	private Dictionary<int, GVGRewardConfig> configData_ = new Dictionary<int, GVGRewardConfig> ();
	private JsonValue tempLiveJson;

	private static string CONFIG_PATH = "GameConfigWorldGvg";

	private GVGSocietyLogs logCache_ = new GVGSocietyLogs ();

    private int session_;

    private bool joinStatus_;

	private int winNum_ = 1;

	private int loseNum_ = 1;

	public static GVGManager GetInstance ()
	{
		return instance_;
	}

	// Use this for initialization
	void Awake ()
	{
		instance_ = this;	
	}

	public void InitConfig ()
	{
		// Each entry in the "root" array becomes one GVGRewardConfig. An entry whose type repeats
		// replaces the earlier one.
		JsonValue json = HTUtility.LoadJsonConfig (CONFIG_PATH).Get ("root");
		for (int i = 0; i < json.GetLength (); ++i) {
			JsonValue content = json.Get (i);
			
			GVGRewardConfig data = new GVGRewardConfig ();
			
			data.Load (content);
			
			configData_ [data.GetGVGType ()] = data;
		}
	}

	public GVGRewardConfig GetConfig (int type)
	{
		GVGRewardConfig ret;
		// Returns null for any type that InitConfig did not load.
		if (configData_.TryGetValue (type, out ret))
			return ret;
		return null;
	}

	public GVGSocietyLogs GetGVGSocietyLogs ()
	{
		return logCache_;
	}

	public void Clear ()
	{
		configData_.Clear ();
		// Clear drops both the configs and the logs, while ClearMySocietyGameLogs keeps the
		// configs.
		logCache_.Clear ();
	}

	public void ClearMySocietyGameLogs ()
	{
		logCache_.Clear ();
	}

	public JsonValue LoadGVGLog (string logId)
	{
		string content = HTUtility.ReadFile (HTUtility.GetWritablePath (GlobalConfig.GetGVGLogFileName (logId)));
		// Returns null both when the file can't be read and when its text isn't valid JSON.
		if (content == null)
			return null;
		JsonValue logInfo = HTUtility.ToJsonValue (content);
		if (logInfo == null) {
			Debug.Log ("[HTUtility] LoadBudoLog: could not parse the json config " + logId);
			return null;
		}
		return logInfo;
	}

	public void SaveGVGLog (string logId, JsonValue jsonData)
	{
		string logPath = HTUtility.GetWritablePath ("GVGLog/");
		// Ensures the writable "GVGLog/" folder exists before writing.
		if (!Directory.Exists (logPath))
			Directory.CreateDirectory (logPath);
		HTUtility.WriteFile (HTUtility.GetWritablePath (GlobalConfig.GetGVGLogFileName (logId)), MiniJson.JsonUtility.ToString (jsonData));
	}

	public void RemoveBudoLog (string logId)
	{
		string fileName = HTUtility.GetWritablePath (GlobalConfig.GetGVGLogFileName (logId));
		// A failed delete is only logged.
		try {
			File.Delete (fileName);
		} catch (Exception) {
			Debug.Log ("fail to remove the file " + fileName);
		}
	}

	public void SetTempJson (JsonValue json)
	{
		tempLiveJson = json;
	}

	public JsonValue GetTempLiveJson ()
	{
		return tempLiveJson;
	}

	/// <summary>
	/// Requires SetTempJson to have stored an array first. Marks entry index as bet, then sets
	/// betWin true on the attack side for type 1, or on the defend side for any other type, for
	/// GVGLiveItemView to read.
	/// </summary>
	public void ChangeBetLiveJson (int index, int type)
	{
		tempLiveJson.Get (index).Remove ("hasBet");
		tempLiveJson.Get (index).Add ("hasBet", true);
		if (type == 1) {
			tempLiveJson.Get (index).Get ("attack").Add ("betWin", true);
			tempLiveJson.Get (index).Get ("defend").Add ("betWin", false);
		} else {
			tempLiveJson.Get (index).Get ("attack").Add ("betWin", false);
			tempLiveJson.Get (index).Get ("defend").Add ("betWin", true);
		}
	}

	/// <summary>
	/// Uses the same type rule: 1 marks the attack side's reward as claimed, and anything else
	/// marks the defend side.
	/// </summary>
	public void ChangeRewardLiveJson (int index, int type)
	{
		if (type == 1) {
			tempLiveJson.Get (index).Get ("attack").Remove ("hasGetReward");
			tempLiveJson.Get (index).Get ("attack").Add ("hasGetReward", true);
		} else {
			tempLiveJson.Get (index).Get ("defend").Remove ("hasGetReward");
			tempLiveJson.Get (index).Get ("defend").Add ("hasGetReward", true);
		}
	}

	public void AddWinNum ()
	{
		// Both counters start at 1, and their Clear methods reset them to 1, not 0.
		winNum_++;
	}

	public int GetWinNum ()
	{
		return winNum_;
	}

	public void ClearWinNum ()
	{
		winNum_ = 1;
	}

	public void AddLoseNum ()
	{
		loseNum_++;
	}

	public int GetLoseNum ()
	{
		return loseNum_;
	}

	public void ClearLoseNum ()
	{
		loseNum_ = 1;
	}

    public void SetCurrentSession(int session)
    {
        // GVGLiveItemView and GVGSocietyItem show rewards only for entries whose session equals
        // this value.
        session_ = session;
    }

    public int GetCurrentSession()
    {
        return session_;
    }

    public void SetJoinStatus(bool val)
    {
        joinStatus_ = val; 
    }

    public bool GetJoinStatus()
    {
        return joinStatus_;
    }
}
