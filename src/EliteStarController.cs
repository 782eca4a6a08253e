/*
 * Shows the popup for an elite star with its enemy lineup, its two rewards and its coin cost, and
 * runs the fight request for it. Create instantiates the panel and calls Init, which builds one
 * item per enemy into the slots. OnBattle checks the player's coins before StartBattle sends
 * request 23800. On success, the reply updates progress, grants the rewards and loads the battle
 * scene. The star sits in a static field, so the latest Init decides which star the callbacks use.
 */
using UnityEngine;
using System.Collections.Generic;

public class EliteStarController : UIMaskComponent
{
    private static string GUI_PATH = "Divine/EliteStarPanel";
    private static string LABEL_FORMAT = "{0}: ";
    private static string TITLE_FORMAT = "{0} - {1}";
    private static string REWARD_FORMAT = "{0} + {1}";
    private static string ATTACK_FORMAT = "{0} [99968f]{1}[-]";

    public UILabel titleLabel;
    public LanguageDivineTextPair attackTxt;
    public UILabel attactLabel;

    public LanguageDivineTextPair closeTxt;
    
    public LanguageDivineTextPair rewardTxt;
    public UILabel rewardAttr1;
    public UILabel rewardAttr2;

    public GameObject attackBtn;
    public GameObject closeBtn;

    /// <summary>
    /// Static, so it is shared by every instance and stays set after the panel closes.
    /// </summary>
    private static StarConfig star_;

    public GameObject prePlayerObject;
    public GameObject[] enemySlots_;
    private List<EliteStarPlayerItem> eliteEnemies_ = new List<EliteStarPlayerItem>();

    public static EliteStarController Create(StarConfig star)
    {

        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        EliteStarController ctrl = obj.GetComponent<EliteStarController>();
        ctrl.Init(star);

        return ctrl;
    }

    public void Init(StarConfig star) 
    {

        EliteStarController.star_ = star;

        this.titleLabel.text = GetTiTleName();

        this.rewardTxt.Refresh();

        List<StarEnemy> enemies = star_.GetEnemies();

        // Items from an earlier Init are destroyed at once, so a reused panel does not stack
        // enemies.
        foreach (EliteStarPlayerItem item in this.eliteEnemies_)
        {
            GameObject.DestroyImmediate(item.gameObject);
        }

        this.eliteEnemies_.Clear();

        int index = 0;
        foreach (StarEnemy enemy in enemies)
        {
            // Enemies fill the slots in list order, so the enemy count must not exceed the length
            // of enemySlots_.
            EliteStarPlayerItem item = EliteStarPlayerItem.Create(this.prePlayerObject, this, this.enemySlots_[index].transform, index, enemy);
            this.eliteEnemies_.Add(item);

            index++;
        }

        string ret = null;

        ret = string.Format(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_reward_info.ToString()), LanguageManager.GetInstance().GetText(star.GetReward1()), star.GetNum1());
        this.rewardAttr1.text = ret;

        ret = string.Format(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_reward_info.ToString()), LanguageManager.GetInstance().GetText(star.GetReward2()), star.GetNum2());
        this.rewardAttr2.text = ret;

        // The cost is shortened by CurrencyUtility.CutDownNum and wrapped in an NGUI color tag by
        // ATTACK_FORMAT.
        ret = string.Format(ATTACK_FORMAT, LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_attack_btn.ToString()), CurrencyUtility.CutDownNum(star_.GetCostCoin()));
        this.attactLabel.text = ret;

    }

    public void OnBattle() 
    {
        // With too few coins, only a tip appears and no request is sent.
        if (PlayerInfo.GetInstance().GetCoin() < star_.GetCostCoin())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            return;
        }

        StartBattle();

    }

    private void StartBattle() 
    {
        // Outside the guide, the star's chapter is stored in the session before the request goes
        // out.
        if(!GuideManager.GetInstance().IsWorking()){
            StarPage page = new StarPage(GlobalConfig.CalChapterId(star_.GetStarId()));
            SessionManager.GetInstance().SetStarPage(page);
        }

        // Replies to request 23800 go to OnStarSuccess or OnStarFail.
        SocketNetCommand cmd = new SocketNetCommand(this, 23800, new CSharpCallbackFun(OnStarSuccess),
             new CSharpCallbackFun(OnStarFail));

        cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        cmd.AddField("starId",star_.GetStarId());

        SocketManager.GetInstance().Send(cmd);
    }

    private void OnStarSuccess(MiniJson.JsonValue json)
    {

        bool isWin = false;

        // A win is an isWin field equal to 1; any other value counts as a loss.
        if (json.Get("isWin").GetInt() == 1)
        {
            isWin = true;
        }

        if (isWin)
        {
            // A boss win moves progress to the next sign's first star, and any other win moves it
            // to the following star. Neither moves progress backward.
            if (star_.IsBoss())
            {
                SignConfig sign = DivineManager.GetInstance().GetSign(star_.GetSignId());
                if (DivineManager.GetInstance().OpenNextSign(sign))
                {
                    if (!GuideManager.GetInstance().IsWorking())
                    {
                    }
                }
            }
            else
            {
                DivineManager.GetInstance().OpenNextStar(star_);
            }
        }

        // Rewards from the reply are applied on a loss as well as a win, and the touch flag is
        // cleared before the battle scene loads.
        RewardInfo info = NetUtility.ProcessCurrency(json, true);

        PlayerInfo.GetInstance().ReceiveRewardForTranscript(info);

        DivineManager.GetInstance().SetTouchStar(false);

        BattleParams param = new BattleParams(BattleSourceType.star, json);

        int count = param.GetRoundCount(BattleSourceType.star);

        param.SetRoundCount(count);
        param.SetStar(star_);

        BattlePlayerScene scene = BattlePlayerScene.Create(param);

        HTSceneManager.GetInstance().LoadScene(scene);
        
    }

    private void OnStarFail(MiniJson.JsonValue json) 
    {
        int code = NetUtility.GetStatusCode(json);

        // Only status 1010 shows a tip; every other failure code is ignored here.
        if (code == 1010)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("full_of_prison"));
        }
    }

    /// <summary>
    /// Clears the shared touch flag, as the success path does, before closing with the mask.
    /// </summary>
    public void OnClose(GameObject target) {
        DivineManager.GetInstance().SetTouchStar(false);
        EndWithMask();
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
}
