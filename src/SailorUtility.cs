/*
 * Static helpers that fill a sailor prefab from a SailorInfo by looking up named child transforms.
 * Assemble delegates all drawing to the SailorDetailController on the SailorDetail child, while
 * AssembleItem writes each field into a child's Value label or sprite.
 */
using UnityEngine;
using MiniJson;

public class SailorUtility
{
    
    static public void Assemble(Transform transform, SailorInfo sailor)
    {
		// FindChild returns null when SailorDetail is missing, so the next line would throw; every
		// prefab passed here needs that child.
		Transform trans = transform.FindChild("SailorDetail");
		SailorDetailController detailController = trans.gameObject.GetComponent<SailorDetailController>(); 
		detailController.Init(sailor);
    }
	
	static public void AssembleItem(Transform transform, SailorInfo sailor)
	{
		Transform trans = transform.FindChild("Name").FindChild("Value");
        NGUIUtility.SetLabelText(sailor.GetLocalName(), trans);

        GameObject nameObj = trans.gameObject;
        UILabel nameLabel = nameObj.GetComponent<UILabel>();
        nameLabel.color = ColorsFactory.GetInstance().sailorQualityColors[sailor.GetStar()];

        NGUIUtility.SetSprite(sailor.GetIconImage(), transform.FindChild("Icon").FindChild("Value"));

        // From here each section is optional: a missing Military, Business, DreamWork, Skill,
        // CurrentWork or Coin child is skipped, whereas Name and Icon above are required.
        trans = transform.FindChild("Military");
        if(trans != null){
            NGUIUtility.SetLabelText(sailor.GetMilitary() + string.Empty, trans.FindChild("Value"));
        }
        trans = transform.FindChild("Business");
        if(trans != null){
            NGUIUtility.SetLabelText(sailor.GetBusiness() + string.Empty, trans.FindChild("Value"));
        }
        trans = transform.FindChild("DreamWork");
        if(trans != null){
            NGUIUtility.SetLabelText(sailor.GetDreamWorkText(), trans.FindChild("Value"));
        }
        
        Transform skilltrans = transform.FindChild("Skill");
        if(skilltrans != null)
            NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(sailor.GetSkillId()), skilltrans.FindChild("Value"));
        
        trans = transform.FindChild("CurrentWork");
        if(trans != null){
			string lable = sailor.GetCurrentWorkText();
			NGUIUtility.SetLabelText(lable, trans.FindChild("Value"));
        }
        Transform trans2 = transform.FindChild("Coin");
        if(trans2 != null)
        {
            NGUIUtility.SetLabelText(sailor.GetCostCoin().ToString(), trans2.FindChild("Value"));
        }
	}
}
