/*
 * Spawns one skill cell in a grid. Create clones the cell prefab and gives it the sample's parent,
 * scale and position, shifted by curX and curY. It then sets the skill icon and level text and
 * activates the clone.
 */
using UnityEngine;

public class SocietyMemberSkillsContent : MonoBehaviour
{
    public Transform iconTrans_;
    public Transform levelTrans_;

    public static SocietyMemberSkillsContent Create(GameObject uiObj, GameObject sample, GameObject target, float curX, float curY, int skillId, int level)
    {
        GameObject idiom = (GameObject)GameObject.Instantiate(uiObj);
        idiom.transform.parent = sample.transform.parent;
        idiom.transform.localScale = sample.transform.localScale;
        idiom.transform.localPosition = sample.transform.localPosition;
        // The offsets are added to the sample's position. For example, a sample at (10, 20) with
        // curX 50 and curY -40 puts the cell at (60, -20).
        Vector3 pos = idiom.transform.localPosition;
        pos.x = pos.x + curX;
        idiom.transform.localPosition = pos;
        pos = idiom.transform.localPosition;
        pos.y = pos.y + curY;
        idiom.transform.localPosition = pos;

        SocietyMemberSkillsContent content = idiom.GetComponent<SocietyMemberSkillsContent>();
        content.CreateUI(skillId, level, target);
        idiom.SetActive(true);
        return content;
    }

    private void CreateUI(int skillId, int level, GameObject target)
    {
        if (iconTrans_ != null)
        {
            NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(skillId), iconTrans_);
        }

        if (levelTrans_ != null)
        {
            // A level of 0 leaves the level label blank instead of showing "0".
            if (level == 0)
            {
                NGUIUtility.SetLabelText(string.Empty, levelTrans_);
            }
            else
            {
                NGUIUtility.SetLabelText(level.ToString(), levelTrans_);
            }
        }
    }
}
