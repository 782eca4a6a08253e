/*
 * Holds the armament config tables and the player's armament items in a lazily created singleton.
 * Init reads the base and level config files into dictionaries keyed by each config's GetKey. Load
 * merges item data from JSON into items_ by part ID, and Assemble links each item to its base and
 * level configs through those tables. The remaining methods look up configs, find the config for
 * the next upgrade and total bonus values across all items into a BattleInfo.
 */
using System.Collections.Generic;
using System.Linq;
using MiniJson;
using UnityEngine;

public class ArmamentManager : RootManager
{
    private static string CONFIG_ROOT = "root";

    private static string CONFIG_FILE = "GameConfigArmament";
    
    private static string LEVEL_CONFIG_FILE = "GameConfigArmamentLevel";

    private static ArmamentManager instance_;


    // key: configKey
    // value: config
    private Dictionary<string, ArmamentConfig> data_ = new Dictionary<string, ArmamentConfig>();

    // key: leverlConfig
    // value: config
    private Dictionary<string, ArmamentLevelConfig> levelData_ = new Dictionary<string, ArmamentLevelConfig>();

    // key: partID
    // value: item
    private Dictionary<int, ArmamentItem> items_ = new Dictionary<int, ArmamentItem>();

    public static ArmamentManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new ArmamentManager();
        }
        return instance_;
    }

    public override void Init()
    {
        JsonValue jsonData = HTUtility.LoadJsonConfig(CONFIG_FILE).Get(CONFIG_ROOT);
        for (int i = 0; i < jsonData.GetLength(); ++i)
        {
            ArmamentConfig config = new ArmamentConfig();
            config.Init(jsonData.Get(i));
            // A later entry with the same key replaces an earlier one.
            data_[config.GetKey()] = config;
        }

        jsonData = HTUtility.LoadJsonConfig(LEVEL_CONFIG_FILE).Get(CONFIG_ROOT);
        for (int i = 0; i < jsonData.GetLength(); ++i)
        {
            ArmamentLevelConfig config = new ArmamentLevelConfig();
            config.Init(jsonData.Get(i));
            levelData_[config.GetKey()] = config;
        }
    }

    public override void Clear()
    {
        data_.Clear();
        levelData_.Clear();
        items_.Clear();
    }

    /// <summary>
    /// Takes a JSON array of items. A null or JSON-null value leaves items_ unchanged.
    /// </summary>
    public void Load(JsonValue jsonData)
    {
        if (jsonData == null || jsonData.IsNull())
        {
            return;
        }
        
        for (int i = 0; i < jsonData.GetLength(); ++i)
        {
            ArmamentItem newItem = new ArmamentItem();
            newItem.Init(jsonData.Get(i));
            Assemble(newItem);

            ArmamentItem item;
            items_.TryGetValue(newItem.GetPartId(), out item);
            
            // For a new part ID, the freshly built item is stored. For a known part ID, the
            // existing object is re-initialised in place rather than replaced, so references
            // already handed out, such as those held by list rows, see the new data.
            if (item == null)
            {
                items_[newItem.GetPartId()] = newItem;
                continue;
            }
            
            item.Init(jsonData.Get(i));
            Assemble(item);
        }
    }

    public List<ArmamentItem> GetItems() {
      // Returns a new list in dictionary enumeration order, so callers can change the list without
      // affecting items_.
      return  items_.Values.ToList<ArmamentItem>();
    }

    public void Assemble(ArmamentItem item) {
      item.SetConfig(GetConfig(item.GetConfigKey()));
      item.SetLevelConfig(GetLevelConfig(item.GetLevelConfigKey()));
    }

    // note: 配置基于舰装类型与阶级；
    public ArmamentConfig GetNextConfig(ArmamentItem item) {
      ArmamentConfig nextConfig = GetConfig(item.GetNextStepKey());
      if (nextConfig == null) {
        nextConfig = GetConfig(item.GetNextQualityKey());
      }
      return nextConfig;
    }

    public ArmamentLevelConfig GetNextLevelConfig(ArmamentItem item) {
      return GetLevelConfig(item.GetNextLevelConfigKey());
    }

    public ArmamentConfig GetConfig(string key) {
      ArmamentConfig config;
      // TryGetValue leaves config null when the key is absent, so an unknown key yields null
      // rather than throwing.
      data_.TryGetValue(key, out config);
      return config;
    }

    public ArmamentLevelConfig GetLevelConfig(string key) {
      ArmamentLevelConfig config;
      levelData_.TryGetValue(key, out config);
      return config;
    }

    public int GetSumBonusValue(int propType) {
      int sumValue = 0;
      List<ArmamentItem> items = GetItems();
      foreach (var item in items) {
        // Adds each item's contribution for the given property index. With no items the sum is 0.
        sumValue += item.GetBonusValue(propType);
      }
      return sumValue;
    }

    public BattleInfo GetBattleInfo() {
      BattleInfo info = new BattleInfo();
      info.attack_ = GetSumBonusValue(GlobalConfig.GetBattlePropsIndex("attack"));
      info.armor_ = GetSumBonusValue(GlobalConfig.GetBattlePropsIndex("armor"));
      info.motion_ = GetSumBonusValue(GlobalConfig.GetBattlePropsIndex("motion"));
      info.hp_ = GetSumBonusValue(GlobalConfig.GetBattlePropsIndex("hp"));
      info.critical_ = GetSumBonusValue(GlobalConfig.GetBattlePropsIndex("crit"));
      info.tenacity_ = GetSumBonusValue(GlobalConfig.GetBattlePropsIndex("tenacity"));
      info.dodge_ = GetSumBonusValue(GlobalConfig.GetBattlePropsIndex("dodge"));
      info.hit_ = GetSumBonusValue(GlobalConfig.GetBattlePropsIndex("hit"));
      return info;
    }
}
