/*
 * Draws one row of the society log list. UpdateItem fills both sides' names, attack or defend
 * icons and win or loss styling from a GVGSocietyLogInfo. For the current session, when the guild
 * has joined, it also fills up to four reward slots and the claim state. The claim button sends a
 * draw request; on success, the entry is marked claimed in the shared cache and the controller is
 * called back. Replays use a local copy of the battle log when one exists, or else download and
 * save it, then open a battle player scene.
 */
using System;
using MiniJson;
using UnityEngine;

public class GVGSocietyItem : MonoBehaviour
{
	private const int MAX_SLOT = 4;

	public ImageWordsShift wordsShift;

	public UIGVGSocietyItemCell left;

	public UIGVGSocietyItemCell right;

	public LanguageGVGTextPair lbVideo;
	public LanguageGVGTextPair lbReward;
	public LanguageGVGTextPair lbHasReward;

	public UILabel lbCup;

	public UILabel lbGroup;

	public GameObject rewardBtnObj;

	public GameObject hasRewardObj;

	public GameObject rewardObj;

	/// <summary>
	/// Reward icons go into these parents in order.
	/// </summary>
	public GameObject[] slotObjs = new GameObject[MAX_SLOT]; 

	/// <summary>
	/// This index is reset, and the slots emptied, each time the rewards are filled, so reusing the
	/// item across updates starts again from the first slot.
	/// </summary>
	int currentSloatIndex_ = 0;

	RewardInfo reward_;

	GVGSocietyItemInfo leftInfo_;

	GVGSocietyItemInfo rightInfo_;

	GVGSocietyLogInfo logInfo_;

	int cup_;

	int stage_;

	int group_;

	bool isReceive_;

	int index_;

	/// <summary>
	/// Called with rewardBtnObj after a reward is claimed.
	/// </summary>
	UIEventListener.VoidDelegate getRewardFun_;

	public void UpdateItem (GVGSocietyLogInfo info, int index, UIEventListener.VoidDelegate getRewardFun)
	{
		getRewardFun_ = getRewardFun;

		index_ = index;

		lbVideo.Refresh ();
		lbReward.Refresh ();
		lbHasReward.Refresh ();

		logInfo_ = info;
		leftInfo_ = logInfo_.Myself;
		rightInfo_ = logInfo_.Enemy;
		cup_ = leftInfo_.Cup;
		stage_ = leftInfo_.Stage;
		group_ = leftInfo_.Group;
		isReceive_ = leftInfo_.IsReceive;

		// SetName must run before IsWinner, because the IsWinner setter wraps the label's current
		// text in the win or lose format.
		left.SetName (leftInfo_.Name, leftInfo_.AreaName);
		left.IsAttack = leftInfo_.RoleType;
		left.IsWinner = leftInfo_.IsWinner;

		right.SetName (rightInfo_.Name, rightInfo_.AreaName);
		right.IsAttack = rightInfo_.RoleType;
		right.IsWinner = rightInfo_.IsWinner;

		lbCup.text = string.Format (LanguageManager.GetInstance ().GetText (LanguageGVGKey.gvg_cup_title.ToString ()), cup_);
		// Formatting the gvg_stage text with the stage number gives a key that is looked up again.
		// The result goes into the group line.
		string stageStr = string.Format (LanguageManager.GetInstance ().GetText (LanguageGVGKey.gvg_stage.ToString ()), stage_);
		stageStr = LanguageManager.GetInstance ().GetText (stageStr);
		lbGroup.text = string.Format (LanguageManager.GetInstance ().GetText (LanguageGVGKey.gvg_stage_group.ToString ()), stageStr, group_);

        // For other sessions, or when GetJoinStatus is false, the reward objects are not touched
        // here.
        if (GVGManager.GetInstance().GetCurrentSession() == cup_ && GVGManager.GetInstance().GetJoinStatus())
        {
            // Slots are cleared first, so a reused row doesn't keep icons from an earlier log.
            reward_ = logInfo_.Rewards;
            currentSloatIndex_ = 0;
            foreach (GameObject slotObj in slotObjs)
            {
                HTUtility.ClearChildren(slotObj);
            }

            if (reward_.HasExtraItems())
            {
                NGUITools.SetActive(rewardObj, true);
                if (reward_.HasExtraItems())
                {
                    foreach (KnapsackItem k in reward_.GetItems())
                    {
                        AddRewardSlot(k);
                    }
                }
                // isReceive_ comes from the log's hasGetReward, so only one of the button and the
                // claimed marker shows.
                if (isReceive_)
                {
                    rewardBtnObj.SetActive(false);
                    hasRewardObj.SetActive(true);
                }
                else
                {
                    rewardBtnObj.SetActive(true);
                    hasRewardObj.SetActive(false);
                }
            }
            else
            {
                NGUITools.SetActive(rewardObj, false);
                rewardBtnObj.SetActive(false);
                hasRewardObj.SetActive(false);
            }
        }
		if (wordsShift != null) {
			wordsShift.Refresh ();
		}
	}

	private void AddRewardSlot (KnapsackItem k)
	{
		// A fifth or later item is logged and dropped.
		if (currentSloatIndex_ >= MAX_SLOT) {
			Debug.Log ("[GVGSocietyItem] out of range slot");
			return;
		}

		GUIHelpManager.GetInstance ().CreateKnapsackInfoItem (k, slotObjs [currentSloatIndex_]);
		currentSloatIndex_++;
	}

	public void OnGetReward (GameObject go)
	{
		SocketNetCommand command = new SocketNetCommand (this, (short)GVGUrlConfig.UrlEnum.WORD_GVG_DRAW_REWARD, new CSharpCallbackFun (new SystemDelegate.NetDelegate (OnRequestRewardSucceess)), new CSharpCallbackFun (new SystemDelegate.NetDelegate (OnRequestRewardFail)));
		// The stage, not the session, is sent as worldGvgCount.
		command.AddField ("worldGvgCount", stage_);
		command.AddField ("logId", leftInfo_.LogId);
		SocketManager.GetInstance ().Send (command);
	}

	private void OnRequestRewardSucceess (JsonValue json)
	{
		NetUtility.ProcessCurrency (json, true);

		// index_ is the position the controller passed for this row. It is used to clear the
		// unclaimed tag in the shared cache.
		GVGManager.GetInstance ().GetGVGSocietyLogs ().ClearNoReceiveTag (index_);
		rewardBtnObj.SetActive (false);
		hasRewardObj.SetActive (true);
		// The controller passes ActiveTab here, so the list is rebuilt from the cache after a
		// claim.
		if (getRewardFun_ != null) {
			getRewardFun_ (rewardBtnObj);
		}
	}

	private void OnRequestRewardFail (JsonValue json)
	{
		int statuCode = NetUtility.GetStatusCode (json);
		// Known status codes map to tips: 3904 for no society, 3915 for a failed claim and 3916
		// for joining too recently to get a reward. Any other code shows nothing.
		if (statuCode == 3904) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText (LanguageGVGKey.gvg_no_society.ToString ()));
		}
		if (statuCode == 3915) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText (LanguageGVGKey.gvg_get_reward_failed.ToString ()));
		}
		if (statuCode == 3916) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText (LanguageGVGKey.gvg_just_join_no_reward.ToString ()));
		}
	}

	private void OnRequeset ()
	{
		// A saved log for this LogId is replayed directly. Otherwise it is fetched and saved
		// first.
		if (GVGManager.GetInstance ().LoadGVGLog (leftInfo_.LogId.ToString ()) == null) {
			SocketNetCommand command = new SocketNetCommand (this, (short)GVGUrlConfig.UrlEnum.WORD_GVG_LOG, new CSharpCallbackFun (new SystemDelegate.NetDelegate (OnRequestSuccess)), new CSharpCallbackFun (new SystemDelegate.NetDelegate (OnRequestFail)));
			command.AddField ("logId", leftInfo_.LogId);
			SocketManager.GetInstance ().Send (command);
		} else {
			ReplayImpl ();
		}
	}

	private void OnRequestSuccess (JsonValue json)
	{
		SaveLogToLocal (json);
		ReplayImpl ();
	}

	private void OnRequestFail (JsonValue json)
	{

	}

	private void SaveLogToLocal (JsonValue logJson)
	{
		// Null or JSON-null replies are not written to disk.
		if (logJson == null || logJson.IsNull ())
			return;
		GVGManager.GetInstance ().SaveGVGLog (leftInfo_.LogId.ToString (), logJson);
	}

	private void ReplayImpl ()
	{
		JsonValue content = null;
		try {
			content = GVGManager.GetInstance ().LoadGVGLog (leftInfo_.LogId.ToString ());
		} catch (Exception e) {
			Debug.Log ("Exception" + e.ToString ());
		}
		// A missing file and a "log" field that can't be parsed as JSON both end in the same
		// replay failure tip.
		if (content == null || content.IsNull ()) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText ("arena_info_replay_fail"));
			return;
		}
		
		JsonValue logInfo = null;
		try {
			// The saved reply holds the battle log as a JSON string in "log". It is parsed here
			// and wrapped again as an object under "log" for BattleParams.
			logInfo = MiniJson.JsonUtility.ToObjectFromJS (content.Get ("log").GetString ());
		} catch (Exception e) {
			Debug.Log ("Exception" + e.ToString ());
		}
		if (logInfo == null || logInfo.IsNull ()) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText ("arena_info_replay_fail"));
			return;
		}
		
		// While a guide is running, no steps page is set.
		if (!GuideManager.GetInstance ().IsWorking ()) {
			SessionManager.GetInstance ().SetStepsPage (new GVGLivePage ((int)GVGLivePage.GVGLiveTabStatus.MySociety));
		}
		
		JsonValue json = JsonValue.Object ();
		json.Add ("log", logInfo);
		BattleParams param = new BattleParams (BattleSourceType.gvgLog, json);

		param.isVideo_ = true;
		param.isWin_ = leftInfo_.IsWinner;
		// isRevert_ is true when this player's side was defending.
		param.isRevert_ = !leftInfo_.RoleType;
		
		BattlePlayerScene battleScene = BattlePlayerScene.Create (param);
		HTSceneManager.GetInstance ().LoadScene (battleScene);
	}

	[Serializable]
	public class UIGVGSocietyItemCell
	{
		public UISprite sptRoleType;

		public UISprite sptBG;

		public UILabel lbName;

        /// <summary>
        /// This property has a setter only: true picks the "attack" sprite and false picks "def".
        /// </summary>
        public bool IsAttack
        {
            set
            {
                sptRoleType.spriteName = value ? "attack" : "def";
            }
        }

        public bool IsWinner
        {
            set
            {
                sptBG.spriteName = value ? "player_win_bg" : "player_lose_bg";

                // Each assignment wraps lbName.text again, so setting this twice nests the format.
                if (value)
                {
                    lbName.text = string.Format(LanguageManager.GetInstance().GetText(LanguageGVGKey.win_format.ToString()), lbName.text);
                }
                else
                {
                    lbName.text = string.Format(LanguageManager.GetInstance().GetText(LanguageGVGKey.lose_format.ToString()), lbName.text);
                }
            }

        }

		public void SetName (string name, string areaName)
		{
			lbName.text = string.Format (LanguageManager.GetInstance ().GetText (LanguageGVGKey.normal_format.ToString ()), areaName, name);
		}
	}
}
