/*
 * Fills the artifact detail panel for one artifact and a selected orb. Refresh rebuilds the
 * manager's attribute cache, keeps the level row for that orb in CurLevelConfig_, and then takes
 * one of two branches. An owned artifact shows its stat totals, its level or max name and the
 * selected orb's progress. A locked one lists prerequisites, story and nobility requirements and
 * the unlock cost. The private helpers fill localized templates with artifact names and levels,
 * and ShowCurProValue reads the row Refresh stored, so it is valid only after Refresh.
 */
using MiniJson;
using UnityEngine;

public class ArtifactPropView : MonoBehaviour 
{
	/// <summary>
	/// Serves both as the artifact's top level and as the prerequisite level that switches the
	/// locked list to max or unlock wording.
	/// </summary>
	private const int MAX_LEVEL = 10;
	
	public UILabel nameLevelTxt;
	
	public LanguageArtifactTextPair artifactAttrLabel;
	public LanguageArtifactTextPair artifactDescLabel;
	public LanguageArtifactTextPair artifactUnlockLabel;
	
	public LanguagePropTextPair hpLabel;
	
	public UILabel hpTxt;
	public CurrencyAnimEffect hpAnimEffect;
	
	public LanguagePropTextPair attackLabel;
	
	public UILabel attackTxt;
	public CurrencyAnimEffect attackAnimEffect;
	
	public LanguagePropTextPair armorLabel;
	
	public UILabel armorTxt;
	public CurrencyAnimEffect armorAnimEffect;
	
	public LanguagePropTextPair hitLabel;
	
	public UILabel hitTxt;
	public CurrencyAnimEffect hitAnimEffect;
	
	public LanguagePropTextPair dodgeLabel;
	
	public UILabel dodgeTxt;
	public CurrencyAnimEffect dodgeAnimEffect;
	
	public LanguagePropTextPair critLabel;
	public UILabel critTxt;
	public CurrencyAnimEffect critAnimEffect;
	
	public LanguagePropTextPair tenacityLabel;
	public UILabel tenacityTxt;
	public CurrencyAnimEffect tenacityAnimEffect;
	
	public UILabel descLabel;
	public UILabel knapsackLabel;
	
	public UILabel fullTxt;
	public UILabel curProTxt;
	
	public UILabel lockCostLabel;
	
	public UILabel artifactName;
	
	public GameObject attrObj;
	public GameObject unlockObj;
	public GameObject curProObj;
	
	/// <summary>
	/// Pieces joined into label text; prefix_ marks stat values as gains.
	/// </summary>
	private string prefix_ = "+";
	private string nullstring_ = string.Empty;
	private string colon_ = ":";
	private string Lparentheses_ = "(";
	private string Rparentheses_ = ")";
	private string space = "       ";
	
	/// <summary>
	/// Level row for the orb passed to the last Refresh.
	/// </summary>
	private ArtifactLevelConfig CurLevelConfig_;
	
	private ArtifactInfo curArtifactInfo_;
	
	
	public void Awake()
	{
		// Awake runs once per component, so each stat label gets colon_ here once rather than on
		// every Refresh.
		artifactDescLabel.Refresh();
		
		hpLabel.AddStr(colon_);
        attackLabel.AddStr(colon_);
        armorLabel.AddStr(colon_);
        hitLabel.AddStr(colon_);
        dodgeLabel.AddStr(colon_);
        critLabel.AddStr(colon_);
        tenacityLabel.AddStr(colon_);
	}
	
	public void Refresh(ArtifactInfo info, int ballId)
	{
		// Rebuilt before reading attributes so the stats reflect current exp.
		ArtifactManager.GetInstance().SetArtifactAttributeInfo();
		CurLevelConfig_ = ArtifactManager.GetInstance().
			GetArtifactLevelConfig(info, ballId);
		
		descLabel.text = LanguageManager.GetInstance().
			GetText(GlobalConfig.GetArtifactDesc(info.GetId()));
		
		artifactName.text = LanguageManager.GetInstance()
			.GetText(LanguageArtifactKey.artifact_name.ToString());
		
		if(ArtifactManager.GetInstance().IsArtifactUnlock(info.GetId())) {
			attrObj.SetActive(true);
			unlockObj.SetActive(false);
            artifactAttrLabel.Refresh();
			
			// The color index follows the level through GetColor; for example, level 5 gives index
			// 3.
			nameLevelTxt.color = ColorsFactory.GetInstance()
				.sailorQualityColors[info.GetColor(info.GetLevel())];

			// Max means level 10 or more with all seven orbs at level 10 reaching the threshold;
			// the progress area is hidden then.
			if(IsArtifactMax(info,ballId)) {
				curProObj.SetActive(false);
				nameLevelTxt.text = GetArtifactNameWithMax(info.GetId());
			} else {
				curProObj.SetActive(true);
				nameLevelTxt.text = GetArtifactNameWithLevel(info.GetId(), info.GetLevel());
			}
			
			ArtifactAttributeInfo attri = ArtifactManager.GetInstance().GetArtifactAttributeInfo(info);
			if(attri != null) {
				attackTxt.text = prefix_ + attri.GetAttack();
				armorTxt.text = prefix_ + attri.GetArmor();
				hpTxt.text = prefix_ + attri.GetHp();
				hitTxt.text = prefix_ + attri.GetHit();
				dodgeTxt.text = prefix_ + attri.GetDodge();
				critTxt.text = prefix_ +attri.GetCritical();
				tenacityTxt.text = prefix_ + attri.GetTenacity();
			}
			// An unfinished orb shows the gain of its row. A finished one shows the filled text,
			// with ballId itself used as the property index.
			if(info.GetExpByBallId(ballId, info.GetLevel()) < CurLevelConfig_.GetExp()) {
				ShowCurProValue(ballId);
			} else {
				string currentPro = LanguageManager.GetInstance().
				GetText(LanguageArtifactKey.artifact_fulled.ToString());
				string curproName = ArtifactManager.GetInstance().GetCurPropertyName(ballId);
				currentPro = string.Format(currentPro, curproName);
				curProTxt.text = currentPro;
			}
		} else {
			attrObj.SetActive(false);
			unlockObj.SetActive(true);
			artifactUnlockLabel.Refresh();
			// Locked artifacts use color index 0.
			nameLevelTxt.color = ColorsFactory.GetInstance().sailorQualityColors[0];
			nameLevelTxt.text = GetArtifactName(info);
			// Cleared because the loop below appends one line per requirement.
			if(knapsackLabel.text != null) {
				knapsackLabel.text = nullstring_;
			}
			curProObj.SetActive(false);
			ArtifactConfig fatherConfig = ArtifactManager.GetInstance().
				GetArtifactConfig(info.GetId());
			foreach(KnapsackArt son in fatherConfig.GetKnapsackAir()) {
				// Scans the full list, so a prerequisite that is not owned still matches its
				// level-1 placeholder.
				foreach(ArtifactInfo sonInfo in ArtifactManager.GetInstance().GetAllArtifactInfo()){
					if(son.type == sonInfo.GetId()) {
						// Below the max level, the line shows whether the required level is
						// reached. At the max level it shows max wording until the prerequisite is
						// maxed, then unlock wording.
						if(son.level < MAX_LEVEL) {
							if(sonInfo.GetLevel() < son.level) {
								knapsackLabel.text += GetArtifactNameWithLevel(son.type, son.level) + '\n';
							} else {
								knapsackLabel.text += GetArtifactNameWithLevelFull(son.type, son.level) + '\n';
							}
						} else {
							if(!IsArtifactMax(sonInfo,ballId)) {
								knapsackLabel.text += GetArtifactNameWithMax(son.type) + '\n';
							} else {
								knapsackLabel.text += GetArtifactNameByIsUnlock(son.type) + '\n';
							}			
						}
					}
				}
			}
			if(fatherConfig.GetStory() != 0)
			{
				string story;
				// The story id is divided by 100 with integer division before comparing; for
				// example, 305 counts as 3.
				if(PlayerInfo.GetInstance().GetStoryId() / 100 < fatherConfig.GetStory()) {
					story = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_story.ToString());
				} else {
					story = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_story_unlock.ToString());
				}
				story = string.Format(story, fatherConfig.GetStory());
				knapsackLabel.text += story + '\n';
			}
			
			if(fatherConfig.GetNeedNobility() != 0) {
				string nobility;
				// A reached nobility picks the unlocked wording, and the template then gets the
				// nobility's localized name.
				if(PlayerInfo.GetInstance().GetNobilityLevel() >= fatherConfig.GetNeedNobility()) {
					nobility = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_nobility_unlock.ToString());
				} else {
					nobility = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_nobility.ToString());
				}
				nobility = string.Format(nobility, 
					LanguageManager.GetInstance().GetText(GlobalConfig.GetArtifactNobility(fatherConfig.GetNeedNobility())));
				knapsackLabel.text += nobility + '\n';
			}
			
			
			string unlock = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_unlock.ToString());
			curProTxt.text = unlock;
			
			// The unlock price is shortened by CurrencyUtility before it goes into the button
			// text.
			string cost = CurrencyUtility.CutDownNum(fatherConfig.GetCurrency());
			string lock_cost = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_unlockBtn_desc.ToString());
			lock_cost = string.Format(lock_cost, cost);
			lockCostLabel.text = lock_cost;
			
		}
	} 
	#region text 显示
	
	public void AddCurrency(ArtifactLevelConfig olc,ArtifactLevelConfig nlc)
	{
		// Sets the name label from olc's artifact id and level.
		if(nameLevelTxt != null) {
			string txt = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_name_with_level.ToString());
			txt = string.Format(txt,
				LanguageManager.GetInstance().GetText(GlobalConfig.GetArtifactName(olc.GetId())),olc.GetLevel().ToString());
			nameLevelTxt.text = txt;
			// The color is indexed by the quality of the level, as in Refresh.
			foreach(ArtifactInfo artInfo in ArtifactManager.GetInstance().GetAllArtifactInfo()) {
				// GetAllArtifactInfo holds each id at most once, so at most one color is set, and
				// none if the id is unknown.
				if(artInfo.GetId() == olc.GetId()) {
					nameLevelTxt.color = ColorsFactory.GetInstance().sailorQualityColors[artInfo.GetColor(olc.GetLevel())];
				}
			}
		}
	}
	
	private string GetArtifactNameWithLevel(int id, int level)
	{
		// The template gets the localized name first and the level second; the level-full variant
		// below uses the same arguments.
		string txt = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_name_with_level.ToString());
		txt = string.Format(txt,
			LanguageManager.GetInstance().GetText(GlobalConfig.GetArtifactName(id)),level.ToString());
		return txt;
	}
	
	private string GetArtifactNameWithLevelFull(int id, int level)
	{
		string txt = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_name_level_full.ToString());
		txt = string.Format(txt,
			LanguageManager.GetInstance().GetText(GlobalConfig.GetArtifactName(id)),level.ToString());
		return txt;
	}
	
	private string GetArtifactNameByIsUnlock(int id)
	{
		string txt = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_name_with_unlock.ToString());
		txt = string.Format(txt,LanguageManager.GetInstance().GetText(GlobalConfig.GetArtifactName(id)));
		return txt;
	}
	
	private string GetArtifactNameWithMax(int id)
	{
		string txt = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_name_with_max.ToString());
		txt = string.Format(txt,
			LanguageManager.GetInstance().GetText(GlobalConfig.GetArtifactName(id)));
		return txt;
	}
	
	private string GetArtifactName(ArtifactInfo info)
	{
		// Gives the localized name only, with no level.
		string txt = LanguageManager.GetInstance().GetText(GlobalConfig.GetArtifactName(info.GetId()).ToString());
		return txt;
	}
	
	private void ShowCurProValue(int ballId)
	{
		string value = prefix_ + CurLevelConfig_.GetCurProValue().ToString();
		string currentPro = LanguageManager.GetInstance().
			GetText(LanguageArtifactKey.attifact_ball_full.ToString());
		
		string curproName = ArtifactManager.GetInstance().GetCurPropertyName(CurLevelConfig_.GetCurPro());
		// The template receives the property name twice and then the "+"-prefixed value.
		currentPro = string.Format(currentPro, curproName, curproName, value);
		curProTxt.text = currentPro;
	}
	#endregion
	public bool IsArtifactMax(ArtifactInfo info, int ballId)
	{
		// Levels below 10 are never max. The threshold comes from the row for ballId at the
		// current level, while exp is always read at level 10.
		if(info.GetLevel() < MAX_LEVEL) {
			return false;
		}
		ArtifactLevelConfig Lconfig = ArtifactManager.GetInstance().
			GetArtifactLevelConfig(info,ballId);
		// Example: level 10 with a threshold of 500 returns true only if all seven orbs hold 500
		// or more.
		for(int i = 1 ; i < 8 ;i ++) {
			if(info.GetExpByBallId(i,MAX_LEVEL) < Lconfig.GetExp()) {
				return false;
			}
		}
		return true;
	}
}
