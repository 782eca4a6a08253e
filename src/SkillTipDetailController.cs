/*
 * Shows a skill detail panel built as rows in a UITable. Create instantiates the prefab and calls
 * Init. Init adds a name and level header, then one row per key in the skill's description JSON,
 * then a fixed closing row, and finally repositions the table. OnClose runs the optional close
 * callback before ending the component.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class SkillTipDetailController : UIComponent 
{
	public delegate void OnCloseCallback();
	/// <summary>
	/// Matches braced word placeholders with optional trailing "%" signs, such as "{dmg}" or
	/// "{rate%}".
	/// </summary>
	public static string DESC_VARIABLE_REGEX = "\\{\\w+\\%*\\}";
	private const string GUI_PATH = "GUI/Skill/SkillTipDetailPanel";
	public UITable uiTable;
    
    private OnCloseCallback closeCallback_;
	
    public static SkillTipDetailController Create(SkillInfo skill)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		SkillTipDetailController controller = obj.GetComponent<SkillTipDetailController>();
		controller.Init(skill);
		return controller;
	}


	public void Init(SkillInfo skill)
	{	
        SkillDetailItemController.Create(LanguageManager.GetInstance().GetText("dialog_label_skill_tip_label"), string.Format(LanguageManager.GetInstance().GetText("dialog_label_skill_tip_name"), LanguageManager.GetInstance().GetText(skill.GetName()), skill.GetLevel()), uiTable.gameObject);
        // Each match is passed to the SkillInfo that owns the property values, so the numbers come
        // from that skill's level data.
        MatchEvaluator evalutor = new MatchEvaluator(skill.ReplacePropValueDesc);
        var descJson = skill.GetDesc();
        foreach (var key in descJson.GetKeys())
        {            
            Regex regex = new Regex(DESC_VARIABLE_REGEX);
            // Each description value is a language key. It is localized first, and the
            // placeholders are substituted afterwards in the localized text.
            string destring = regex.Replace(LanguageManager.GetInstance().GetText(descJson.Get(key).GetString()), evalutor);
            // Removes two localized marker strings from the result after substitution.
            destring = destring.Replace(LanguageManager.GetInstance().GetText("none_variable_star1"), string.Empty);
            destring = destring.Replace(LanguageManager.GetInstance().GetText("none_variable_star2"), string.Empty);
            SkillDetailItemController.Create(LanguageManager.GetInstance().GetText(key), destring, uiTable.gameObject);
        }	
		
		
        SkillDetailItemController.Create(LanguageManager.GetInstance().GetText("dialog_label_skill_tip_desc_label"), LanguageManager.GetInstance().GetText("dialog_label_skill_tip_desc"), uiTable.gameObject);
        // Without Reposition, the rows created above would not be laid out in the table.
        uiTable.Reposition();		
	}
    
    public void SetCloseCallback( OnCloseCallback closeCallback )
    {
        closeCallback_ = closeCallback;
    }
    
	public void OnClose(GameObject target)
	{
        if(closeCallback_ != null)
        {
            closeCallback_();
        }
		End();
	}

}
