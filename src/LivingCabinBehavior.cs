/*
 * Handles selection and reset for a working living cabin. Selecting opens the sailor panel, except
 * during a guided speed-up step. A reset is refused while any sailor is assigned.
 */
using UnityEngine;

public class LivingCabinBehavior : WorkingCabinBehavior
{
    public LivingCabinBehavior()
    {
    }

    protected override void SelectImpl()
    {
        if (FriendManager.GetInstance().IsFriendPeepMode())
            return;

        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSailor);

        // In the guide's speed-up step the tap only moves the guide on, without opening the panel.
        if (GuideManager.GetInstance().IsWorking() && GuideManager.GetInstance().IsSpeedUpAction())
        {
            GuideManager.GetInstance().SkipCurrentTransaction();
            return;
        }
        GameObject controller = SailorTabController.Create().gameObject;
        if (GuideManager.GetInstance().IsWorking())
        {
            NavigatorManager.GetInstance().PushUI(controller);
        }
    }

    public override void ResetCabin()
    {
        // 有水手，无法拆除
        long[] sailors = GetInformationSource().GetSailors();
        // A cabin with sailors is left as it is; only an empty one reaches the base reset.
        if (sailors.Length > 0)
        {
            return;
        }
        base.ResetCabin();
    }

    public override void SetInformationSource(CabinInfo info)
    {
        base.SetInformationSource(info);
    }


    public override void InitName()
    {
        SetName(GetInformationSource().GetNameText(), string.Empty, ColorsFactory.GetInstance().livingColor);
    }

    public string GetNameText()
    {
        return cabinInfo_.GetNameText();
    }

    public override void Upgrade()
    {
        //not used in living cabin 
    }

}
