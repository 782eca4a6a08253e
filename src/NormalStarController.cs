/*
 * Shows the popup for a normal star with only its last enemy, its two rewards and its coin cost,
 * and runs the fight request for it. Create instantiates the panel and calls Init. OnBattle checks
 * the player's coins before StartBattle sends request 23800, whose reply goes to OnStarSuccess. On
 * a reply, progress advances only on a win, while the rewards are applied, the touch flag is
 * cleared and the battle scene loads. The star sits in a static field, so the latest Init decides
 * which star the reply is handled for.
 */
using UnityEngine;

public class NormalStarController : UIRootComponent {

    private static string GUI_PATH = "Divine/NormalStarPanel";
    private static string LABEL_FORMAT = "{0}: ";
    private static string TITLE_FORMAT = "{0} - {1}";
    private static string REWARD_FORMAT = "{0} + {1}";
    private static string ATTACK_FORMAT = "{0} [99968f]{1}[-]";
    
    public UISprite headIcon;
    public UILabel titleLabel;

    public GameObject starsPoint;
    public UILabel nameLabel;
    public UILabel levelLabel;

    public LanguageDivineTextPair rewardTxt;
    public UILabel rewardAttr1;
    public UILabel rewardAttr2;

    public LanguageDivineTextPair attackTxt;
    public UILabel attactLabel;

    public LanguageDivineTextPair closeTxt;

    public GameObject attackBtn;
    public GameObject closeBtn;

    /// <summary>
    /// Static, so it is shared by all instances and stays set after the panel closes.
    /// </summary>
    private static StarConfig star_;


    public static NormalStarController Create(StarConfig star) 
    {

        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));

        NormalStarController ctrl = obj.GetComponent<NormalStarController>();
        ctrl.Init(star);

        return ctrl;
    }

    public void Init(StarConfig star) 
    {
        NormalStarController.star_ = star;

        this.titleLabel.text = GetTiTleName();

        StarEnemy enemy = star_.GetLastEnemy();

        // Without an enemy, the portrait, name, level, reward and attack labels keep their prefab
        // values.
        if (enemy != null)
        {
            GUIHelpManager.GetInstance().SetIcon(enemy.GetIcon(), this.headIcon.transform);

            // The enemy's star count picks the star prefab and also indexes sailorQualityColors,
            // so it must be valid for both.
            GameObject starObj = (GameObject)GameObject.Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(enemy.GetStar())));
            NGUIUtility.SetParent(starObj, this.starsPoint);

            nameLabel.text = LanguageManager.GetInstance().GetText(enemy.GetLocalName());

            nameLabel.color = ColorsFactory.GetInstance().sailorQualityColors[enemy.GetStar()];

            levelLabel.text = enemy.GetLevel().ToString();

            //拼接描述与数值
            string ret = null;

            ret = string.Format(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_reward_info.ToString()), LanguageManager.GetInstance().GetText(star.GetReward1()), star.GetNum1());
            this.rewardAttr1.text = ret;

            ret = string.Format(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_reward_info.ToString()), LanguageManager.GetInstance().GetText(star.GetReward2()), star.GetNum2());
            this.rewardAttr2.text = ret;

            // The cost is shortened by CutDownNum and colored with an NGUI tag through
            // ATTACK_FORMAT.
            ret = string.Format(ATTACK_FORMAT, LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_attack_btn.ToString()), CurrencyUtility.CutDownNum(star_.GetCostCoin()));
            Debug.Log("BtnLabel" + ret);
            this.attactLabel.text = ret;
        }

        this.rewardTxt.Refresh();
        
    }

    public void OnBattle() 
    {
        // With too few coins, a tip is shown and nothing is sent.
        if (PlayerInfo.GetInstance().GetCoin() < star_.GetCostCoin())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            return;
        }

        StartBattle();

    }

    private void StartBattle()
    {
        // Outside the guide, the star's chapter is stored in the session before sending.
        if (!GuideManager.GetInstance().IsWorking())
        {
            StarPage page = new StarPage(GlobalConfig.CalChapterId(star_.GetStarId()));
            SessionManager.GetInstance().SetStarPage(page);
        }

        // Only a success callback is registered; the request carries the user id and the star id.
        SocketNetCommand cmd = new SocketNetCommand(this, 23800, new CSharpCallbackFun(OnStarSuccess));

        cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        cmd.AddField("starId", star_.GetStarId());

        SocketManager.GetInstance().Send(cmd);
    }

    private void OnStarSuccess(MiniJson.JsonValue json)
    {

        bool isWin = false;

        // A win is an isWin field equal to 1.
        if (json.Get("isWin").GetInt() == 1)
        {
            isWin = true;
        }

        if (isWin)
        {
            // A boss win opens the next sign and any other win opens the next star; neither moves
            // progress backward.
            if (star_.IsBoss())
            {
                SignConfig sign = DivineManager.GetInstance().GetSign(star_.GetSignId());
                if (DivineManager.GetInstance().OpenNextSign(sign))
                {
                    // When the next sign opened and the guide is off, the stored chapter is
                    // replaced with the one for the star id OpenNextSign has just written.
                    if (!GuideManager.GetInstance().IsWorking())
                    {
                        StarPage page = new StarPage(GlobalConfig.CalChapterId(PlayerInfo.GetInstance().GetStarId()));
                        SessionManager.GetInstance().SetStarPage(page);
                    }
                }
            }
            else
            {
                DivineManager.GetInstance().OpenNextStar(star_);
            }
        }

        // Rewards are applied on a loss as well as a win.
        RewardInfo info = NetUtility.ProcessCurrency(json, true);

        PlayerInfo.GetInstance().ReceiveRewardForTranscript(info);

        // The touch flag is cleared before the battle scene replaces this panel.
        DivineManager.GetInstance().SetTouchStar(false);

        BattleParams param = new BattleParams(BattleSourceType.star, json);

        int count = param.GetRoundCount(BattleSourceType.star);

        param.SetRoundCount(count);
        param.SetStar(star_);

        BattlePlayerScene scene = BattlePlayerScene.Create(param);

        HTSceneManager.GetInstance().LoadScene(scene);

    }

    /// <summary>
    /// The localized title is filled with the star's index from GlobalConfig.CalStarIndex.
    /// </summary>
    public string GetTiTleName()
    {
        string ret = LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_check_index.ToString());

        ret = string.Format(ret, GlobalConfig.CalStarIndex(star_.GetStarId()));

        return ret;
    }

    /// <summary>
    /// Clears the shared touch flag, as the battle path does, and then closes with the mask.
    /// </summary>
    public void OnClose(GameObject target) {
        DivineManager.GetInstance().SetTouchStar(false);
        EndWithMask();
    }
}
