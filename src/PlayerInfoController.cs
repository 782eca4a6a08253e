/*
 * Mirrors the player's stats from PlayerInfo and SocietyManager into two sets of widgets: a
 * compact bar of Transforms written through NGUIUtility, and a detail panel of UILabels. Each
 * value goes to both. Start draws the portrait, fills the panel's captions from LanguageManager
 * and starts a delayed scene post-load step. Update then polls every stat each frame and compares
 * it with a cached last value, rewriting text only on a change. ShowNobility, ShowPhysicalPower
 * and ShowLevelExp handle the stats that need colour, markup or a slider. The shield countdown is
 * the one value recomputed and written every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerInfoController : MonoBehaviour
{
    const string BLANK_TIME = "00:00";
    const string SHIELD_TIME_FORMAT = "{0:D2}:{1:D2}";
    /// <summary>
    /// NGUI colour markup: the current value is wrapped in red, and [-] ends the colour, so 120 of
    /// 100 shows as a red 120 followed by /100.
    /// </summary>
    const string PASS_POWER_FORMAT = "[ff0000]{0}[-]/{1}";
    const string PLAYER_INFO_PASS_POWER_FORMAT = "[ff0000]{0}[-]";
	
    public Transform powerText;
    public UISlider powerProgress;
    public Transform coinText;
    public Transform maxCoinText;
    public Transform reputeText;
    public Transform moneyText;
    public Transform workerText;
	
    public Transform levelText;
    public UISlider expProgress;
    public Transform expText;
    public Transform playerNameText;
	public Transform playerImage;

	public Transform vipText;
	public Transform fameText;
	public Transform nobilityTrans;
	
	public Transform shieldTimeTrans;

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
    public UILabel playerInfoEngAddText;
    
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
    public UILabel playerInfoBuildAddText;

    public WidgetsSequence engSequence;

    public WidgetsSequence buildSequence;


    int lastIcon_ = 0;
    UIAtlas iconAtlas_ = null;
    UIAtlas iconsAtlas_ = null;

    /// <summary>
    /// Caches start at -1 so the first Update writes every label, unless a stat really is -1. Each
    /// cache is updated only together with its labels.
    /// </summary>
    int lastCoin_ = -1;
    int lastMaxCoin_ = -1;
    int lastRepute_ = -1;
    int lastMoney_ = -1;
    int lastFame_ = -1;
    int lastVIP_ = -1;
    
    int lastBuildingCount_ = -1;
    int lastBuildingMaxCount_ = -1;
    int lastPhysicalPower_ = -1;
    int lastLevel_ = -1;
    int lastExp_ = -1;
	
	int lastNobility_ = -1;
	string lasetName_ = string.Empty;
    // Use this for initialization
    public void Start()
    {
        

        // The portrait is drawn once here and lastIcon_ is seeded, so Update redraws it only when
        // the icon id later changes.
        NGUIUtility.SetSprite(GlobalConfig.GetPhotoNameById(PlayerInfo.GetInstance().GetIcon()), playerImage);

        lastIcon_ = PlayerInfo.GetInstance().GetIcon();
        
        // Only the static captions are set here; the values themselves arrive in the first Update
        // through the -1 caches.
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


		// FinalLoadInit keeps running on its own after Start returns.
		StartCoroutine(FinalLoadInit());
	}

	// Update is called once per frame
	public void Update ()
    {
        // Each block below follows the same pattern: read the stat, write the comma-grouped text
        // to the bar and the panel, then store it. An unchanged stat therefore costs only the
        // comparison.
        if(PlayerInfo.GetInstance().GetCoin() != lastCoin_) 
        {
            NGUIUtility.SetLabelText( CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetCoin()), coinText);
            playerInfoCoinText.text = CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetCoin());
            lastCoin_ = PlayerInfo.GetInstance().GetCoin();
        }
        if(PlayerInfo.GetInstance().GetCoinCapacity() != lastMaxCoin_)
        {
            // The bar's capacity text carries a Max: prefix, while the panel label shows the bare
            // number.
            NGUIUtility.SetLabelText( "Max:" + CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetCoinCapacity()), maxCoinText);
            playerInfoMaxCoinText.text = CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetCoinCapacity());
            lastMaxCoin_ = PlayerInfo.GetInstance().GetCoinCapacity();

        }
        if(PlayerInfo.GetInstance().GetRepute() != lastRepute_)
        {
            NGUIUtility.SetLabelText(CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetRepute()), reputeText);
            playerInfoReputeText.text = CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetRepute());
            lastRepute_ = PlayerInfo.GetInstance().GetRepute();

        }
        if(PlayerInfo.GetInstance().GetMoney() != lastMoney_)
        {
            NGUIUtility.SetLabelText(CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetMoney()), moneyText);
            playerInfoMoneyText.text = CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetMoney());
            lastMoney_ = PlayerInfo.GetInstance().GetMoney();

        }

		// The change test and the cache use GetSocietyInfo().GetSocietyMyFame(), while the text
		// shown comes from GetMySocietyFame().
		if (SocietyManager.GetInstance().GetSocietyInfo().GetSocietyMyFame() != lastFame_) 
		{
			NGUIUtility.SetLabelText(CurrencyUtility.GetCommaNum(SocietyManager.GetInstance().GetMySocietyFame()), fameText);
			playerInfoFameText.text = CurrencyUtility.GetCommaNum(SocietyManager.GetInstance().GetMySocietyFame());
			lastFame_ = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyMyFame();
		}
        
		if(PlayerInfo.GetInstance().GetVipLevel() != lastVIP_)
		{
			// For the same level the bar shows "VIP 3" with a space, and the panel shows "VIP.3"
			// with a dot.
			NGUIUtility.SetLabelText( "VIP " + PlayerInfo.GetInstance().GetVipLevel(), vipText);
            playerInfoVipText.text = "VIP." + PlayerInfo.GetInstance().GetVipLevel();
			lastVIP_ = PlayerInfo.GetInstance().GetVipLevel();
		}

		
		if (PlayerInfo.GetInstance().GetUserName() != lasetName_) 
		{
			// Both name widgets are drawn through CSNameIconHelper with the current nobility
			// level. ShowNobility redraws them as well when only the nobility changes.
			CSNameIconHelper.GetInstance().SetName(PlayerInfo.GetInstance().GetUserName(), PlayerInfo.GetInstance().GetNobilityLevel(), playerNameText, false);
            CSNameIconHelper.GetInstance().SetName(PlayerInfo.GetInstance().GetUserName(), PlayerInfo.GetInstance().GetNobilityLevel(), playerInfoNameText, false);
			lasetName_ = PlayerInfo.GetInstance().GetUserName();
		}

		if(PlayerInfo.GetInstance().GetIcon() != lastIcon_)
		{
			NGUIUtility.SetSprite(GlobalConfig.GetPhotoNameById(PlayerInfo.GetInstance().GetIcon()), playerImage);
			
			lastIcon_ = PlayerInfo.GetInstance().GetIcon();
		}

        //seconds format
		if(GameManager.GetInstance().GetCurrentTime() < PlayerInfo.GetInstance().GetShiledTime())
		{
			// Remaining shield seconds, always positive inside this branch because the current
			// time is below the shield end.
			long leftTime = PlayerInfo.GetInstance().GetShiledTime() - GameManager.GetInstance().GetCurrentTime();
			
			// Total hours and minutes are shown, so days fold into hours: 90061 seconds left
			// (1d 1h 1m 1s) reads "25:01".
			System.TimeSpan sptime = System.TimeSpan.FromSeconds(leftTime);
			string shieldTimeStr = string.Format(SHIELD_TIME_FORMAT, (int)sptime.TotalHours, sptime.Minutes);
			
			// The localized text fetched here is prepended to the HH:MM countdown. This label has
			// no cache, so it is rewritten every frame while the shield lasts.
			string hourStr = LanguageManager.GetInstance().GetText("light_tip_fame_name") +  shieldTimeStr;
			
			NGUIUtility.SetLabelText(hourStr, shieldTimeTrans);
			
		}
		else
		{
			// Once the shield end is reached or passed, the label is set to a single space on
			// every frame.
			string hourStr = " ";
			NGUIUtility.SetLabelText(hourStr, shieldTimeTrans);
		}

        // A change in either count triggers a redraw. The text is builder count minus building
        // count, over builder count: GetBuilderNum 3 and GetBuildingCount 1 show 2/3.
        if(lastBuildingCount_ != PlayerInfo.GetInstance().GetBuildingCount() ||
            lastBuildingMaxCount_ != PlayerInfo.GetInstance().GetBuilderNum())
        {
            lastBuildingCount_ = PlayerInfo.GetInstance().GetBuildingCount();
            lastBuildingMaxCount_ = PlayerInfo.GetInstance().GetBuilderNum();
            NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetBuilderNum() - PlayerInfo.GetInstance().GetBuildingCount() 
                + "/" + System.Convert.ToString(PlayerInfo.GetInstance().GetBuilderNum()), workerText);

            playerInfoBuildText.text = PlayerInfo.GetInstance().GetBuilderNum() - PlayerInfo.GetInstance().GetBuildingCount()
                + "/" + System.Convert.ToString(PlayerInfo.GetInstance().GetBuilderNum());


            // The add-on label is emptied, then buildSequence is refreshed against the new texts.
            playerInfoBuildAddText.text = string.Empty;
            buildSequence.Refresh();
        }

        // These three run every frame and each keeps its own change check on its caches.
        ShowNobility();
        ShowPhysicalPower();
        ShowLevelExp();
	}



    public void ShowNobility()
    {
        // Runs only when the nobility level differs from the cache. The rank name and colour come
        // from the NobilityInfo for that level.
        if (lastNobility_ != PlayerInfo.GetInstance().GetNobilityLevel())
        {
            lastNobility_ = PlayerInfo.GetInstance().GetNobilityLevel();

            NobilityInfo info = NobilityManager.GetInstance().Get(PlayerInfo.GetInstance().GetNobilityLevel());
            // Bar and panel both get the localized rank name, tinted with the colour ColorsFactory
            // returns for info.GetLevel().
            NGUIUtility.SetLabelText(info.GetLocalName(), nobilityTrans);
            NGUIUtility.SetWidgetColor(ColorsFactory.GetInstance().GetNobilityColor(info.GetLevel()), nobilityTrans);
            
            // Names are redrawn here because SetName receives the nobility level, which the name
            // block in Update passes only when the name itself changes.
            CSNameIconHelper.GetInstance().SetName(PlayerInfo.GetInstance().GetUserName(), PlayerInfo.GetInstance().GetNobilityLevel(), playerNameText, false);
            
               
            playerInfoNobilityText.text = info.GetLocalName();
            playerInfoNobilityText.color = ColorsFactory.GetInstance().GetNobilityColor(info.GetLevel());

            CSNameIconHelper.GetInstance().SetName(PlayerInfo.GetInstance().GetUserName(), PlayerInfo.GetInstance().GetNobilityLevel(), playerInfoNameText, false);
        }
    }



    public void ShowPhysicalPower()
    {
        // The early return leaves the labels, the sequence and the slider untouched while power is
        // unchanged.
        if (lastPhysicalPower_ == PlayerInfo.GetInstance().GetPhysicalPower())
        {
            return;
        }

        //powerText
        lastPhysicalPower_ = PlayerInfo.GetInstance().GetPhysicalPower();


        // Power above the maximum uses PASS_POWER_FORMAT; equal or below shows plain value/max,
        // e.g. 40/100. The slider after the branches is 0 when power is 0 or less, otherwise
        // power/max. So 40 of 100 gives 0.4, and power above the maximum gives a value above 1.
        if (PlayerInfo.GetInstance().GetPhysicalPower() > PlayerInfo.GetInstance().GetMaxPhysicalPower())
        {
            NGUIUtility.SetLabelText(string.Format(PASS_POWER_FORMAT, PlayerInfo.GetInstance().GetPhysicalPower(), PlayerInfo.GetInstance().GetMaxPhysicalPower()), powerText);

            playerInfoEngText.text = string.Format(PASS_POWER_FORMAT, PlayerInfo.GetInstance().GetPhysicalPower(), PlayerInfo.GetInstance().GetMaxPhysicalPower());
            playerInfoEngAddText.text = string.Empty;
            engSequence.Refresh();
        }
        else
        {

            NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetPhysicalPower()
                + "/" + System.Convert.ToString(PlayerInfo.GetInstance().GetMaxPhysicalPower()), powerText);

            playerInfoEngText.text = PlayerInfo.GetInstance().GetPhysicalPower()
                + "/" + System.Convert.ToString(PlayerInfo.GetInstance().GetMaxPhysicalPower());

            playerInfoEngAddText.text = string.Empty;
            engSequence.Refresh();
        }
        

        //physical Power progress
        powerProgress.sliderValue = PlayerInfo.GetInstance().GetPhysicalPower() <= 0 ? 0 :
            System.Convert.ToSingle(PlayerInfo.GetInstance().GetPhysicalPower()) / System.Convert.ToSingle(PlayerInfo.GetInstance().GetMaxPhysicalPower());

    }

    public void ShowLevelExp()
    {
        // Level and experience are cached separately, so a level change alone redraws only the
        // level text.
        if (lastLevel_ != PlayerInfo.GetInstance().GetLevel()) 
		{
			lastLevel_ = PlayerInfo.GetInstance().GetLevel();

            NGUIUtility.SetLabelText(System.Convert.ToString(PlayerInfo.GetInstance().GetLevel()), levelText);
            playerInfoLevelText.text = System.Convert.ToString(PlayerInfo.GetInstance().GetLevel());
		}

		if( lastExp_ != PlayerInfo.GetInstance().GetExp())
		{

			lastExp_ = PlayerInfo.GetInstance().GetExp();

			// A next-level threshold of 0 or less is treated as the cap: both texts read Max/Max
			// and the slider is set to 0.
			if(PlayerInfo.GetInstance().GetNextExp() <= 0)
			{
				NGUIUtility.SetLabelText("Max/Max", expText);
                playerInfoExpText.text = "Max/Max";
				
			}
			else
			{
				// The text shows total exp over the next threshold, while the slider below
				// measures progress within the current level.
				NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetExp() 
				                         + "/" + System.Convert.ToString(PlayerInfo.GetInstance().GetNextExp()), expText);

                playerInfoExpText.text = PlayerInfo.GetInstance().GetExp()
                                         + "/" + System.Convert.ToString(PlayerInfo.GetInstance().GetNextExp());

			}

			// Progress is (exp - prev) / (next - prev). With prev 100, next 300 and exp 200 it
			// gives 0.5, while the text reads 200/300.
			expProgress.sliderValue = PlayerInfo.GetInstance().GetNextExp() <= 0 ? 0 :
				System.Convert.ToSingle(PlayerInfo.GetInstance().GetExp() - PlayerInfo.GetInstance().GetPrevExp())/ 
					System.Convert.ToSingle(PlayerInfo.GetInstance().GetNextExp() - PlayerInfo.GetInstance().GetPrevExp());
		}
    }


    public IEnumerator FinalLoadInit()
    {
        // Runs one second after Start. The post-load call comes before the unused-asset unload.
        yield return new WaitForSeconds(1);

        GameManager.GetInstance().ShipScenePostLoad();

        UIManager.GetInstance().UnloadUnusedAssets();
    }
}
