/// <summary>
/// Describes one config file entry by id, version and MD5 string. It is read from JSON by Init and
/// written back by ToJsonValue, and the MD5 is the only field that has a setter.
/// </summary>
public class ConfigFileItem {

  public int configVersion_;
  public string configId_;
  public string configMD5_;

  public ConfigFileItem() {
  }

  /// <summary>
  /// Always returns true.
  /// </summary>
  public bool Init(MiniJson.JsonValue jsonData) {

    configVersion_ = jsonData.Get("configVersion").GetInt();

    configId_ = jsonData.Get("configId").GetString();

    configMD5_ = jsonData.Get("configMD5").GetString();

    return true;
  }

  /// <summary>
  /// Writes the same three keys Init reads, so an item written here can be read back by Init.
  /// </summary>
  public MiniJson.JsonValue ToJsonValue() {
    MiniJson.JsonValue json = new MiniJson.JsonValue();
    json.Add("configId", configId_);
    json.Add("configMD5", configMD5_);
    json.Add("configVersion", configVersion_);
    return json;
  }

  public string GetConfigId() {
    return configId_;
  }

  public int GetConfigVersion() {
    return configVersion_;
  }

  public string GetConfigMD5() {
    return configMD5_;
  }

  public void SetConfigMD5(string value) {
    configMD5_ = value;
  }
}
