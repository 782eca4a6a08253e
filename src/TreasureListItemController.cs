/*
 * One row of the treasure map list. Create loads the row prefab from Resources, parents it, and
 * fills the icon and name from the knapsack item. The item is kept so the owning list can read its
 * ID and count when the row is used.
 */
using UnityEngine;

public class TreasureListItemController : ListItemController
{
    private const string GUI_PATH = "GUI/Transcript/Treasure/TreasureListItem";
    /// <summary>
    /// The name is followed by the count in green NGUI color markup. For example, a map with 3 left
    /// shows its name and then "x3" in green.
    /// </summary>
    private const string NAME_FORMATE = "{0} [34e23c]x{1}[-]";

    public Transform iconTrans;
    public Transform nameTrans;

    private KnapsackItem item_;

    public static TreasureListItemController Create(KnapsackItem item, GameObject parent)
    {
        GameObject go = Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        NGUIUtility.SetParent(go, parent);
        go.transform.localPosition = NGUIUtility.GetRefineVec(go.transform.localPosition, Vector3Flag.z, -1f);
        TreasureListItemController itemController = go.GetComponent<TreasureListItemController>();
        itemController.Init(item);
        return itemController;
    }

    public void Init(KnapsackItem item)
    {
        item_ = item;
        KnapsackItemHelper helper = KnapsackItemHelper.Create(item);
        NGUIUtility.SetSprite(helper.GetIcon(), iconTrans, true);
        NGUIUtility.SetLabelText(string.Format(NAME_FORMATE, helper.GetName(), item_.GetNum()), nameTrans);
    }

    public KnapsackItem GetItem()
    {
        return item_;
    }
}
