/*
 * Builds a popup panel showing one society lord's details. Create loads and instantiates the panel
 * prefab from Resources and then runs Init. Init writes the localized captions, measures the
 * skill-grid spacing from three sample objects and hides them, then calls RefreshUI. RefreshUI
 * copies the stats from the stored SocietyLordInfo into the value labels and spawns one
 * SocietyMemberSkillsContent cell for each skill whose id is nonzero.
 */
using UnityEngine;

internal class SocietyMemberDetailController : UIComponent
{
	private static string GUI_PATH = "Society/SocietyMemberDetailPanel";

	public UILabel nameLabel;
	public Transform nameTran;
	public UILabel levelLabel;
	public UILabel levelText;
	public UILabel vipLabel;
	public UILabel vipText;
	public UILabel fameLabel;
	public UILabel fameText;
	public UILabel hpLabel;
	public UILabel hpText;
	public UILabel armorLabel;
	public UILabel armorText;
	public UILabel motionLabel;
	public UILabel motionText;
	public UILabel attackLabel;
	public UILabel attackText;
	public UILabel hitLabel;
	public UILabel hitText;
	public UILabel dodgeLabel;
	public UILabel dodgeText;
	public UILabel criLabel;
	public UILabel criText;
	public UILabel tenacityLabel;
	public UILabel tenacityText;
	public UILabel skillLabel;

	public GameObject[] skillsTrans;
    public GameObject skillPreObj_;
	public GameObject skillSample1_;
	public GameObject skillSample2_;
	public GameObject skillSample3_;
	private float skillInterval_;
	private float skillIntervalY_;

	/// <summary>
	/// Adds a trailing colon to each localized caption; for example, a caption "Level" becomes
	/// "Level:".
	/// </summary>
	protected static string LABEL_FORMAT = "{0}:";

	private SocietyLordInfo ability_;

	/// <summary>
	/// Init runs before the component is returned, so a caller receives a panel that is already
	/// filled in.
	/// </summary>
	public static SocietyMemberDetailController Create(SocietyLordInfo ability)
	{
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		SocietyMemberDetailController comp = go.GetComponent<SocietyMemberDetailController>();
		comp.Init(ability);
		return comp;
	}

	private void Init(SocietyLordInfo ability)
	{
		ability_ = ability;
		nameLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("society_light_member_name"));
		levelLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("society_light_member_level"));
		vipLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("society_light_member_vip"));
		fameLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("society_light_member_fame"));
		skillLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("society_light_member_skill"));
		hpLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hp"));
		armorLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_armor"));
		motionLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_motion"));
		attackLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_attack"));
		hitLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hit"));
		dodgeLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_dodge"));
		criLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_crit"));
		tenacityLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_tenacity"));

		// Column spacing is the x distance from sample1 to sample2, and row spacing is the y
		// distance from sample1 to sample3. The three samples must therefore be laid out in the
		// prefab as a first cell, its right neighbour and the cell below it.
		skillInterval_ = skillSample2_.transform.localPosition.x - skillSample1_.transform.localPosition.x;
		skillIntervalY_ = skillSample3_.transform.localPosition.y - skillSample1_.transform.localPosition.y;
        // The samples are hidden once they have been measured; each spawned cell copies sample1's
        // parent, scale and position and then activates itself.
        skillSample3_.SetActive(false);
        skillSample2_.SetActive(false);
        skillSample1_.SetActive(false);
		RefreshUI();
	}

	private void RefreshUI()
	{
		GUIHelpManager.GetInstance().SetName(ability_.GetName(), ability_.GetStar(), nameTran, false);
		levelText.text = ability_.GetLevel().ToString();
		vipText.text = ability_.GetVip().ToString();
		fameText.text = ability_.GetSocietyFame().ToString();
		hpText.text = ability_.GetHp().ToString();
		armorText.text = ability_.GetArmor().ToString();
		motionText.text = ability_.GetMotion().ToString();
		attackText.text = ability_.GetAttack().ToString();
		hitText.text = ability_.GetHit().ToString();
		dodgeText.text = ability_.GetDodge().ToString();
		criText.text = ability_.GetCritical().ToString();
		tenacityText.text = ability_.GetTenacity().ToString();

		SkillPair[] skillPairs = ability_.GetSkills();
		// Six slots give a grid three columns wide: count / 2 = 3.
		int count = 6;

        if (skillsTrans != null && skillPairs != null)
        {
            for (int i = 0; i < skillPairs.Length; i++)
            {
                // A skipped id of 0 still uses up its index i, so every later skill keeps the grid
                // slot given by its position in the array.
                if (skillPairs[i].id_ != 0)
                {
                    // Slot i sits in column i % 3 and row i / 3. For example, i = 4 lands in
                    // column 1 and row 1, which gives an offset of (skillInterval_,
                    // skillIntervalY_) from sample1.
                    SocietyMemberSkillsContent.Create(
                        skillPreObj_, skillSample1_, gameObject, skillInterval_ * (i % (count / 2)), skillIntervalY_ * (i / (count / 2)), skillPairs[i].id_, skillPairs[i].level_);
                }
            }
        }
	}

	/// <summary>
	/// Closes the panel through the End method inherited from UIComponent.
	/// </summary>
	private void OnClose(GameObject target)
	{
		End();
	}
}
