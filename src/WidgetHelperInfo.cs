/*
 * Holds one help topic parsed from JSON: its key, title and an ordered list of sub-entries, one
 * per element of the content array. Init appends, so calling it twice duplicates the entries.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class WidgetHelperInfo {
	private string title_ = null;
	private string key_ = null;
	private List<WidgetHelperSubInfo> data_ = new List<WidgetHelperSubInfo>();
	public void Init(JsonValue json)
	{
		key_ = json.Get("key").GetString();
		title_ = json.Get("title").GetString();
		JsonValue Json_content_List = json.Get("content");
		//data Collection
		for(int i=0;i<Json_content_List.GetLength();i++ )
		{
			WidgetHelperSubInfo info = new WidgetHelperSubInfo();
			info.Init(Json_content_List.Get(i));
			data_.Add(info);
		}
	}
	public string GetTitle()
	{
		return title_;
	}
	public string GetKey()
	{
		return key_;
	}
	public List<WidgetHelperSubInfo> GetData()
	{
		return data_;
	}
}
