/*
 * Orders knapsack items for sorting. Items are compared first by the new-group type that
 * KnapsackManager gives each item type, and then by the item type number. When both items are in
 * the crystal group, a digit split of the type number decides instead.
 */
using System.Collections.Generic;

public class KnapsackNewGroupComparer : IComparer<KnapsackItem> {
    /// <summary>
    /// Compare returns XMin when x sorts after y and YMin when x sorts before y.
    /// </summary>
    int XMin = 1;
    int YMin = -1;
    public int Compare(KnapsackItem xItem, KnapsackItem yItem) {
        var xGroupType = (int)KnapsackManager.GetInstance().GetItemNewGroupType(xItem.GetItemType());
        var yGroupType = (int)KnapsackManager.GetInstance().GetItemNewGroupType(yItem.GetItemType());
        if (xGroupType > yGroupType) {
            return XMin;
        } else if (xGroupType < yGroupType) {
            return YMin;
        } else if (xGroupType == (int)KnapsackNewGroupType.CRYSTAL
            && yGroupType == (int)KnapsackNewGroupType.CRYSTAL) {
            return CompareCrystal(xItem, yItem);
        }

        if (xItem.GetItemType() > yItem.GetItemType()) {
            return XMin;
        } else if (xItem.GetItemType() < yItem.GetItemType()) {
            return YMin;
        }
        return 0;
    }

    /// <summary>
    /// Type numbers below 1000 split into their tens and last digit, and larger numbers into their
    /// hundreds and last two digits. For example, 305 gives 30 and 5 and 1203 gives 12 and 3, so
    /// 305 sorts after 1203 because 30 &gt; 12.
    /// </summary>
    public int CompareCrystal(KnapsackItem xItem, KnapsackItem yItem) {
        int xIn = (int)xItem.GetItemType();
        int yIn = (int)yItem.GetItemType();
        var xMidVal = xIn % 100;
        var yMidVal = yIn % 100;
        var xUpVal = xIn / 100;

        if (xUpVal < 10) {
            xUpVal = xIn / 10;
            xMidVal = xIn % 10;
        }
        var yUpVal = yIn / 100;
        if (yUpVal < 10) {
            yUpVal = yIn / 10;
            yMidVal = yIn % 10;
        }

        if (xUpVal > yUpVal) {
            return XMin;
        }
        if (xUpVal < yUpVal) {
            return YMin;
        }
        if (xMidVal > yMidVal) {
            return XMin;
        }
        if (xMidVal < yMidVal) {
            return YMin;
        }
        return 0;
    }
}
