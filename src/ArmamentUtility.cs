/*
 * Builds config lookup keys and picks the reinforce stone that matches an item's level.
 */
using UnityEngine;

public class ArmamentUtility {
  private static string KEY_FORMAT = "{0}_{1}_{2}";

  public static string GetKey(int id, int step) {
    return GetKey(id, step, 0);
  }

  /// <summary>
  /// Joins the parts with underscores, so GetKey(12, 3) gives "12_3_0".
  /// </summary>
  public static string GetKey(int id, int step, int level) {
    return string.Format(KEY_FORMAT, id, step, level);
  }

  public static KnapsackType GetKnapsackTypeForLevel(ArmamentItem item) {
    // Thresholds are checked in the order primary, medium, advanced, and the first one the level
    // does not exceed wins. Levels above all of them also get Stone3.
    if (item.GetLevel() <= GlobalConfigManager.ArmamentPrimaryReinforceMaxLevel) {
      return KnapsackType.ArmamentReinforceStone1;
    } else if (item.GetLevel() <= GlobalConfigManager.ArmamentMediumReinforceMaxLevel) {
      return KnapsackType.ArmamentReinforceStone2;
    } else if (item.GetLevel() <= GlobalConfigManager.ArmamentAdvancedReinforceMaxLevel) {
      return KnapsackType.ArmamentReinforceStone3;
    } else {
      return KnapsackType.ArmamentReinforceStone3;
    }
  }
}
