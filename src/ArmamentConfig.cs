/*
 * Holds one armament step's static config read from JSON: id, step, name key, icon, next id and
 * the items needed to upgrade. Quality is derived from the id, not read from the data.
 */
using MiniJson;
using System.Collections.Generic;

public class ArmamentConfig {
  private int id_ = 0;
  private int step_ = 0;
  private string name_;
  private int icon_ = 0;
  private int nextId_ = 0;
  private ArmamentQuality quality_ = ArmamentQuality.Invalid;
  private List<KnapsackItem> upgradeItems_ = new List<KnapsackItem>();

  private static string UPGRADEINFO_JSON_FORMAT = "{{\"root\":{0}}}";

  public void Init(JsonValue jsonData) {
    id_ = jsonData.Get("id").GetInt();
    step_ = jsonData.Get("step").GetInt();
    name_ = jsonData.Get("name").GetString();
    icon_ = jsonData.Get("icon").GetInt();
    nextId_ = jsonData.Get("nextId").GetInt();
    // upgradeInfo arrives as a string holding JSON and is parsed a second time. A null or
    // JSON-null result leaves the item list empty.
    JsonValue upgradeInfoObj 
        = JsonUtility.ToObjectFromJS(
            jsonData.Get("upgradeInfo").GetString());
    if (null != upgradeInfoObj && !upgradeInfoObj.IsNull()) {
      for (int i = 0; i < upgradeInfoObj.GetLength(); ++i) {
        KnapsackItem item = new KnapsackItem();
        item.Init(upgradeInfoObj.Get(i));
        upgradeItems_.Add(item);
      }
    }
    // Integer division drops the ones digit, e.g. id 23 gives quality 2. ArmamentItem keeps that
    // digit as the part id.
    quality_ = (ArmamentQuality)(id_ / 10);
  }

  public int GetID() {
    return id_;
  }

  public int GetStep() {
    return step_;
  }

  public string GetName() {
    return name_;
  }
  public string GetLocalName() {
    return LanguageManager.GetInstance().GetText(GetName());
  }
  public int GetIcon() {
    return icon_;
  }

  public int GetNextId() {
    return nextId_;
  }

  public string GetKey() {
    return ArmamentUtility.GetKey(id_, step_, 0);
  }

  /// <summary>
  /// Returns the live list, so changes made by callers alter this config.
  /// </summary>
  public List<KnapsackItem> GetUpgradeItems() {
    return upgradeItems_;
  }

  public ArmamentQuality GetQuality() {
    return quality_;
  }
}
