/*
 * One row in the reward table: three icon sprites named after the slot ids, a score label and a
 * frame that blinks while the row is selected. Create instantiates and parents the row, then calls
 * Init to fill it. Selected starts a looping alpha tween, and UnSelect kills it.
 */
using UnityEngine;
using MiniJson;
using Holoville.HOTween;

public class SlotRewardItem : MonoBehaviour
{

    private SlotRewardConfig rewardConfig_;
    public UISprite[] slotIcons;
    public UILabel scoreLabel;
    private static string SCORE_FORMAT = "x{0}";


    public static SlotRewardItem Create(GameObject preItem, GameObject parent, SlotRewardConfig rewardConfig)
    {
        GameObject go = (GameObject)Instantiate(preItem);
        NGUIUtility.SetParent(go, parent);
        go.transform.localPosition = NGUIUtility.GetRefineVec(go.transform.localPosition, Vector3Flag.z, -1);

        SlotRewardItem script = go.GetComponent<SlotRewardItem>();
        script.Init(rewardConfig);
        return script;
    }

    public void Init(SlotRewardConfig rewardConfig)
    {
        rewardConfig_ = rewardConfig;
        for (int i = 0; i < rewardConfig.slotIds.Length; i++)
        {
            int slotId = rewardConfig.slotIds[i];
            // Sprite names are the id as text, so a wildcard uses sprite "0". slotIcons needs at
            // least as many entries as slotIds.
            slotIcons[i].spriteName = slotId.ToString();
        }
        selectFrame.alpha = 0;
        scoreLabel.text = string.Format(SCORE_FORMAT, rewardConfig_.slotScore);
    }

    public int GetRewardId()
    {
        return rewardConfig_.rewardId;
    }

    public float sparkTime = 0.5f;
    public int sparkCount = 30;
    public UISprite selectFrame;
    private Tweener hotween_;

    public void Selected()
    {
        selectFrame.alpha = 0;
        hotween_ = HOTween.To(selectFrame, sparkTime, new TweenParms()
            .Prop("alpha",1)
            .Loops(20,LoopType.Yoyo));
        hotween_.Play();
    }

    public void UnSelect()
    {
        // Requires an earlier Selected call, since that is where hotween_ is set.
        hotween_.Kill();
        selectFrame.alpha = 0;
    }
}
