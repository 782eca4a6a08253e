/// <summary>
/// String ids of cabin functions; the comments name the function in the game's own language.
/// </summary>
public class CabinID {
  //酒吧
  public const string BAR_ID = "Bar";

  //裁缝铺
  public const string TAILOR_ID = "Tailor";
  //监狱
  public const string PRISON_ID = "Jail";
  //船员晋升
  public const string SAILOR_TOKEN_ID = "Club";
  //船员图鉴
  public const string SAILOR_ILLUSTRATED_ID = "Library";
  //鱼市
  public const string FISH_ID = "Fish";
  //奶牛铺
  public const string STORE_ID = "Cheese";
  //锻造
  public const string ARMAMENT_ID = "Smithy";
  //赌场
  public const string CASINO_ID = "Casino";
  //船长木工
  public const string CARPENT_ID = "Convoy";
  //宠物
  public const string PET_ID = "Pet";
  //神殿
  public const string DIVINE_ID = "Divine";
  //迷宫
  public const string MAZE_ID = "Maze";
  //武道大会
  public const string BUDO_ID = "Budo";
  //面包铺
  public const string BARBER_ID = "Bread";
  //冶炼
  public const string METALLURGY_ID = "Metall";
  //神器
  public const string ARTIFACT_ID = "Artifact";
  // 无尽海
  public const string ENDLESSSEA = "EndlessSea";
}
