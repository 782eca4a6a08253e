/// <summary>
/// Holds one chat participant's id, name, level, icon, chat type and a weight. Sorting puts higher
/// weights first, and equality compares only the gpId string.
/// </summary>
public class ChatterInfo : System.IComparable<ChatterInfo>, System.IEquatable<ChatterInfo> {

  private string gpId_;
  private string name_;
  private int level_;
  private int icon_;
  private ChatType chatType_;
  private int weight_;

  public ChatterInfo() {
  }

  public string GetGpId() {
    return gpId_;
  }

  public void SetGpId(string val) {
    gpId_ = val;
  }

  public string GetName() {
    return name_;
  }

  public void SetName(string val) {
    name_ = val;
  }

  public int GetLevel() {
    return level_;
  }

  public void SetLevel(int val) {
    level_ = val;
  }

  public int GetIcon() {
    return icon_;
  }

  public void SetIcon(int val) {
    icon_ = val;
  }

  public void SetChatType(ChatType type) {
    chatType_ = type;
  }

  public ChatType GetChatType() {
    return chatType_;
  }

  public int GetWeight() {
    return weight_;
  }

  public void IncWeight() {
    weight_++;
  }

  public int CompareTo(ChatterInfo other) {
    // Sorts in descending order of weight. For example, with this at weight 2 and other at weight
    // 5, it returns 3, so the heavier chatter comes first.
    return other.GetWeight() - GetWeight();
  }

  public bool Equals(ChatterInfo b) {
    // Two chatters are equal whenever their gpId strings match, whatever their other fields are.
    return GetGpId() == b.GetGpId();
  }

  /// <summary>
  /// Copies every field except weight_, so the copy starts at weight 0.
  /// </summary>
  public ChatterInfo Copy() {
    ChatterInfo chatter = new ChatterInfo();
    chatter.SetGpId(gpId_);
    chatter.SetName(name_);
    chatter.SetLevel(level_);
    chatter.SetIcon(icon_);
    chatter.SetChatType(chatType_);
    return chatter;
  }
}
