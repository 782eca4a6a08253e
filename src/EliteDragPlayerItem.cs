/*
 * Builds the floating copy of a unit that ElitePlayerItem moves under the finger while dragging.
 * It fills the name, star, icon and level from an AbilityInfo through CSNameIconHelper.
 */
using UnityEngine;

public class EliteDragPlayerItem : MonoBehaviour
{
    public Transform iconTrans;
    public Transform nameTrans;
    public UILabel levelTxt;

    public static EliteDragPlayerItem Create(GameObject prePlayerItem, Transform parent,AbilityInfo abilityInfo)
    {
        GameObject go = HTUtility.BuildPrefab(prePlayerItem, parent);
        EliteDragPlayerItem script = go.GetComponent<EliteDragPlayerItem>();
        script.Init(abilityInfo);
        return script;
    }

    public void Init(AbilityInfo abilityInfo)
    {
        // Story enemies are flagged so the helper receives the same enemy flag for both the name
        // and the icon; unlike ElitePlayerItem, no star prefab is added here.
        bool isEnemy = abilityInfo.GetInfoType() == AbilityInfoType.storyEnemy;
        CSNameIconHelper nameHelper = new CSNameIconHelper();
        nameHelper.SetName(abilityInfo.GetName(), abilityInfo.GetStar(), nameTrans, isEnemy);
        nameHelper.SetIcon(abilityInfo.GetIcon(), iconTrans, isEnemy);

        levelTxt.text = abilityInfo.GetLevel().ToString();
    }

}
