/*
 * Reports Unity error and exception log messages to a server and collapses runs of the same
 * message. GetInstance lazily creates one shared instance, and Init must be called on it to
 * register a log callback. The development callback also shows the text on screen. Both callbacks
 * end in errorLog, which decides what to send and passes a JSON payload to SendErrorLog.
 */
using MiniJson;
using UnityEngine;
using System;

public class ApplicationManager
{
	/// <summary>
	/// Log type sent with every report from errorLog.
	/// </summary>
	private const int LOG_TYPE_CLIENT_ERROR = 911;

	private static ApplicationManager instance_;
	/// <summary>
	/// Text of the last report sent, and how many times in a row it has arrived; together they
	/// suppress repeats.
	/// </summary>
	private string lastErrorString_;
	private int errorTime_;

	public static ApplicationManager GetInstance()
	{
		if(instance_ == null)
		{
			instance_ = new ApplicationManager();
		}
		return instance_;
	}
	
	public void Init()
	{
		if(SystemConstant.DEVELOP_MODE)
		{
			Application.RegisterLogCallback(DevelopLog);
		}
		else
		{
			Application.RegisterLogCallback(HandleLog);
		}
	}
	
	public void DevelopLog(string logString, string stackTrace, LogType type)
	{
		if(type == LogType.Error || type == LogType.Exception)
		{
			string logStr = "LogString:" + logString;
			logStr += "\nStackTrace:" + stackTrace;
			if(UIManager.HasInstance())
			{
				WordTipController.Create(logStr);
			}
			// Debug.Log re-enters this callback with LogType.Log, which the type check above
			// ignores, so the call does not loop.
			Debug.Log("[ApplicationManager] " + logStr);
			errorLog(logString, stackTrace, type);
		}		
	}
	
	public void HandleLog(string logString, string stackTrace, LogType type)
	{
		errorLog(logString, stackTrace, type);
	}

	private void errorLog(string logString, string stackTrace, LogType type)
	{
		if(type == LogType.Error || type == LogType.Exception)
		{
			MiniJson.JsonValue jsonData = MiniJson.JsonValue.Object();

			// A repeat of the last message is only counted. Example: one error arriving 12 times
			// in a row is sent once. The next different error first sends a report prefixed "12_",
			// then sends itself.
			if(lastErrorString_ == logString)
			{
				errorTime_++;
			}
			else
			{
				if(lastErrorString_ != null && errorTime_ > 10)
				{
					jsonData.Add("logString", errorTime_+"_"+lastErrorString_);
					jsonData.Add("stackTrace", stackTrace);
					jsonData.Add("logType", (int)type);
					SendErrorLog(jsonData, LOG_TYPE_CLIENT_ERROR);
				}
	
				jsonData.Add("logString", logString);
				jsonData.Add("stackTrace", stackTrace);
				jsonData.Add("logType", (int)type);
				SendErrorLog(jsonData, LOG_TYPE_CLIENT_ERROR);
				lastErrorString_ = logString;
				errorTime_ = 1;
			}

		}
	}

	public void SendErrorLog(JsonValue jsonData, int logType)
	{
		// Builds a non-blocking command to the SLB host and port. It is tagged with login, user,
		// last area and store ids, and the payload is serialized to a JSON string. The reply
		// callback does nothing.
		SocketNetCommand netCmd = new SocketNetCommand((short)306, SendErrorLogSuccess);
		netCmd.SetIsBlock(false);
		netCmd.SetDoGlobalHandle(false);
		netCmd.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		netCmd.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		netCmd.UnAddGID();
		netCmd.AddField("cusParam1", SessionManager.GetInstance().GetLoginId().ToString());
		netCmd.AddField("cusParam2", PlayerInfo.GetInstance().GetUserId().ToString());
		netCmd.AddField("cusParam3", SessionManager.GetInstance().GetLastAreaId().ToString());
		netCmd.AddField("cusParam4", GamePlatform.GetInstance().GetStoreId());
		netCmd.AddField("logType", logType);
		netCmd.AddField("content", JsonUtility.ToStringForJS(jsonData));
		SocketManager.GetInstance().Send(netCmd);
	}
	
	private void SendErrorLogSuccess(JsonValue jsonData)
	{
	}
}
