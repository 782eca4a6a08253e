/*
 * Fills an NGUI stat panel from an AbilityInfo: the icon is shown, level, name and icon are
 * written, then eight stats each get a localized caption and a value scaled by a rate. The
 * one-argument RefreshContent passes a rate of 1. Every caption and stat goes through TestAssign,
 * so those transforms may be left unset, while the level, name and icon transforms are required.
 */
using System;
using UnityEngine;

[Serializable]
public class AbilityView{
	/// <summary>
	/// Appended to each localized caption, so a caption text such as "Attack" becomes "Attack: ".
	/// </summary>
	protected const string LABEL_FORMAT = "{0}: ";
	public Transform iconTrans;
	public Transform levelTrans;
	public Transform nameTrans;
	public Transform hpLabelTrans;
	public Transform hpTrans;

	//防御力/护甲
	public Transform armorLabelTrans;
	public Transform armorTrans;
	public Transform motionLabelTrans;
	public Transform motionTrans;
	public Transform attackLabelTrans;
	public Transform attackTrans;
	//命中
	public Transform hitLabelTrans;
	public Transform hitTrans;
	public Transform tenacityLabelTrans;
	public Transform tenacityTrans;
	public Transform dodgeLabelTrans;
	public Transform dodgeTrans;
	public Transform criticalLabelTrans;
	public Transform criticleTrans;

	public virtual void RefreshContent(AbilityInfo abilityInfo){
	    RefreshContent(abilityInfo, 1f);
	}

	/// <summary>
	/// Each stat is multiplied by addRate and passed to Convert.ToInt32, which rounds to the
	/// nearest integer with ties going to the even one: hp 1000 at rate 1.25 shows 1250, 3 at 0.5
	/// (1.5) shows 2, and 5 at 0.5 (2.5) also shows 2.
	/// </summary>
	public virtual void RefreshContent(AbilityInfo abilityInfo, float addRate){
		// The icon is reactivated on every refresh, so a view whose icon was hidden elsewhere
		// shows it again.
		iconTrans.gameObject.SetActive(true);

		NGUIUtility.SetLabelText(abilityInfo.GetLevel().ToString(), levelTrans);

		CSNameIconHelper helper = new CSNameIconHelper();
		helper.SetName(abilityInfo.GetName(), abilityInfo.GetStar(), nameTrans, false);
		helper.SetIcon(abilityInfo.GetIcon(), iconTrans, false);
		TestAssign(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hp")), hpLabelTrans);
		TestAssign(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_armor")), armorLabelTrans);
		TestAssign(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_motion")), motionLabelTrans);
		TestAssign(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_attack")), attackLabelTrans);

		TestAssign(Convert.ToInt32(abilityInfo.GetHp() * addRate).ToString(), hpTrans);
		TestAssign(Convert.ToInt32(abilityInfo.GetArmor() * addRate).ToString(), armorTrans);
		TestAssign(Convert.ToInt32(abilityInfo.GetMotion() * addRate).ToString(), motionTrans);
		TestAssign(Convert.ToInt32(abilityInfo.GetAttack() * addRate).ToString(), attackTrans);

		TestAssign(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hit")), hitLabelTrans);
		TestAssign(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_dodge")), dodgeLabelTrans);
		TestAssign(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_crit")),	criticalLabelTrans);
		TestAssign(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_tenacity")), tenacityLabelTrans);

		TestAssign(Convert.ToInt32(abilityInfo.GetHit() * addRate).ToString(), hitTrans);
		TestAssign(Convert.ToInt32(abilityInfo.GetTenacity() * addRate).ToString(), tenacityTrans);
		TestAssign(Convert.ToInt32(abilityInfo.GetDodge() * addRate).ToString(), dodgeTrans);
		TestAssign(Convert.ToInt32(abilityInfo.GetCritical() * addRate).ToString(), criticleTrans);
	}

	/// <summary>
	/// Null transforms are skipped silently, so a view prefab can omit any caption or stat it
	/// doesn't display.
	/// </summary>
	private void TestAssign(string text, Transform trans){
	    if(trans != null){
		NGUIUtility.SetLabelText(text, trans);
	    }
	}
}
