/*
 * Leaf of the help tree: a title plus the plain strings from its content array, kept in order.
 * Init appends, so a second call adds the lines again.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpTipSubInfo {
	
	private string tilte_;
	private List<string> content_ = new List<string>();
	
	public void Init(MiniJson.JsonValue jsonData) {
		tilte_ = jsonData.Get("title").GetString();
		
		MiniJson.JsonValue jsonDataArray = jsonData.Get("content");
		
		for(int i = 0;i < jsonDataArray.GetLength();i++) {
			content_.Add(jsonDataArray.Get(i).GetString());
		}
	}
	
	public string GetTitle() {
		return tilte_;
	}
	
	public List<string> GetContent() {
		return content_;
	}
}
