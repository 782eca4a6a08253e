/*
 * Fills a character info panel from an AbilityInfo: name, star, icon and level through the shared
 * helpers, then skill icons and eight attribute captions with their values. CreateFromJson stores
 * the info and the isSailor flag, which the name and icon helpers receive, and redraws everything
 * at once. The HP, armor, motion and attack labels must be assigned; the dodge, hit, crit and
 * tenacity labels are optional and skipped when null.
 */
using UnityEngine;

[System.Serializable]
public class UserInfoTransContent : BaseUserInfoTransContent
{
    /// <summary>
    /// Turns a caption into its colon form, e.g. "HP" becomes "HP:".
    /// </summary>
    protected const string LABEL_FORMAT = "{0}:";

    public Transform iconTrans;
    public Transform levelTrans;
    public Transform nameTrans;
    public Transform[] skillsTrans;

    public UILabel hpLabel, hpText;
    public UILabel armorLabel, armorText;
    public UILabel motionLabel, motionText;
    public UILabel attackLabel, attackText;
    public UILabel dodgeLabel, dodgeTxt_;
    public UILabel hitLabel, hitTxt_;
    public UILabel critLabel, critTxt_;
    public UILabel tenacityLabel, tenacityTxt_;

    public int iconTest;

    private bool isSailor_;
    private AbilityInfo userAbilityInfo_;

    private const string ATLAS_SAILOR_ICON = "Atlas/SailorIconAtlas";
    private const string ATLAS_PLAYER_ICON = "Atlas/PlayerIconAtlas";

    public UserInfoTransContent()
    {
    }

    public void CreateFromPlayerInfo()
    {
    }

    public override void CreateFromJson(AbilityInfo userAbilityInfo)
    {
        // The single-argument form treats the info as not a sailor.
        CreateFromJson(userAbilityInfo, false);
    }

    public override void CreateFromJson(AbilityInfo userAbilityInfo, bool isSailor)
    {
        userAbilityInfo_ = userAbilityInfo;
        isSailor_ = isSailor;
        RefreshUI();
    }

    private void RefreshUI()
    {
        hpLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hp"));
        armorLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_armor"));
        motionLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_motion"));
        attackLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_attack"));

        Debug.Log("username:" + userAbilityInfo_.GetName());
        GUIHelpManager.GetInstance().SetName(userAbilityInfo_.GetName(), userAbilityInfo_.GetStar(), nameTrans, isSailor_);
        GUIHelpManager.GetInstance().SetIcon(userAbilityInfo_.GetIcon(), iconTrans, isSailor_);
        NGUIUtility.SetLabelText(userAbilityInfo_.GetLevel().ToString(), levelTrans);

        // Skill slots are filled in order; skills beyond the slot count are dropped, and unused
        // slots keep their sprite. Example: 3 slots and 5 skills fill slots 0 to 2.
        if (skillsTrans != null && skillsTrans.Length != 0)
        {
            int skillIndex = 0;
            foreach (SkillPair skillPair in userAbilityInfo_.GetSkills())
            {
                if (skillIndex >= skillsTrans.Length)
                {
                    break;
                }
                NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(skillPair.id_), skillsTrans[skillIndex], true);
                skillIndex++;
            }
        }



        hpText.text = userAbilityInfo_.GetHp().ToString();
        armorText.text = userAbilityInfo_.GetArmor().ToString();
        motionText.text = userAbilityInfo_.GetMotion().ToString();
        attackText.text = userAbilityInfo_.GetAttack().ToString();

        // dodgeType is reused for all four optional captions.
        string dodgeType = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_dodge"));
        TestAndAssign(dodgeLabel, dodgeType);

        dodgeType = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_tenacity"));
        TestAndAssign(tenacityLabel, dodgeType);

        dodgeType = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_crit"));
        TestAndAssign(critLabel, dodgeType);

        dodgeType = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hit"));
        TestAndAssign(hitLabel, dodgeType);

        TestAndAssign(dodgeTxt_, userAbilityInfo_.GetDodge().ToString());
        TestAndAssign(hitTxt_, userAbilityInfo_.GetHit().ToString());
        TestAndAssign(critTxt_, userAbilityInfo_.GetCritical().ToString());
        TestAndAssign(tenacityTxt_, userAbilityInfo_.GetTenacity().ToString());
    }

    /// <summary>
    /// Unassigned labels are skipped so optional rows can be left out of the prefab.
    /// </summary>
    private void TestAndAssign(UILabel trans, string value)
    {
        if (trans == null)
        {
            return;
        }
        trans.text = value.ToString();
    }
}
