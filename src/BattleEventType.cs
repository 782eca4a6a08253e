/// <summary>
/// Holds the string constants used as battle event names, one for each attack, arrival and failure
/// stage.
/// </summary>
public class BattleEventType
  {
    public const string ON_ATTACK_SHIP = "battle_attack";
    public const string ON_SHIP_COME = "battle_ship_come";
    public const string ON_SHIP_FAIL = "battle_ship_fail";
    public const string ON_SHIP_FAIL_FINISH = "battle_ship_fail_finish";
  }
