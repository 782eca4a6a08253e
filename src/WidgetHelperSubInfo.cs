/*
 * Parses one help entry: the title is wrapped in color markup, and the content, either a string or
 * an array of strings, becomes color-wrapped lines that each end in a newline.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class WidgetHelperSubInfo {
	private string title_ = null;
	private string content_ = null;
	private static string TITLE_FORMAT = "[eea642]{0}[-]";
	private static string CONTENT_ITEM_FORMAT = "[d1c1b8]{0}[-]\n";
	private List<string> contentList = new List<string>();
	
	public void Init(JsonValue jsonValue)
	{
		title_ = jsonValue.Get("title").GetString();
		title_ = string.Format(TITLE_FORMAT, title_);
		JsonValue contendJv = jsonValue.Get("content");
		if(contendJv.IsArray())
		{
			for(int i=0;i<contendJv.GetLength();i++)
			{
				// content_ starts null, which concatenation treats as empty, so ["a","b"] yields
				// two wrapped lines; an empty array leaves content_ null.
				content_ += string.Format(CONTENT_ITEM_FORMAT, contendJv.Get(i).GetString());
			}
		}
		else
		{
			content_ = contendJv.GetString();
			content_ = string.Format(CONTENT_ITEM_FORMAT, content_);
		}
	}
	
	public string GetTitle()
	{
		return title_;
	}
	
	public string GetContent()
	{
		return content_;
	}
}
