/// <summary>
/// Holds one cabin name entry (id, type code, display name, level and function name), copied by
/// Load from JSON; functionLocalName_ comes from the key "functionName".
/// </summary>
public class CabinNamesConfig {

  public int id_;
  public int type_;
  public string name_;
  public int level_;
  public string functionLocalName_;

  public CabinNamesConfig() {
  }

  public void Load(MiniJson.JsonValue cabinNamesJson) {
    id_ = cabinNamesJson.Get("id").GetInt();
    type_ = cabinNamesJson.Get("type").GetInt();
    name_ = cabinNamesJson.Get("name").GetString();
    level_ = cabinNamesJson.Get("level").GetInt();
    functionLocalName_ = cabinNamesJson.Get("functionName").GetString();
  }
}
