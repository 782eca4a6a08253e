/*
 * Holds one VIP level's row from JSON: its level number and the start and end exp values that
 * bound it.
 */
using UnityEngine;
using MiniJson;

public class VipConfig
{
	private int level_;
	
	private int startExp_;
	
	private int endExp_;
	
	public void Init(JsonValue jsonData)
	{
		level_ = jsonData.Get("level").GetInt();
		startExp_ = jsonData.Get("start").GetInt();
		endExp_ = jsonData.Get("end").GetInt();
	}
	
	public int GetLevel()
	{
		return level_;
	}
	
	public int GetStartExp()
	{
		return startExp_;
	}
	
	public int GetEndExp()
	{
		return endExp_;
	}
}
