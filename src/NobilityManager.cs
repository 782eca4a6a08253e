using System.Collections.Generic;
using MiniJson;

// The nobility ranks of config GameConfigNobility, by level.
public class NobilityManager
{
	private const string CONFIG_FILE = "GameConfigNobility";
	private const string CONFIG_ROOT = "root";

	private static NobilityManager instance_;

	private Dictionary<int, NobilityInfo> data_ = new Dictionary<int, NobilityInfo>();

	public static NobilityManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new NobilityManager();
		}
		return instance_;
	}

	public void InitConfig()
	{
		data_.Clear();
		JsonValue root = HTUtility.LoadJsonConfig(CONFIG_FILE).Get(CONFIG_ROOT);
		for (int i = 0; i < root.GetLength(); ++i)
		{
			NobilityInfo info = new NobilityInfo();
			info.Init(root.Get(i));
			data_[info.GetLevel()] = info;
		}
	}

	public void Clear()
	{
		data_.Clear();
	}

	// The rank of that level, or null when the config has none.
	public NobilityInfo Get(int level)
	{
		NobilityInfo info;
		data_.TryGetValue(level, out info);
		return info;
	}
}
