/*
 * Shows one reward item with an "x{n}" quantity label. Ratio items scale the amount by player
 * level, and ratio or coin amounts of 10000 and above are shortened through
 * CurrencyUtility.CutDownNum. Create instantiates the prefab without a parent, and End detaches
 * and destroys it.
 */
using UnityEngine;

public class TaskRewardItemController : MonoBehaviour
{
    private KnapsackItem item_;
    private static string NUM_FORMAT = "x{0}";

    public StoryRewardController itemController;
    public Transform numTrans;

    public static TaskRewardItemController Create(GameObject preObj, KnapsackItem item)
    {
        GameObject go = (GameObject)Object.Instantiate(preObj);
        TaskRewardItemController controller = go.GetComponent<TaskRewardItemController>();
        controller.Init(item);
        return controller;
    }

    public void Init(KnapsackItem item)
    {
        item_ = item;
        itemController.Init(item_);
        if (item_.IsRatioValue())
        {
            int level = PlayerInfo.GetInstance().GetLevel();
            // For example, 50 per level at level 300 gives 15000, which is shortened before
            // display.
            int num = item_.GetNum() * level;

            if (num < 10000)
            {
                NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, num), numTrans);
            }
            else
            {
                NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, CurrencyUtility.CutDownNum(num)), numTrans);
            }
        }
        else if (item_.IsCoin())
        {
            if (item_.GetNum() < 10000)
            {
                NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, item_.GetNum()), numTrans);
            }
            else
            {
                NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, CurrencyUtility.CutDownNum(item_.GetNum())), numTrans);
            }
        }else
        {
            // Other items always show the raw count, however large it is.
            NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, item_.GetNum()), numTrans);
        }
    }

    public void End()
    {
        // Detaches the object at once, because Object.Destroy only takes effect at the end of the
        // frame.
        transform.parent = null;
        Object.Destroy(gameObject);
    }
}
