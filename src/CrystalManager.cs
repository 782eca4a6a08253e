/*
 * Loads crystal definitions from the JSON config "GameConfigCrystal" into a table keyed by
 * knapsack type, whose numeric value is the crystal id. It also builds CrystalItem views that pair
 * a definition with a knapsack stack. Init must run before any GetConfig, Create or Get call, or
 * every lookup returns null. Clear empties the table.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrystalConfig
{
	private int id_;
	private CrystalType type_;
	private int level_;
	private int nextId_;
	private BattlePropInfo battleProp_;
	
	public void Init(MiniJson.JsonValue jsonData)
	{
		id_ = jsonData.Get("id").GetInt();
		type_ = (CrystalType)jsonData.Get("type").GetInt();
		nextId_ = jsonData.Get("nextId").GetInt();
		level_ = jsonData.Get("level").GetInt();
		battleProp_ = new BattlePropInfo();
		// The "militaryType" integer is an index into GlobalConfig.BattleProps, and the name found
		// there is passed with "militaryValue" to the BattlePropInfo.
		string type = GlobalConfig.BattleProps[jsonData.Get("militaryType").GetInt()];
		battleProp_.Init(type, jsonData.Get("militaryValue").GetInt());
	}
	
	public int GetID()
	{
		return id_;
	}
	
	/// <summary>
	/// The crystal id is cast straight to a knapsack type, so id and item type are the same number.
	/// </summary>
	public KnapsackType GetKnapsackType()
	{
		return (KnapsackType)id_;
	}
	
	public CrystalType GetItemType()
	{
		return type_;
	}
	
	public int GetNextId()
	{
		return nextId_;
	}
	
	public int GetLevel()
	{
		return level_;
	}
	
	public BattlePropInfo GetBattleProp()
	{
		return battleProp_;
	}
}

/// <summary>
/// Combines a static definition with a knapsack stack. Every getter except GetNum and GetItem reads
/// the definition, so a missing config makes those getters throw.
/// </summary>
public class CrystalItem
{
	CrystalConfig config_;
	KnapsackItem item_;
	
	public void SetConfig(CrystalConfig c)
	{
		config_ = c;
	}
	
	public CrystalConfig GetConfig()
	{
		return config_;
	}
	
	public void SetItem(KnapsackItem item)
	{
		item_ = item;
	}
	
	public KnapsackItem GetItem()
	{
		return item_;
	}
	
	public int GetID()
	{
		return config_.GetID();
	}
	
	public KnapsackType GetKnapsackType()
	{
		return config_.GetKnapsackType();
	}
	
	public CrystalType GetItemType()
	{
		return config_.GetItemType();
	}
	
	public BattlePropInfo GetBattleProp()
	{
		return config_.GetBattleProp();
	}
	
	public int GetNum()
	{
		return item_.GetNum();
	}
	
	public int GetLevel()
	{
		return config_.GetLevel();
	}
}

public class CrystalManager : RootManager
{
	const string CONFIG_ROOT = "root";
	const string CONFIG_FILE = "GameConfigCrystal";
	static CrystalManager instance_ = null;
	/// <summary>
	/// Keys come from GetKnapsackType, which is the crystal id cast to the enum.
	/// </summary>
	private Dictionary<KnapsackType, CrystalConfig> data_ = new Dictionary<KnapsackType, CrystalConfig>();
	
	public static CrystalManager GetInstance()
	{
		if(instance_ == null)
			instance_ = new CrystalManager(); 
		return instance_;
	}
	
	public override void Init()
	{
		MiniJson.JsonValue jsonData = HTUtility.LoadJsonConfig(CONFIG_FILE).Get(CONFIG_ROOT);
		for (int i = 0; i < jsonData.GetLength(); i++)
		{
			CrystalConfig config = new CrystalConfig();
			config.Init(jsonData.Get(i));
			// Indexer assignment means a repeated id keeps the last entry instead of throwing.
			data_[config.GetKnapsackType()] = config;
		}
	}
	
	public override void Clear()
	{
		data_.Clear();
	}
	
	public CrystalConfig GetConfig(KnapsackItem item)
	{
		return GetConfig(item.GetItemType());
	}

	/// <summary>
	/// Returns null when the type has no definition; callers such as HasNextLevel treat null as "no
	/// such crystal".
	/// </summary>
	public CrystalConfig GetConfig(KnapsackType k)
	{
		CrystalConfig config;
		data_.TryGetValue(k, out config);
		return config;
	}
	
	public CrystalItem Create(int id)
	{
		// Zero and negative ids yield null rather than an item with an empty config.
		if (id <= 0)
		{
			return null;
		}
		KnapsackType k = (KnapsackType)id;
		CrystalItem item = new CrystalItem();
		item.SetConfig(GetConfig(k));
		// Create pairs the definition with a fresh stack of count 1, while Get below uses the
		// player's live knapsack stack, so its count follows the inventory.
		item.SetItem(KnapsackItem.Create(k, 1));
		return item;
	}
	
	public CrystalItem Get(int id)
	{
		if (id <= 0)
		{
			return null;
		}
		KnapsackType k = (KnapsackType)id;
		CrystalItem item = new CrystalItem();
		item.SetConfig(GetConfig(k));
		item.SetItem(KnapsackManager.GetInstance().Get(k));
		return item;
	}
}
