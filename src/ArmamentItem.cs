/*
 * One armament the player owns, as sent by the server: id, step and level, with part id and
 * quality derived from the id. Its configs are attached afterwards through SetConfig and
 * SetLevelConfig. GetName, GetIcon, GetNextQualityKey and GetBonusValue dereference those configs,
 * so the configs must be set before any of these is called. The key methods build ArmamentUtility
 * keys for this and the neighbouring step, level and quality.
 */
using MiniJson;

public class ArmamentItem {
  private int partId_ = 0;
  private int id_ = 0;
  private int step_ = 0;
  private int level_ = 0;
  private ArmamentQuality quality_ = ArmamentQuality.Invalid;
  private ArmamentConfig config_ = null;
  private ArmamentLevelConfig levelConfig_ = null;
  public void Init(JsonValue jsonData) {
    id_ = jsonData.Get("id").GetInt();
    step_ = jsonData.Get("step").GetInt();
    level_ = jsonData.Get("level").GetInt();
    // For example, id 23 gives part 3 and quality 2.
    partId_ = id_ % 10;
    quality_ = (ArmamentQuality)(id_ / 10);
  }

  public string GetConfigKey() {
    return ArmamentUtility.GetKey(id_, step_);
  }

  public string GetLevelConfigKey() {
    return ArmamentUtility.GetKey(id_, step_, level_);
  }

  public string GetNextStepKey() {
    return ArmamentUtility.GetKey(id_,step_ + 1);
  }

  /// <summary>
  /// The next quality starts from the config's nextId at step 0.
  /// </summary>
  public string GetNextQualityKey() {
    return ArmamentUtility.GetKey(config_.GetNextId(), 0);
  }

  public string GetNextLevelConfigKey() {
    return ArmamentUtility.GetKey(id_, step_, level_ + 1);
  }

  public int GetPartId() {
    return partId_;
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

  public string GetName() {
    return config_.GetLocalName();
  }

  public string GetIcon() {
    return config_.GetIcon().ToString();
  }

  public ArmamentQuality GetQuality() {
    return quality_;
  }

  public void SetConfig(ArmamentConfig c) {
    config_ = c;
  }

  public ArmamentConfig GetConfig() {
    return config_;
  }

  public void SetLevelConfig(ArmamentLevelConfig c) {
    levelConfig_ = c;
  }

  public ArmamentLevelConfig GetLevelConfig() {
    return levelConfig_;
  }

  /// <summary>
  /// Adds base plus additional value for each bonus of the given type, and returns 0 when none
  /// match. For example, entries of 10+5 and 3+0 give 18.
  /// </summary>
  public int GetBonusValue(int type) {
    int value = 0;
    foreach (BattlePropInfo info in levelConfig_.GetBonus()) {
      if (info.GetTypeIndex() == type) {
        value += info.GetValue() + info.GetAdditionalValue();
      }
    }
    return value;
  }
}
