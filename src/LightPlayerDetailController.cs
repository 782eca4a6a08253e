/*
 * Builds a panel showing the local player's profile values. Init fills each caption label once
 * from the language table and then calls RefreshUI. RefreshUI reads the current values from
 * PlayerInfo, NobilityManager and SocietyManager and writes them into the text labels. It is
 * public, so the values can be redrawn later without setting the captions again.
 */
using UnityEngine;
using System;

using Object = UnityEngine.Object;
using Holoville.HOTween;

public class LightPlayerDetailController : UIComponent {
    const string GUI_PATH = "GUI/Global/LightPlayerDetailPanel";
    public UILabel playerInfoLabel;
    public UILabel playerInfoNameLabel;
    public Transform playerInfoNameText;
    public UILabel playerInfoNobilityLabel;
    public UILabel playerInfoNobilityText;
    public UILabel playerInfoLevelLabel;
    public UILabel playerInfoLevelText;
    public UILabel playerInfoVipLabel;
    public UILabel playerInfoVipText;
    public UILabel playerInfoExpLabel;
    public UILabel playerInfoExpText;
    public UILabel playerInfoEngLabel;
    public UILabel playerInfoEngText;
    /// <summary>
    /// Uses NGUI color markup, so over-cap energy shows the current value tinted, as in
    /// "[8b6947]130[-]/120".
    /// </summary>
    private const string PASS_POWER_FORMAT = "[8b6947]{0}[-]/{1}";
    public UILabel playerInfoCoinLabel;
    public UILabel playerInfoCoinText;
    public UILabel playerInfoMaxCoinLabel;
    public UILabel playerInfoMaxCoinText;
    public UILabel playerInfoMoneyLabel;
    public UILabel playerInfoMoneyText;
    public UILabel playerInfoReputeLabe;
    public UILabel playerInfoReputeText;
    public UILabel playerInfoFameLabel;
    public UILabel playerInfoFameText;
    public UILabel playerInfoBuildLabel;
    public UILabel playerInfoBuildText;
    private const string LABEL_FORMAT = "{0}:";

    /// <summary>
    /// Instantiates the panel from resources and runs Init before returning it.
    /// </summary>
    public static LightPlayerDetailController Create() {
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        LightPlayerDetailController controller = go.GetComponent<LightPlayerDetailController>();
        controller.Init();
        return controller;
    }

    public void Init() {
        playerInfoLabel.text = LanguageManager.GetInstance().GetText("player_info");
        playerInfoNameLabel.text = LanguageManager.GetInstance().GetText("player_info_name");
        playerInfoNobilityLabel.text = LanguageManager.GetInstance().GetText("player_info_nobility");
        playerInfoLevelLabel.text = LanguageManager.GetInstance().GetText("player_info_level");
        playerInfoVipLabel.text = LanguageManager.GetInstance().GetText("player_info_vip");
        playerInfoExpLabel.text = LanguageManager.GetInstance().GetText("player_info_exp");
        playerInfoEngLabel.text = LanguageManager.GetInstance().GetText("player_info_eng");
        playerInfoCoinLabel.text = LanguageManager.GetInstance().GetText("player_info_coin");
        playerInfoMaxCoinLabel.text = LanguageManager.GetInstance().GetText("player_info_max_coin");
        playerInfoMoneyLabel.text = LanguageManager.GetInstance().GetText("player_info_money");
        playerInfoReputeLabe.text = LanguageManager.GetInstance().GetText("player_info_repute");
        playerInfoFameLabel.text = LanguageManager.GetInstance().GetText("player_info_fame");
        playerInfoBuildLabel.text = LanguageManager.GetInstance().GetText("player_info_build");
        RefreshUI();
    }

    public void RefreshUI() {
        // The nobility info supplies both the nobility label's text and its color, keyed by the
        // nobility level.
        var nobilityInfo = NobilityManager.GetInstance().Get(PlayerInfo.GetInstance().GetNobilityLevel());
        CSNameIconHelper.GetInstance().SetName(PlayerInfo.GetInstance().GetUserName(), PlayerInfo.GetInstance().GetNobilityLevel(), playerInfoNameText, false);
        playerInfoNobilityText.text = nobilityInfo.GetLocalName();
        playerInfoNobilityText.color = ColorsFactory.GetInstance().GetNobilityColor(nobilityInfo.GetLevel());
        playerInfoLevelText.text = PlayerInfo.GetInstance().GetLevel().ToString();
        playerInfoVipText.text = PlayerInfo.GetInstance().GetVipLevel().ToString();
        // When the next-level experience is zero or less, the label reads "exp/Max", for example
        // "5400/Max". Otherwise it reads "exp/next", for example "120/300".
        if (PlayerInfo.GetInstance().GetNextExp() <= 0) {
            playerInfoExpText.text = PlayerInfo.GetInstance().GetExp() + "/Max";
        }
        else {
            playerInfoExpText.text = PlayerInfo.GetInstance().GetExp() + "/" + PlayerInfo.GetInstance().GetNextExp();
        }
        // Energy at or below the cap shows plain "cur/max" followed by localized text. Only energy
        // above the cap uses the tinted format, and that format has no suffix.
        if (PlayerInfo.GetInstance().GetPhysicalPower() > PlayerInfo.GetInstance().GetMaxPhysicalPower()) {
            playerInfoEngText.text = string.Format(PASS_POWER_FORMAT, PlayerInfo.GetInstance().GetPhysicalPower(), PlayerInfo.GetInstance().GetMaxPhysicalPower());
        }
        else {
            playerInfoEngText.text = PlayerInfo.GetInstance().GetPhysicalPower() + "/" + PlayerInfo.GetInstance().GetMaxPhysicalPower() + LanguageManager.GetInstance().GetText("player_info_eng_add");
        }
        // Coin, coin capacity, money, repute and fame are all formatted through
        // CurrencyUtility.GetCommaNum.
        playerInfoCoinText.text = CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetCoin());
        playerInfoMaxCoinText.text = CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetCoinCapacity());
        playerInfoMoneyText.text = CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetMoney());
        playerInfoReputeText.text = CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetRepute());
        playerInfoFameText.text = CurrencyUtility.GetCommaNum(SocietyManager.GetInstance().GetSocietyInfo().GetSocietyFame());
        // Shows the builder count minus GetBuildingCount over the builder count, followed by
        // localized text. For example, 3 builders and 1 building give "2/3".
        playerInfoBuildText.text = (PlayerInfo.GetInstance().GetBuilderNum() - PlayerInfo.GetInstance().GetBuildingCount()) + "/" + PlayerInfo.GetInstance().GetBuilderNum() + LanguageManager.GetInstance().GetText("plyaer_info_build_add");
    }

    /// <summary>
    /// This is the close handler. It calls End, inherited from UIComponent.
    /// </summary>
    public void OnClose(GameObject target) {
        End();
    }
}
