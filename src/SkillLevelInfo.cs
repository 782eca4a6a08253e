/*
 * Holds one row of skill-level configuration: the skill ID, the level, and a data string that
 * SkillInfo.Load later parses as JSON numeric properties.
 */
using MiniJson;
using UnityEngine;



public class SkillLevelInfo
{
	public void Init(JsonValue jsonData)
	{
		id_ = jsonData.Get("id").GetInt();
		level_ = jsonData.Get("level").GetInt();
		data_ = jsonData.Get("data").GetString();
	}
	
	public int GetID()
	{
		return this.id_;
	}
	
	public void SetID(int val)
	{
		this.id_ = val;
	}
	
	public int GetLevel()
	{
		return this.level_;
	}
	
	public void SetLevel(int val)
	{
		this.level_ = val;
	}
	
	public string GetData()
	{
		return this.data_;
	}
	
	public void SetData(string val)
	{
		this.data_ = val;
	}
	
	private int id_;
	private int level_;
	private string data_;
}
