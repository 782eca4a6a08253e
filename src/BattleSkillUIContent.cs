/*
 * Instantiates a skill slot next to a sample widget, offset by curX and curY in the sample's local
 * space. It fills the slot's icon and level label, points its button message at target and then
 * activates it.
 */
using UnityEngine;

public class BattleSkillUIContent : MonoBehaviour
{
	public Transform iconTrans_;
	public Transform levelTrans_;
	
	public static BattleSkillUIContent Create(GameObject uiObj, GameObject sample, GameObject target, int curX, int curY, int skillId, int level)
	{
		GameObject content = GameObject.Instantiate(uiObj) as GameObject;

		// Parent and scale come from the sample so the offset applies in the same space: a sample
		// at (10,20) with curX 100 and curY -40 lands at (110,-20).
		content.transform.parent = sample.transform.parent;
		content.transform.localScale = sample.transform.localScale;
		Vector3 localPos = sample.transform.localPosition;
		localPos.x += curX;
		localPos.y += curY;
		content.transform.localPosition = localPos;

		BattleSkillUIContent contentBehaviour = content.GetComponent<BattleSkillUIContent>();
		contentBehaviour.CreateUI(skillId, level, target);
		content.SetActive(true);
		return contentBehaviour;
	}
	
	public void CreateUI(int skillId, int level, GameObject target)
	{
		// Icon and level are each optional; a missing transform is skipped.
		if (iconTrans_ != null)
		{
			NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(skillId), iconTrans_);
		}
		if (levelTrans_ != null)
		{
			NGUIUtility.SetLabelText(level.ToString(), levelTrans_);
		}

		// Clicks on the slot are sent to target when the slot has a UIButtonMessage.
		UIButtonMessage uiButtonMessage = transform.GetComponent<UIButtonMessage>();
		if(null != uiButtonMessage)
		{
			uiButtonMessage.target = target;
		}
	}
}
