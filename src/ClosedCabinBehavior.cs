/*
 * Represents a cabin slot that has not been built. Init picks a build strategy that matches the
 * cabin's living, business or military kind. Select hands the build to that strategy when
 * conditions allow.
 */
using UnityEngine;

public class ClosedCabinBehavior : CabinBehavior
{
    private BuildStrategy buildStrategy_;

	void Start()
	{
		
	}
	
    public override void Init(CabinInfo info)
    {
        base.Init(info);
        if (info.IsLivingCabin())
        {
            buildStrategy_ = new BuildLivingStrategy(this);
        }
        else if (info.IsBusinessCabin())
        {
            buildStrategy_ = new BuildBussinessStrategy(this);
        }
        else if (info.IsMilitaryCabin())
        {
            buildStrategy_ = new BuildMilitaryStrategy(this);
        }
        else
        {
            // No strategy is assigned on this path, so buildStrategy_ stays unset for this cabin.
            Debug.LogError("the row of cabin is invalid");
            return;
        }
    }

    public void Select()
    {
        if (FriendManager.GetInstance().IsFriendPeepMode())
            return;

        if (GetInformationSource() == null)
        {
            return;
        }

        // Only a cabin whose info reports IsTurnToBought goes on to build; friend peep mode or
        // missing info stop earlier.
        if (!GetInformationSource().IsTurnToBought())
        {
            return;
        } 
        
        buildStrategy_.BuildCabin();
    }

    public override void InitName()
    {
        SetName(LanguageManager.GetInstance().GetText("cabin_unbuilt"), string.Empty, ColorsFactory.GetInstance().invalideColor);
    }
}
