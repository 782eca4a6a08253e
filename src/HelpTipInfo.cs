/*
 * Middle level of the help tree. Init reads the title and builds one HelpTipSubInfo for each
 * element of the content array, appending to the list, so repeated Init calls add the entries
 * again. GetContent returns the live list.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpTipInfo {
	
	public const string JSON_TITLE = "title";
	public const string JSON_CONTENT = "content";
	
	private string tilte_;
	private List<HelpTipSubInfo> content_ = new List<HelpTipSubInfo>();
	
	public void Init(MiniJson.JsonValue jsonData) {
		tilte_ = jsonData.Get(JSON_TITLE).GetString();

		MiniJson.JsonValue jsonDataArray = jsonData.Get(JSON_CONTENT);

		for(int i = 0;i < jsonDataArray.GetLength();i++) {
			HelpTipSubInfo item = new HelpTipSubInfo();
			item.Init(jsonDataArray.Get(i));

			content_.Add(item);
		}
	}
	
	public string GetTitle() {
		return tilte_;
	}
	
	public List<HelpTipSubInfo> GetContent() {
		return content_;
	}
}
