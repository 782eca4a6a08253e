/*
 * Extends the player view with a rob candidate's owned coins, its reward slots and a guard marker.
 */
using System;
using UnityEngine;

[Serializable]
public class RobEnemyView : RobPlayerView
{
    public Transform ownCoinLabel;
    public Transform ownCoinTxt;
    public WidgetsSequence ownCoinSequence;
    public Transform sailorTokenLabel;
    public GameObject[] rewardSlotObjs;
    public GameObject guardObj;

    public override void RefreshContent(RobPlayerInfo robPlayerInfo)
    {
        base.RefreshContent(robPlayerInfo);
        // The cast throws InvalidCastException unless the caller passes a RobEnemyInfo, as
        // RobController does.
        RobEnemyInfo info = (RobEnemyInfo) robPlayerInfo;
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("rob_own_sailor_token_name"), this.sailorTokenLabel);
        GUIHelpManager.GetInstance().CreateRewards(info.GetRewardInfo(), this.rewardSlotObjs, true);
        NGUIUtility.SetLabelText(info.GetOwnCoin().ToString(), this.ownCoinTxt);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("rob_own_coin_name")), this.ownCoinLabel);
        this.ownCoinSequence.Refresh();
        // guardObj follows IsGuard on every refresh, so a later candidate without a guard hides it
        // again.
        this.guardObj.SetActive(info.IsGuard());
    }
}
