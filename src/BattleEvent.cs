/// <summary>
/// Holds one battle log entry, parsed from JSON once in the constructor and exposed through
/// read-only getters. The type, skill and target keys are read directly. The optional keys fall
/// back to defaults: zero for hp, dodge, crit, cast and testHp, and -1 for turnCount.
/// </summary>
public class BattleEvent
  {
    private BattleLogType type_;
    private int skill_;
    private int target_;
    private int hp_;
    private bool isDodge_;
    private bool isCrit_;
    private int cast_;
    private int testHp_;
    private int turnCount_;


    public BattleEvent(MiniJson.JsonValue eventJson)
    {
      type_ = (BattleLogType)eventJson.Get("type").GetInt();
      skill_ = eventJson.Get("skill").GetInt();
      target_ = eventJson.Get("target").GetInt();
      hp_ = MiniJson.JsonUtility.GetInt(eventJson, "hp", 0);
      // Any positive value counts as true; zero, a negative value or an absent key gives false.
      isDodge_ = MiniJson.JsonUtility.GetInt(eventJson, "dodge", 0) > 0 ? true : false;
      isCrit_ = MiniJson.JsonUtility.GetInt(eventJson, "crit", 0) > 0 ? true : false;
      cast_ = MiniJson.JsonUtility.GetInt(eventJson, "cast", 0);
      testHp_ = MiniJson.JsonUtility.GetInt(eventJson, "testHp", 0);
      turnCount_ = MiniJson.JsonUtility.GetInt(eventJson, "turnCount", -1);
    }

    public BattleLogType GetLogType()
    {
      return type_;
    }

    public int GetSkill()
    {
      return skill_;
    }


    public int GetTarget()
    {
      return target_;
    }

    public int GetCast()
    {
      return cast_;
    }

    public int GetHpHurt()
    {
      return hp_;
    }

    public bool IsDodge()
    {
      return isDodge_;
    }

    public bool IsCrit()
    {
      return isCrit_;
    }

    public int GetTestHp()
    {
      return testHp_;
    }

    public int GetTurnCount()
    {
      return turnCount_;
    }

  }
