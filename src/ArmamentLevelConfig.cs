/*
 * Parses one level row: id, step, level, upgrade multiplier, coin cost and one or two stat
 * bonuses. GetKey builds the same (id, step, level) key as ArmamentItem.GetLevelConfigKey, so the
 * two line up.
 */
using MiniJson;
using System.Collections.Generic;

public class ArmamentLevelConfig {
  private int id_ = 0;
  private int step_ = 0;
  private int level_ = 0;
  private int upgradeMul_ = 0;
  private int costCoin_ = 0;
  private List<BattlePropInfo> bonus_ = new List<BattlePropInfo>();

  public void Init(JsonValue jsonData) {
    id_ = jsonData.Get("id").GetInt();
    step_ = jsonData.Get("step").GetInt();
    level_ = jsonData.Get("level").GetInt();
    upgradeMul_ = jsonData.Get("upgradeMul").GetInt();
    costCoin_ = jsonData.Get("costCoin").GetInt();
    // The first bonus is read unconditionally. militaryType1 indexes GlobalConfig.BattleProps to
    // pick the stat name.
    BattlePropInfo info = new BattlePropInfo();
    string prop = GlobalConfig.BattleProps[jsonData.Get("militaryType1").GetInt()];
    info.Init(prop, jsonData.Get("militaryValue1").GetInt());
    bonus_.Add(info);
    // A second type of 0 means there is no second bonus, so bonus_ ends with one or two entries.
    if (jsonData.Get("militaryType2").GetInt() == 0)
      return;
    info = new BattlePropInfo();
    prop = GlobalConfig.BattleProps[jsonData.Get("militaryType2").GetInt()];
    info.Init(prop, jsonData.Get("militaryValue2").GetInt());
    bonus_.Add(info);
  }

  public int GetID() {
    return id_;
  }
  public int GetStep() {
    return step_;
  }

  public int GetLevel() {
    return level_;
  }

  public int GetUpgradeMul() {
    return upgradeMul_;
  }

  public int GetCostCoin() {
    return costCoin_;
  }

  public List<BattlePropInfo> GetBonus() {
    return bonus_;
  }

  public string GetKey() {
    return ArmamentUtility.GetKey(id_, step_, level_);
  }
}
