/*
 * Loads cabin names and per-level cabin values from two JSON configs and answers lookups by name
 * id, type code and level through one lazily created shared instance. Init reads the name list
 * first and fills an id map and a per-type list, because military value entries then copy their
 * name and id from the first name of their type. Type codes keep a category in the hundreds digit,
 * which becomes a CabinType by dividing by 100 and subtracting 1. Clear empties every map and
 * list, and Init adds to them without clearing, so a reload should call Clear first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CabinConfigManager : RootManager {

  private const string CABIN_NAMES_CONFIG_NAME = "GameConfigCabinName";
  private const string CABIN_VALUES_CONFIG_NAME = "GameConfigCabin";

  public const int BUSSINESS_CABIN_TYPE = 201;
  public const int LIVING_CABIN_TYPE = 101;

  private static CabinConfigManager instance_;
  /// <summary>
  /// Indexed by (int)CabinType, so the order matters: index 0 is 101, index 1 is 201 and index 2 is
  /// 300.
  /// </summary>
  public static int[] CABIN_TYPE_CONFIG_IDS = { LIVING_CABIN_TYPE, BUSSINESS_CABIN_TYPE, 300 };

  private Dictionary<int, CabinValueConfigList> cabinValueMap_ = new Dictionary<int, CabinValueConfigList>();
  private List<CabinValueConfig> militaryValues_ = new List<CabinValueConfig>();
  private Dictionary<int, CabinNamesConfig> cabinNameMap_ = new Dictionary<int, CabinNamesConfig>();
  /// <summary>
  /// For each type code, keeps the name entries in the order they appear in the JSON, and
  /// RandomCabinNameId draws from these lists.
  /// </summary>
  private Dictionary<int, List<CabinNamesConfig>> typeToNamesMap_ = new Dictionary<int, List<CabinNamesConfig>>();

  public static CabinConfigManager GetInstance() {
    if (instance_ == null) {
      instance_ = new CabinConfigManager();
    }
    return instance_;
  }

  public override void Clear() {
    cabinValueMap_.Clear();
    militaryValues_.Clear();
    cabinNameMap_.Clear();
    typeToNamesMap_.Clear();
  }

  public override void Init() {
    MiniJson.JsonValue valuesJsonList = HTUtility.LoadJsonConfig(CABIN_VALUES_CONFIG_NAME).Get("root");

    MiniJson.JsonValue namesJsonList = HTUtility.LoadJsonConfig(CABIN_NAMES_CONFIG_NAME).Get("root");

    // This loop must run before the value loop below, which reads typeToNamesMap_ for military
    // types.
    for (int i = 0; i < namesJsonList.GetLength(); i++) {
      MiniJson.JsonValue namesConfigJson = namesJsonList.Get(i);
      CabinNamesConfig nameConfig = new CabinNamesConfig();
      nameConfig.Load(namesConfigJson);
      // A later entry with the same id replaces the earlier one in this map, but both stay in the
      // per-type list.
      cabinNameMap_[nameConfig.id_] = nameConfig;
      List<CabinNamesConfig> list = new List<CabinNamesConfig>();
      if (typeToNamesMap_.ContainsKey(nameConfig.type_)) {
        list = typeToNamesMap_[nameConfig.type_];
      } else {
        list = new List<CabinNamesConfig>();
        typeToNamesMap_[nameConfig.type_] = list;
      }
      list.Add(nameConfig);
    }

    for (int i = 0; i < valuesJsonList.GetLength(); i++) {
      MiniJson.JsonValue cabinValueJson = valuesJsonList.Get(i);
      CabinValueConfig valueConfig = new CabinValueConfig();
      valueConfig.Load(cabinValueJson);

      CabinValueConfigList configList;

      if (!cabinValueMap_.ContainsKey(valueConfig.type_)) {
        configList = new CabinValueConfigList();
        cabinValueMap_.Add(valueConfig.type_, configList);
      } else {
        configList = cabinValueMap_[valueConfig.type_];
      }

      // For a military type, the value entry takes the name and id of the first name entry of that
      // type, so that type must have at least one name entry or the lookup throws. Only level-1
      // military entries are collected for GetMilitaryValues.
      if (ConvertTypeIndexToName(valueConfig.type_) == CabinType.military) {
        if (valueConfig.level_ == 1) {
          militaryValues_.Add(valueConfig);
        }
        List<CabinNamesConfig> nameList = typeToNamesMap_[valueConfig.type_];
        CabinNamesConfig cabinName = nameList[0];
        string name = cabinName.name_;
        valueConfig.name_ = name;
        valueConfig.id_ = cabinName.id_;
      }

      configList.AddValue(valueConfig);
    }
  }

  /// <summary>
  /// Maps an enum value to its config code through the array, e.g. (int)type 1 gives 201.
  /// </summary>
  public static int GetConfigTypeId(CabinType type) {
    return CABIN_TYPE_CONFIG_IDS[(int)type];
  }

  /// <summary>
  /// Uses integer division, so 201 gives 201/100 - 1 = 1, and 250 also gives 1.
  /// </summary>
  public static CabinType ConvertTypeIndexToName(int typeIndex) {
    return (CabinType)(typeIndex / 100 - 1);
  }

  public CabinValueConfig GetBuildingValuesByCabinType(CabinType type) {
    return this.GetBuildingValues(CABIN_TYPE_CONFIG_IDS[(int)type]);
  }

  public CabinValueConfig GetBuildingValues(int type) {
    CabinValueConfigList configList = this.GetCabinValueConfigList(type);
    if (configList == null) {
      return null;
    }
    // Always returns the level-1 entry. It throws if the type was loaded without a level 1.
    return configList.values_[1];
  }

  public CabinNamesConfig RandomCabinNameId(int type) {
    List<CabinNamesConfig> namesList = typeToNamesMap_[type];
    // The integer Random.Range excludes its upper bound, so the index runs from 0 to Count-1. The
    // type must have name entries or the dictionary lookup throws.
    int nameIndex = Random.Range(0, namesList.Count());
    CabinNamesConfig config = namesList[nameIndex];
    return config;
  }

  public CabinNamesConfig RandomCabinNameId() {
    // Picks a type first and then a name within it, so each type is equally likely however many
    // names it has.
    int[] keys = new int[typeToNamesMap_.Count()];
    int index = Random.Range(0, typeToNamesMap_.Count());
    typeToNamesMap_.Keys.CopyTo(keys, 0);
    return RandomCabinNameId(keys[index]);
  }

  public List<CabinValueConfig> GetMilitaryValues() {
    return militaryValues_;
  }

  /// <summary>
  /// Returns an empty string, not null, for an unknown id.
  /// </summary>
  public string GetCabinName(int id) {
    CabinNamesConfig config;
    if (cabinNameMap_.TryGetValue(id, out config)) {
      return config.name_;
    }
    return string.Empty;
  }
  public int GetCabinType(int id) {
    // The id must be known, because an unknown id gives a null config here and reading type_ then
    // throws.
    CabinNamesConfig namesConfig = this.GetCabinNamesConfig(id);
    return namesConfig.type_;
  }
  public CabinNamesConfig GetCabinNamesConfig(int id) {
    if (cabinNameMap_.ContainsKey(id)) {
      return cabinNameMap_[id];
    }
    return null;
  }
  public CabinValueConfigList GetCabinValueConfigList(int type) {
    if (cabinValueMap_.ContainsKey(type)) {
      return cabinValueMap_[type];
    }
    return null;
  }

  public CabinValueConfig GetLevelValueConfig(int id, int level) {
    // The id must be known, for the same reason as in GetCabinType.
    int type = this.GetCabinNamesConfig(id).type_;
    return this.GetLevelValueConfigByType(type, level);
  }

  // default max value id 80;
  public CabinValueConfig GetLevelValueConfigByType(int type, int level) {
    // The type must have been loaded, since a null list would throw on the values_ access below.
    CabinValueConfigList configList = this.GetCabinValueConfigList(type);
    // Levels below 1 are raised to 1. A level that is missing or null falls back to the entry at
    // 80; for example, a request for level 95 with no such entry returns values_[80].
    if (level < 1) {
      level = 1;
    }
    CabinValueConfig config;
    if (!configList.values_.TryGetValue(level, out config) || config == null) {
      return configList.values_[80];
    }
    return config;
  }

  public bool IsBusinessCabin(int id) {
    int type = GetInstance().GetCabinType(id);

    // The hundreds digit 2 marks a business cabin, e.g. 201/100 = 2. An unknown id throws inside
    // GetCabinType.
    if ((type / 100) == 2) {
      return true;
    }

    return false;
  }
}
