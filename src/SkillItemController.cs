/*
 * Draws one skill slot from a SkillPair: it shows the icon, dims it to 0.3 alpha for ID 0, and
 * writes the level text, hiding the label when the level is 0.
 */
using UnityEngine;

public class SkillItemController : MonoBehaviour
{
	public Transform iconTrans;
	
	public UILabel levelLabel;
	
	
	
	public void Refresh(SkillPair skillPair)
	{
		NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(skillPair.id_), iconTrans, false);
		UISprite iconSprite = iconTrans.GetComponent<UISprite>();
		if(skillPair.id_ == 0)
		{
			iconSprite.alpha = 0.3f;
		}else{
			iconSprite.alpha = 1f;
		}
		
		if(skillPair.level_ == 0){
			levelLabel.gameObject.SetActive(false);
		}
		
		levelLabel.text = skillPair.level_.ToString();
	}
}
