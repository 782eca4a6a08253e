/*
 * Lazily created singleton that loads every help topic from a language-specific JSON config and
 * serves them by key. InitConfig must run before GetData can return anything.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class WidgetHelperManager  {
	
	private static WidgetHelperManager instance_;
	private Dictionary<string, WidgetHelperInfo> data_ = new Dictionary<string, WidgetHelperInfo>();
	private static string LOAD_PATH = "GameConfigWidgetHelper";
	private string curkey_;
	public static WidgetHelperManager GetInstance()
	{
		if(instance_ == null)
		{
			instance_ = new WidgetHelperManager();
		}
		return instance_;
	}
	public void InitConfig()
	{
		JsonValue json = HTUtility.LoadJsonConfig(LOAD_PATH + LanguageManager.GetInstance().GetLanguageSuffix());
		JsonValue root = json.Get("root");
		//here we get a list of data.
		for(int i=0;i<root.GetLength();i++ )
		{
			WidgetHelperInfo info = new WidgetHelperInfo();
			string key = root.Get(i).Get("key").GetString();
			info.Init(root.Get(i));
			// Dictionary.Add throws on a duplicate key, so a repeated key in the file, or a second
			// InitConfig without Clear, fails.
			data_.Add(key, info);
		}
	}
	
	public void Clear()
	{
		data_.Clear();
		curkey_ = string.Empty;
	}
	
	public WidgetHelperInfo GetData(string strkey)
	{
		// Returns null both when nothing is loaded and when the key is missing; only the first
		// case logs.
		if(data_.Count == 0)
		{
			Debug.Log("GameConfigWidgetHelper Data is null!");
			return null;
		}
		if(data_.ContainsKey(strkey))
		{
			return data_[strkey];
		}
		return null;
	}
	
	public void SetCurKey(string key){
		curkey_ = key;
	}
	
	public string GetCurKey(){
		return curkey_;
	}
	
	public bool IsContainKey(string key){
		return data_.ContainsKey(key);
	}
}
