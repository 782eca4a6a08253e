/*
 * Holds one area server's id, name, status, address and version, read by Init from a JSON object,
 * and turns the numeric status into icon names, localized text and status checks.
 */
using UnityEngine;
using MiniJson;
using System;

public class AreaServerInfo  {

	private enum Status{
		Deleted = 0,
		Recommend = 1,
		Crowd = 2,
		Full = 3,
		Maintain = 4
	}
	private const string ICON_FORMAT = "status_{0}";
	private const string STATUS_FORMAT = "server_status_{0}";

	private int id_;
	private string name_;
	private Status status_;
	private string host_;
	private int port_;
	private int version_;

	public void Init(JsonValue jsonData)
	{
		id_ = jsonData.Get("areaId").GetInt();
		name_ = jsonData.Get("areaName").GetString();
		// The integer is cast without a range check; a value outside 0 to 4 keeps its number, so
		// ToString gives digits, e.g. 7 yields "status_7".
		status_ = (Status)jsonData.Get("status").GetInt();
		host_ = jsonData.Get("host").GetString();
		port_ = jsonData.Get("port").GetInt();
		version_ = jsonData.Get("version").GetInt();
	}

	public int GetVersion()
	{
		return version_;
	}
	public int GetID()
	{
		return id_;
	}
	public string GetName()
	{
		return name_;
	}

	public string GetHost()
	{
		return host_;
	}
	
	public int GetPort()
	{
		return port_;
	}

	public string GetStatusIcon()
	{
		if(IsDeleted())
		{
			// A deleted server shows the maintenance icon, "status_maintain".
			return string.Format(ICON_FORMAT,Status.Maintain.ToString().ToLower());
		}
		else
		{
			return string.Format(ICON_FORMAT,status_.ToString().ToLower());
		}
	}
	public string GetStatusText()
	{
		return LanguageManager.GetInstance().GetText(string.Format(STATUS_FORMAT,status_.ToString().ToLower()));
	}

	public bool IsDeleted()
	{
		return Status.Deleted == status_;
	}
	
	public bool IsRecommend()
	{
		return Status.Recommend == status_;
	}
	public bool IsCrowd()
	{
		return Status.Crowd == status_;
	}
	public bool IsFull()
	{
		return Status.Full == status_;
	}
	public bool IsMaintain()
	{
		// A server with no host counts as under maintenance whatever its status.
		return Status.Maintain == status_||string.IsNullOrEmpty(host_);
	}	
}
