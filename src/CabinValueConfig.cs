/*
 * Describes cabin values for one type code and level. CabinValueConfigList groups these entries by
 * level for one type. Load copies the numeric fields and turns the military type/value pairs into
 * battle property bonuses, using GlobalConfig.BattleProps to turn a type number into a property
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

public class CabinValueConfigList {

  public int type_;
  public Dictionary<int, CabinValueConfig> values_ = new Dictionary<int, CabinValueConfig>();

  /// <summary>
  /// When a level is repeated, a message is logged and the later entry replaces the earlier one.
  /// </summary>
  public void AddValue(CabinValueConfig cabinValue) {
    if (values_.ContainsKey(cabinValue.level_)) {
      Debug.Log("Duplicate: " + cabinValue.type_ + " level is " + cabinValue.level_);
    }
    values_[cabinValue.level_] = cabinValue;
  }
}

public class CabinValueConfig {

  public int type_;
  public int level_;
  public int bussinessProfitsAmount_;
  public int costCoin_;
  public int buildTime_;
  public int coinCapacity_;
  public int rebuildCostMoney_;
  public string name_;

  private List<BattlePropInfo> bonus_ = new List<BattlePropInfo>();

  /// <summary>
  /// Stays -1 unless CabinConfigManager copies a name id into it, which it does only for military
  /// types.
  /// </summary>
  public int id_ = -1;

  public CabinValueConfig() {
  }

  public void Load(MiniJson.JsonValue cabinValueJson) {
    type_ = cabinValueJson.Get("type").GetInt();
    level_ = cabinValueJson.Get("level").GetInt();
    bussinessProfitsAmount_ = cabinValueJson.Get("businessProfitsAmount").GetInt();
    costCoin_ = cabinValueJson.Get("costCoin").GetInt();
    buildTime_ = cabinValueJson.Get("buildTime").GetInt();
    coinCapacity_ = cabinValueJson.Get("coinCapacity").GetInt();
    rebuildCostMoney_ = cabinValueJson.Get("rebuildCostMoney").GetInt();

    // The first bonus is always added, even when militaryType1 is 0. The second is added only when
    // militaryType2 is nonzero.
    BattlePropInfo prop = new BattlePropInfo();
    string type = GlobalConfig.BattleProps[cabinValueJson.Get("militaryType1").GetInt()];
    prop.Init(type, cabinValueJson.Get("militaryValue1").GetInt());
    bonus_.Add(prop);
    if (cabinValueJson.Get("militaryType2").GetInt() == 0) {
      return;
    }
    prop = new BattlePropInfo();
    type = GlobalConfig.BattleProps[cabinValueJson.Get("militaryType2").GetInt()];
    prop.Init(type, cabinValueJson.Get("militaryValue2").GetInt());
    bonus_.Add(prop);
  }

  public List<BattlePropInfo> GetBonus() {
    return bonus_;
  }

  public string GetBonusStr() {
    // Starts as null, so the result is null when no bonus has a non-empty property name. Otherwise
    // each shown bonus is followed by two spaces, e.g. "A  B  ".
    string str = null;
    foreach (BattlePropInfo prop in bonus_) {
      if (GlobalConfig.BattleProps[prop.GetTypeIndex()] == string.Empty) {
        continue;
      }
      str = str + prop.ToString() + "  ";
    }
    return str;
  }
}
