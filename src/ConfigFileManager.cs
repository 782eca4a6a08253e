using System.Collections.Generic;
using MiniJson;

// Keeps the list of synced configs (id, version, MD5) in the writable folder and stores the
// configs the server sends through HTUtility, where LoadJsonConfig reads them. It also keeps the
// MD5s of the local fish logs, so a log edited outside the game is not trusted.
public class ConfigFileManager
{
	private const string CONFIG_LIST_FILE = "ConfigFileList";
	private const string CONFIGS_KEY = "configs";
	private const string CONTENT_KEY = "configContent";

	private static ConfigFileManager instance_;

	private List<ConfigFileItem> items_ = new List<ConfigFileItem>();
	private Dictionary<string, ConfigFileItem> itemMap_ = new Dictionary<string, ConfigFileItem>();

	private JsonValue md5Files_;
	private string md5UserId_;

	public static ConfigFileManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new ConfigFileManager();
			instance_.Init();
		}
		return instance_;
	}

	// Reads the list of known configs back from the writable folder; before the first sync, the
	// list bundled with the game (the configs it syncs, not yet stored), so that the sync can ask
	// for them in batches and count its progress.
	public void Init()
	{
		items_.Clear();
		itemMap_.Clear();
		md5Files_ = null;
		md5UserId_ = null;

		JsonValue json = HTUtility.ReadJsonFromFile(CONFIG_LIST_FILE);
		if (json == null || json.IsNull())
		{
			json = HTUtility.LoadJsonSetting(CONFIG_LIST_FILE);
		}
		if (json == null || json.IsNull())
		{
			return;
		}
		JsonValue configs = json.Get(CONFIGS_KEY);
		for (int i = 0; i < configs.GetLength(); ++i)
		{
			ConfigFileItem item = new ConfigFileItem();
			item.Init(configs.Get(i));
			AddItem(item);
		}
	}

	// A known config whose stored copy is gone (removed configs, a new install of the data) loses
	// its MD5, so the next sync asks the server for it again.
	public void UpdateConfigMD5()
	{
		foreach (ConfigFileItem item in items_)
		{
			JsonValue config = HTUtility.LoadJsonConfig(item.GetConfigId());
			if (config == null || config.IsNull())
			{
				item.SetConfigMD5(string.Empty);
			}
		}
	}

	// The sync request for configs [start, start + count): {"configs": [ConfigFileItem...]}.
	public JsonValue ToRequestJsonValue(int start, int count)
	{
		JsonValue configs = JsonValue.Array();
		for (int i = start; i < start + count && i < items_.Count; ++i)
		{
			configs.Add(items_[i].ToJsonValue());
		}
		JsonValue json = JsonValue.Object();
		json.Add(CONFIGS_KEY, configs);
		return json;
	}

	public int GetConfigConut()
	{
		return items_.Count;
	}

	// Stores one config of the sync reply: {configId, configVersion, configMD5, configContent},
	// the content being the config's JSON (an object, or its text). A config whose MD5 is already
	// the stored one is left as it is.
	public void UpdateConfig(JsonValue itemJson)
	{
		ConfigFileItem item = new ConfigFileItem();
		item.Init(itemJson);

		ConfigFileItem known;
		if (itemMap_.TryGetValue(item.GetConfigId(), out known)
			&& !string.IsNullOrEmpty(known.GetConfigMD5())
			&& known.GetConfigMD5() == item.GetConfigMD5())
		{
			return;
		}

		JsonValue content = itemJson.Get(CONTENT_KEY);
		if (content.GetValueType() == typeof(string))
		{
			content = JsonUtility.ToObject(content.GetString());
		}
		HTUtility.SaveJsonConfig(item.GetConfigId(), content);

		if (known != null)
		{
			items_[items_.IndexOf(known)] = item;
			itemMap_[item.GetConfigId()] = item;
		}
		else
		{
			AddItem(item);
		}
		Save();
	}

	// Records the MD5 of a local file just written (the fish logs).
	public void AddMd5File(string path)
	{
		LoadMd5Files();
		md5Files_.Add(path, GetFileMd5(path));
		HTUtility.WriteJsonToFile(md5Files_, GlobalConfig.GetMD5MsgPath(md5UserId_));
	}

	// True when the file is as it was last recorded; a file never recorded and absent also counts
	// as unchanged.
	public bool IsEqualMd5(string path)
	{
		LoadMd5Files();
		string recorded = md5Files_.Get(path).IsNull() ? string.Empty : md5Files_.Get(path).GetString();
		return recorded == GetFileMd5(path);
	}

	private void AddItem(ConfigFileItem item)
	{
		if (itemMap_.ContainsKey(item.GetConfigId()))
		{
			return;
		}
		items_.Add(item);
		itemMap_[item.GetConfigId()] = item;
	}

	private void Save()
	{
		JsonValue configs = JsonValue.Array();
		foreach (ConfigFileItem item in items_)
		{
			configs.Add(item.ToJsonValue());
		}
		JsonValue json = JsonValue.Object();
		json.Add(CONFIGS_KEY, configs);
		HTUtility.WriteJsonToFile(json, CONFIG_LIST_FILE);
	}

	// The MD5 records are kept per player, in Md5Msg_<gpId>.
	private void LoadMd5Files()
	{
		string userId = PlayerInfo.GetInstance().GetUserId();
		if (md5Files_ != null && md5UserId_ == userId)
		{
			return;
		}
		md5UserId_ = userId;
		md5Files_ = HTUtility.ReadJsonFromFile(GlobalConfig.GetMD5MsgPath(userId));
		if (md5Files_ == null || !md5Files_.IsObject())
		{
			md5Files_ = JsonValue.Object();
		}
	}

	// The MD5 of the file's JSON text with GlobalConfig.MD5_KEY appended; empty when there is no
	// such file.
	private string GetFileMd5(string path)
	{
		JsonValue json = HTUtility.ReadJsonFromFile(path);
		if (json == null || json.IsNull())
		{
			return string.Empty;
		}
		return Md5Sum.Encode(JsonUtility.ToString(json) + GlobalConfig.MD5_KEY);
	}
}
