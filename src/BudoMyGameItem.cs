/*
 * Fills one row of the player's own match history and replays its fight. UpdateItem copies a
 * BudoMyGameLogInfo into two cells, my side on the left and the enemy on the right, plus the cup,
 * stage, group, reward and claim labels. OnRequeset replays from a saved log file when BudoManager
 * can load one. Otherwise it sends request 24009 and saves the reply before ReplayImpl reads it
 * back and opens a battle scene in video mode.
 */
using UnityEngine;
using System.IO;

public class BudoMyGameItem : MonoBehaviour {

    #region UIBudoMyGameItemCell

    [System.Serializable]
    public class UIBudoMyGameItemCell
    {
        public UISprite sptIcon;
        public UISprite sptRoleType;
        public UISprite sptBG;
        public UILabel lbName;
        public UILabel lbLevel;

		private static string WIN_FORMAT = "[e9813a]Win•[-]";
		private static string LOSE_FORMAT = "[686868]Lose•[-]";

        /// <summary>
        /// UpdateItem feeds RoleType here, so true selects the attack sprite.
        /// </summary>
        public bool IsAttack
        {
            set {
                sptRoleType.spriteName = value ? "attack" : "def";
            }
        }

        /// <summary>
        /// Besides the background, this prepends the Win or Lose prefix to whatever the name label
        /// holds. It must therefore run after the name is set, and setting it twice stacks two
        /// prefixes.
        /// </summary>
        public bool IsWinner 
        {
            set
            {                
                sptBG.spriteName = value ? "red_shrink_bg" : "blue_shrink_bg";
				if ( value ) 
					lbName.text = WIN_FORMAT + lbName.text;
				else
					lbName.text = LOSE_FORMAT + lbName.text;
            }
        }

        public void SetName(string name, int nobility)
        {
            GUIHelpManager.GetInstance().SetName(name, nobility, lbName.transform, false);
        }
    }

    #endregion

    #region MyGameItem UI_SET

    public ImageWordsShift wordsShift;
    public UIBudoMyGameItemCell left;
    public UIBudoMyGameItemCell right;
    public LanguageBudoTextPair lbVideo;
    public UILabel lbCup;
    public UILabel lbGroup;
    public UILabel lbIsReceive;
    public GameObject htmlObj;

    #endregion

    private BudoItemInfo leftInfo_;
    private BudoItemInfo rightInfo_;

    private BudoMyGameLogInfo logInfo_;

    private int cup_;
    private int stage_;
    private int group_;

    private bool isReceive_;

    public void UpdateItem(BudoMyGameLogInfo info)
    {
        lbVideo.Refresh();
        logInfo_ = info;

        leftInfo_ = logInfo_.Myself;
        rightInfo_ = logInfo_.Enemy;
        // Cup, stage, group and claim state come only from my side of the log.
        cup_ = leftInfo_.Cup;
        stage_ = leftInfo_.Stage;
        group_ = leftInfo_.Group;
        isReceive_ = leftInfo_.IsReceive;

		GUIHelpManager.GetInstance().SetIcon(leftInfo_.IconID, left.sptIcon.transform, false);
        left.lbLevel.text = leftInfo_.Level.ToString();
        left.SetName(leftInfo_.Name, leftInfo_.Nobility);
        left.IsAttack = leftInfo_.RoleType;
        left.IsWinner = leftInfo_.IsWinner;

		GUIHelpManager.GetInstance().SetIcon(rightInfo_.IconID, right.sptIcon.transform, false);
        right.lbLevel.text = rightInfo_.Level.ToString();
        right.SetName(rightInfo_.Name, rightInfo_.Nobility);
        right.IsAttack = rightInfo_.RoleType;
        right.IsWinner = rightInfo_.IsWinner;

        lbCup.text = string.Format(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_cup.ToString()), cup_);

        // The stage text takes two lookups. The budu_stage template is filled with the stage
        // number and that result is looked up again as a key, then placed into the
        // budo_stage_group template with the group.
        string desStage = string.Format(
            LanguageManager.GetInstance().GetText(LanguageBudoKey.budu_stage.ToString()), stage_);
        desStage = LanguageManager.GetInstance().GetText(desStage);
        lbGroup.text = string.Format(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_stage_group.ToString()),
            desStage, group_);

        string str = LanguageManager.GetInstance().GetText(LanguageBudoKey.budu_mygame_reward.ToString());

        htmlObj.GetComponent<BudoMyGameRewardSeq>().SetRewardInfo(str, logInfo_.Rewards);
        // Rewards show only for a win; the claimed note stays empty until isReceive_ is true.
        htmlObj.SetActive(leftInfo_.IsWinner);

        lbIsReceive.text = isReceive_ ? LanguageManager.GetInstance().GetText(LanguageBudoKey.budu_label_has_receive.ToString()) : string.Empty;

        if ( wordsShift != null )
        	wordsShift.Refresh();
    }
    #region 请求日志
    /// <summary>
    /// The server is asked only when no saved log loads, and the replay then starts from the
    /// success callback.
    /// </summary>
    private void OnRequeset()
    {
        if (BudoManager.GetInstance().LoadBudoLog(leftInfo_.LogId.ToString()) == null)
        {
            SocketNetCommand command = new SocketNetCommand(this, (short)24009,
                                                            new CSharpCallbackFun(OnRequestSuccess),
                                                            new CSharpCallbackFun(OnRequestFail));
            command.AddField("logId", leftInfo_.LogId);
            SocketManager.GetInstance().Send(command);
        }
        else
        {
            ReplayImpl();
        }
    }

    private void OnRequestSuccess(MiniJson.JsonValue json)
    {
        SaveLogToLocal(json);
        ReplayImpl();
    }

    private void OnRequestFail(MiniJson.JsonValue json)
    {

    }

    private void SaveLogToLocal(MiniJson.JsonValue logJson)
    {
        // An empty reply is not saved, so ReplayImpl then finds no file and shows the replay-fail
        // tip.
        if (logJson == null || logJson.IsNull())
        {
            return;
        }
        BudoManager.GetInstance().SaveBudoLog(leftInfo_.LogId.ToString(), logJson);
    }
    #endregion
    #region 播放打斗场景
    /// <summary>
    /// The log is read back from disk, so the saved-file path and the fresh-request path both
    /// replay from the same file. Any read or parse failure, thrown or null, ends in the
    /// arena_info_replay_fail tip without changing scene.
    /// </summary>
    private void ReplayImpl()
    {
        MiniJson.JsonValue json = null;
        try
        {
            json = BudoManager.GetInstance().LoadBudoLog(leftInfo_.LogId.ToString()); //或者解析保存的打斗日志。
        }
        catch(System.Exception e)
        {
            Debug.Log("Exception" + e.ToString());
        }
        if (json == null || json.IsNull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
            return;
        }

        MiniJson.JsonValue champLog = null;
        try
        {
            // The saved log holds the fight as a string under "log". It is parsed into JSON and
            // wrapped in a new object under the same key for BattleParams.
            champLog = MiniJson.JsonUtility.ToObjectFromJS(json.Get("log").GetString());
        }
        catch(System.Exception e)
        {
            Debug.Log("Exception" + e.ToString());
        }
        if (champLog == null || champLog.IsNull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
            return;
        }

        // Outside the guide, a BudoLivePage is set as the steps page before the battle scene
        // loads.
        if ( !GuideManager.GetInstance().IsWorking() )
		    SessionManager.GetInstance().SetStepsPage(new BudoLivePage(3));

        MiniJson.JsonValue json2 = MiniJson.JsonValue.Object();
        json2.Add("log", champLog);
        BattleParams args = new BattleParams(BattleSourceType.budoMyGameLog, json2);
        args.isVideo_ = true;
        args.isWin_ = leftInfo_.IsWinner;
        args.isRevert_ = !leftInfo_.RoleType;
        BattlePlayerScene battleScene = BattlePlayerScene.Create(args);
        HTSceneManager.GetInstance().LoadScene(battleScene);
    }

    #endregion
}
