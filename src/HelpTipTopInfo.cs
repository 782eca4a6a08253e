/*
 * Top level of the help tree. Init reads the title and builds one HelpTipInfo per content element.
 * HelpController fills its FAQ and guide grids from the first two top-level entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpTipTopInfo {

	private string tilte_;
	private List<HelpTipInfo> content_ = new List<HelpTipInfo>();

	public void Init(MiniJson.JsonValue jsonData) {
		tilte_ = jsonData.Get("title").GetString();
		
		MiniJson.JsonValue jsonDataArray = jsonData.Get("content");
		
		for(int i = 0;i < jsonDataArray.GetLength();i++) {
			HelpTipInfo item = new HelpTipInfo();
			item.Init(jsonDataArray.Get(i));
			
			content_.Add(item);
		}
	}
	
	public string GetTitle() {
		return tilte_;
	}
	
	public List<HelpTipInfo> GetContent() {
		return content_;
	}
}
