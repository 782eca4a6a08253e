/*
 * Shows the reward boxes after a battle. Init records the positions of the placeholder boxes and
 * destroys them. It then builds one box per reward item from the prefab that matches the item's
 * box type and starts each drop with a growing delay. Each finished drop queues a tip for its
 * item. After delayChangeSceneTime, the panel destroys itself and calls the finish callback.
 */
using UnityEngine;
using System.Collections;

public class WarTreasureBoxPanel : MonoBehaviour 
{
    public const string TEST_REWARD_SRC = "[{\"type\":1702,\"data\":\"\",\"num\":2,\"boxType\":2},{\"type\":1702,\"data\":\"\",\"num\":2,\"boxType\":3},{\"type\":1502,\"data\":\"\",\"num\":1,\"boxType\":4}]";

    public GameObject[] preBoxes;
    public Transform[] boxSamples;
    public Transform boxHolder;

    public float delayTimePerBox;
    public float delayChangeSceneTime;

    private Vector3[] boxesPos_;
    private GameObject[] boxes_;
    private RewardInfo reward_;
    private SystemDelegate.VoidDelegate finishCallback_;

    public static WarTreasureBoxPanel Create(GameObject preTreasureBox, RewardInfo reward)
    {
        GameObject go = Object.Instantiate(preTreasureBox) as GameObject;
        WarTreasureBoxPanel treasureBoxPanel = go.GetComponent<WarTreasureBoxPanel>();
        treasureBoxPanel.Init(reward);
        return treasureBoxPanel;
    }

    public void Init(RewardInfo reward)
    {
        reward_ = reward;
        boxesPos_ = new Vector3[boxSamples.Length];
        for (int i = 0; i < boxSamples.Length; ++i)
        {
            boxesPos_[i] = boxSamples[i].localPosition;
            // The samples serve only as position markers. Removing them at once keeps them out of
            // view and out of the holder.
            Object.DestroyImmediate(boxSamples[i].gameObject);
        }

        boxes_ = new GameObject[reward_.GetItems().Count];
        int j = 0;
        foreach (KnapsackItem item in reward_.GetItems())
        {
            int boxType = item.GetBoxType();
            // boxType starts at 1: type 1 uses preBoxes[0]. The j-th item takes the j-th sample
            // position, so there must be at least as many samples as reward items.
            boxes_[j] = HTUtility.BuildPrefab(preBoxes[boxType - 1], boxHolder);
            boxes_[j].transform.localPosition = boxesPos_[j];
            HTUtility.ChangeLayer(boxes_[j], "treasure", true);
            // The drops are staggered: with a delayTimePerBox of 0.3, the boxes start at 0, 0.3
            // and 0.6 seconds.
            DropAnim(boxes_[j], j * delayTimePerBox, item);
            ++ j;
        }

        StartCoroutine(DelayChangeScene());
    }

    public IEnumerator DelayChangeScene()
    {
        yield return new WaitForSeconds(delayChangeSceneTime);
        // Destroy takes effect only at the end of the frame, so the callback below still runs. The
        // callback is read only here, so SetFinishCallback must be called before the delay ends.
        Object.Destroy(gameObject);

        if (finishCallback_ != null)
        {
            finishCallback_();
        }
    }

    public void SetFinishCallback(SystemDelegate.VoidDelegate callback)
    {
        finishCallback_ = callback;
    }

    private void DropAnim(GameObject box, float delayTime, KnapsackItem item)
    {
        TreasureDropBoxAnim anim = box.GetComponent<TreasureDropBoxAnim>();
        anim.PlayAnimation(delayTime, item, DelayPlayTip);
    }

    /// <summary>
    /// Each box's drop animation calls this when it finishes.
    /// </summary>
    public void DelayPlayTip(KnapsackItem item)
    {
        WeakTipManager.GetInstance().AddKnapsackItem(item);
    }
}
