/*
 * Lazily created singleton that holds the help tree. Init loads the JSON config for the current
 * language suffix, reads its root array and appends one HelpTipTopInfo per element. Init appends
 * to any existing entries, so the data is replaced only after Clear. GetData returns the live
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpManager : RootManager {

	private const string CONFIG_PREFIX_NAME = "GameConfigHelp";

	public const string JSON_TITLE = "title";
	public const string JSON_CONTENT = "content";

	private static HelpManager instance_;

	private List<HelpTipTopInfo> data_ = new List<HelpTipTopInfo>();

	public static HelpManager GetInstance() {
		if(instance_ == null) {
			instance_ = new HelpManager();
		}

		return instance_;
	}

	public override void Clear() {
		data_.Clear();
	}

	public override void Init() {
		MiniJson.JsonValue root = HTUtility.LoadJsonConfig(CONFIG_PREFIX_NAME + LanguageManager.GetInstance().GetLanguageSuffix()).Get("root");

		for(int i = 0;i < root.GetLength();i++) {
			HelpTipTopInfo item = new HelpTipTopInfo();
			item.Init(root.Get(i));
			
			data_.Add(item);
		}
	}
	
	public List<HelpTipTopInfo> GetData() {
		return data_;
	}
}
