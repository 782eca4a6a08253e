/*
 * Presents a working military cabin. Selecting opens the military cabin panel, which is pushed
 * onto the navigator during the guide. Its name shows the level and, when the text language is
 * Chinese, one colored short-name tag per battle bonus.
 */
using UnityEngine;

public class MilitaryCabinBehavior : WorkingCabinBehavior
{
    public MilitaryCabinBehavior()
    {
    }

    public override void SetInformationSource(CabinInfo info)
    {
        base.SetInformationSource(info);
    }

    protected override void SelectImpl()
    {
        if (FriendManager.GetInstance().IsFriendPeepMode())
            return;

        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSailor);

        GameObject controller = MilitaryCabinController.Create(this).gameObject;
        if (GuideManager.GetInstance().IsWorking())
        {
            NavigatorManager.GetInstance().PushUI(controller);
        }
    }

    public override void InitName()
    {
        SetName(GetInformationSource().GetNameText(), cabinInfo_.GetLevel().ToString(), ColorsFactory.GetInstance().militaryColor);
        if (LanguageManager.GetInstance().IsChinese())
        {
            BattlePropInfo[] bonuses = cabinInfo_.GetBonuses();
            for (int i = 0; i < bonuses.Length; i++)
            {
                // Each bonus gets its own prop prefab under this cabin; the prefab's first
                // container object holds the tag label.
                GameObject prefab = HTUtility.BuildPrefab(CabinFactory.GetInstance().GetPreCabinProp(), transform);
                ObjectContainer objCtner = prefab.GetComponent<ObjectContainer>();

                BattlePropInfo prop = bonuses[i];
                string text = LanguageManager.GetInstance().GetText(GlobalConfig.GetBattlePropLocalShortName(prop.GetPropType()));
                NGUIUtility.SetLabelText(text, objCtner.gameObjs[0].transform);

                Vector3 pos = prefab.transform.localPosition;
                // Tags step left 1.6 units per bonus from the prefab's position: the first stays
                // put and the third (i = 2) moves 3.2 units left.
                pos.x = prefab.transform.localPosition.x - 1.6f * i;
                prefab.transform.localPosition = pos;

                // The tag color comes from the same prop type as the short name.
                Color color = CabinFactory.GetInstance().GetPorpColor(prop.GetPropType());
                NGUIUtility.SetWidgetColor(color, objCtner.gameObjs[0].transform);
            }
        }
    }

}
