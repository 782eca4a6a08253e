/*
 * Extends RobPlayerView to show a rob log. The base class fills in the enemy from GetEnemy, and
 * then this class adds the sailor token label, reward slots built from the log's RewardInfo, and
 * the coin amount with its label. The amount comes from GetLossCoin, so attackers see winCoin and
 * defenders see lossCoin.
 */
using UnityEngine;
using System;

[System.Serializable]
public class RobLogView : RobPlayerView {
	public Transform robCoinLabel;
	public Transform robCoinTxt;
	public Transform sailorTokenLabel;
	public GameObject[] rewardSlotObjs;
	
	public void RefreshContent( RobLogInfo robLogInfo ){
		RobPlayerInfo robPlayer = robLogInfo.GetEnemy();
		base.RefreshContent( robPlayer );
		
		NGUIUtility.SetLabelText( string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("rob_info_rob_sailor_token"))
			,sailorTokenLabel );
		GUIHelpManager.GetInstance().CreateRewards( robLogInfo.GetRewardInfo(), rewardSlotObjs, true );
		
		NGUIUtility.SetLabelText( robLogInfo.GetLossCoin().ToString(), robCoinTxt );
		NGUIUtility.SetLabelText( string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("rob_info_rob_coin")), robCoinLabel );
	}
}
