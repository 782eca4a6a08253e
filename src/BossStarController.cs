/*
 * Shows a popup for one star and starts its battle. Init fills the title, enemy portrait, star
 * prefab, name, level, description, two reward lines and the attack cost. OnBattle checks the
 * player's coins and calls StartBattle, which sends a socket command carrying the user id and star
 * id. The success callback updates progress in DivineManager, applies the rewards and loads the
 * battle scene; the failure callback reacts to one status code only. The chosen star is kept in a
 * static field, so Init must run before OnBattle, and a later Init replaces the star for every
 * instance.
 */
using UnityEngine;

public class BossStarController : UIMaskComponent
{

	private static string GUI_PATH = "Divine/BossStarPanel";
	private static string LABEL_FORMAT = "{0}: ";
	private static string TITLE_FORMAT = "{0} - {1}";
    private static string REWARD_FORMAT = "{0} + {1}";
    /// <summary>
    /// Uses NGUI colour-tag markup: the text between the bracketed colour code and [-], here the
    /// cost, is drawn in that colour, while the caption before it keeps the label's own colour.
    /// </summary>
    private static string ATTACK_FORMAT = "{0} [99968f]{1}[-]";

	public UISprite headIcon;
	public UILabel titleLabel;
	public GameObject starsPoint;
    public UILabel nameLabel;
    public UILabel levelLabel;
	public UILabel desc;
    public LanguageDivineTextPair rewardTxt;
    public UILabel rewardAttr1;
    public UILabel rewardAttr2;
    public LanguageDivineTextPair attackTxt;
    public UILabel attactLabel;
    public LanguageDivineTextPair closeTxt;
    public GameObject attackBtn;
    public GameObject closeBtn;
    
    /// <summary>
    /// Static, so all instances share it; OnBattle, StartBattle, both callbacks and GetTiTleName
    /// read whichever star the latest Init stored.
    /// </summary>
    private static StarConfig star_;

	/// <summary>
	/// Instantiates the panel prefab and initialises it with the star; the prefab must carry a
	/// BossStarController component, or GetComponent returns null and Init throws.
	/// </summary>
	public static BossStarController Create(StarConfig star)
	{
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		BossStarController utilityController = go.GetComponent<BossStarController> ();
		utilityController.Init (star);
		return utilityController;
	}

	public void Init(StarConfig star)
	{
		star_ = star;
		titleLabel.text = GetTiTleName ();
        // Portrait, star prefab, name, level and description are filled only when the star has a
        // last enemy; otherwise they keep the prefab's content.
        StarEnemy starEnemy = star_.GetLastEnemy();
		if(starEnemy != null)
		{
			GUIHelpManager.GetInstance().SetIcon(starEnemy.GetIcon(),headIcon.transform, false);
			GameObject stars = (GameObject)GameObject.Instantiate (Resources.Load (GlobalConfig.GetSailorStarPrefab(starEnemy.GetStar())));
			NGUIUtility.SetParent(stars,starsPoint);
			nameLabel.text = LanguageManager.GetInstance().GetText(starEnemy.GetLocalName());
            // The enemy's star rating is used as an index into the quality colour table, so it
            // must fall within that table's range.
            nameLabel.color = ColorsFactory.GetInstance().sailorQualityColors[starEnemy.GetStar()];
			levelLabel.text = starEnemy.GetLevel().ToString();
			desc.text = LanguageManager.GetInstance().GetText (star_.GetStarDesc());
		}

        rewardTxt.Refresh();
        // Both reward lines share one localised format, with the localised reward name as argument
        // 0 and its amount as argument 1.
        string rewardInfo = string.Format(
            LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_reward_info.ToString()),
            LanguageManager.GetInstance().GetText(star.GetReward1()),
            star.GetNum1());
        rewardAttr1.text = rewardInfo;
        rewardInfo = string.Format(
            LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_reward_info.ToString()),
            LanguageManager.GetInstance().GetText(star.GetReward2()),
            star.GetNum2());
        rewardAttr2.text = rewardInfo;

        string attackInfo = string.Format(
            ATTACK_FORMAT,
            LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_attack_btn.ToString()),
            CurrencyUtility.CutDownNum(star_.GetCostCoin()));
        attactLabel.text = attackInfo;
	}

    public void OnBattle()
    {
        // Checks coins before any request is sent; with too few coins only a short tip appears and
        // no command goes out.
        if (PlayerInfo.GetInstance().GetCoin() < star_.GetCostCoin())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            return;
        }
        StartBattle();
    }

    private void StartBattle()
    {
        // While the guide is not running, the session's star page is set to this star's chapter
        // before the request is sent.
        if (!GuideManager.GetInstance().IsWorking())
        {
            StarPage starPage = new StarPage(GlobalConfig.CalChapterId(star_.GetStarId()));
            SessionManager.GetInstance().SetStarPage(starPage);
        }
        SocketNetCommand command = new SocketNetCommand(this, 23800,
                                       new CSharpCallbackFun(OnStarSuccess),
                                       new CSharpCallbackFun(OnStarFail));
        command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        command.AddField("starId", star_.GetStarId());
        SocketManager.GetInstance().Send(command);
    }

    private void OnStarSuccess(MiniJson.JsonValue json)
    {
        bool isFreeBattle = false;
        // Only an isWin value of 1 counts as a win; any other value skips the progress updates,
        // but the battle scene is still loaded.
        if (json.Get("isWin").GetInt() == 1)
        {
            isFreeBattle = true;
        }

        if (isFreeBattle)
        {
            // Beating a boss star tries to open the next sign. Only if a sign opened and the guide
            // is not running does the star page move to the chapter of the player's current star
            // id. Beating any other star opens the next star.
            if (star_.IsBoss())
            {
                SignConfig signConfig = DivineManager.GetInstance().GetSign(star_.GetSignId());
                bool openNextSign = DivineManager.GetInstance().OpenNextSign(signConfig);
                if (openNextSign)
                {
                    if (!GuideManager.GetInstance().IsWorking())
                    {
                        StarPage starPage = new StarPage(GlobalConfig.CalChapterId(PlayerInfo.GetInstance().GetStarId()));
                        SessionManager.GetInstance().SetStarPage(starPage);
                    }
                }
            }
            else
            {
                DivineManager.GetInstance().OpenNextStar(star_);
            }
        }

        // Rewards are credited and the touch flag is cleared before the battle scene is built and
        // loaded.
        RewardInfo rewardInfo = NetUtility.ProcessCurrency(json, true);
        PlayerInfo.GetInstance().ReceiveRewardForTranscript(rewardInfo);

        DivineManager.GetInstance().SetTouchStar(false);
        BattleParams battleInfo = new BattleParams(BattleSourceType.star, json);
        // The round count is read from the same params and written back, and the star is then
        // attached to the params for the battle scene.
        int roundCount = battleInfo.GetRoundCount(BattleSourceType.star);
        battleInfo.SetRoundCount(roundCount);
        battleInfo.SetStar(star_);
        BattlePlayerScene battlePlayerScene = BattlePlayerScene.Create(battleInfo);
        HTSceneManager.GetInstance().LoadScene(battlePlayerScene);
    }

    private void OnStarFail(MiniJson.JsonValue json)
    {
        int statusCode = NetUtility.GetStatusCode(json);
        // Only status 1010 produces a tip, using the text under key full_of_prison; any other
        // failure leaves the popup unchanged and shows no message.
        if (statusCode == 1010)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("full_of_prison"));
        }
    }

    public string GetTiTleName()
    {
		// The localised title text is a format string; its placeholder receives the star's index,
		// computed from the star id.
		string title = LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_check_index.ToString());
		title = string.Format(title, GlobalConfig.CalStarIndex(star_.GetStarId()));
		return title;
    }

	public void OnClose(GameObject target)
	{
		// Clears the same touch flag that the success callback clears before entering battle, then
		// closes the popup.
		DivineManager.GetInstance().SetTouchStar(false);
		EndWithMask();
	}
}
