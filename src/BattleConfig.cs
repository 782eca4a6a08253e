/// <summary>
/// Holds the tuning numbers for the combat formulas (attack, critical chance and ratio, hit chance,
/// cooldown and attack range) as public floats. Init fills each one from the JSON key with the same
/// name.
/// </summary>
public class BattleConfig {
  public float attackConstant;  // 攻击力计算中使用的参数，与属性对应
  public float baseCriPro;  // BASE暴击率
  public float criProRange;  // 暴击率的波动范围
  public float criConstant;  // 计算暴击率中使用的参数，与属性对应
  public float criRatioConstant;  // 暴击倍率的波动参数
  public float criIncRatio;  // 如果是暴击， 暴击率伤害的增加
  public float baseHitPro;  // BASE命中率
  public float hitProRange;  // 命中率的波动范围
  public float hitProConstant;  // 命中率的参数
  public float baseCooldown;  // 攻速BASE值
  public float cooldownConstant;  // 计算攻速时使用的参数
  public float attackRangeFactor; // 攻击范围计算参数
  public float baseCriRatio; // 暴击的基础倍率

  public BattleConfig() {
  }

  /// <summary>
  /// Reads every key with GetFloat and always returns true. No check is made here for a missing
  /// key, so callers cannot learn of one from the return value.
  /// </summary>
  public bool Init(MiniJson.JsonValue jsonData) {

    attackConstant = jsonData.Get("attackConstant").GetFloat();
    baseCriPro = jsonData.Get("baseCriPro").GetFloat();
    criProRange = jsonData.Get("criProRange").GetFloat();
    criConstant = jsonData.Get("criConstant").GetFloat();
    criRatioConstant = jsonData.Get("criRatioConstant").GetFloat();
    criIncRatio = jsonData.Get("criIncRatio").GetFloat();
    baseHitPro = jsonData.Get("baseHitPro").GetFloat();
    hitProRange = jsonData.Get("hitProRange").GetFloat();
    // baseCriPro was already read above from the same key, so reading it again gives the same
    // value.
    baseCriPro = jsonData.Get("baseCriPro").GetFloat();
    hitProConstant = jsonData.Get("hitProConstant").GetFloat();
    baseCooldown = jsonData.Get("baseCooldown").GetFloat();
    cooldownConstant = jsonData.Get("cooldownConstant").GetFloat();
    attackRangeFactor = jsonData.Get("attackRangeFactor").GetFloat();
    baseCriRatio = jsonData.Get("baseCriRatio").GetFloat();

    return true;
  }
}
