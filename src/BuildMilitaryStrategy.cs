/*
 * Builds a cabin by first opening a build list where the player picks which cabin to construct.
 * The picked config then replaces the default one before the cost check, and the build request
 * also carries the chosen cabin id. The reply is handled by the base OnBuildCabin.
 */
using UnityEngine;
/// <summary>
/// 炮兵，雇员处
/// </summary>
public class BuildMilitaryStrategy : BuildStrategy
{
    public BuildMilitaryStrategy(ClosedCabinBehavior closeCabin)
        : base(closeCabin)
    {

    }

    public override void BuildCabin()
    {
        if (!this.PermitBuildCabin())
        {
            return;
        }

        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSailor);
        GameObject cabinBuildList = CabinBuildListController.Create(1,KnapsackType.Coin,PurchaseCabin).gameObject;

        // While the guide runs, the list is also pushed onto the navigator stack.
        if (GuideManager.GetInstance().IsWorking() == true)
        {
            NavigatorManager.GetInstance().PushUI(cabinBuildList);
        }
    }
	/// <summary>
	/// Callback from the build list. The stored config is overwritten first so that CheckCost
	/// charges the chosen cabin's coin price.
	/// </summary>
	protected void PurchaseCabin(CabinValueConfig cabinSelectConfig)
    {
        this.cabinValueConfig_ = cabinSelectConfig;

        if (CheckCost() == -1)
        {
            return;
        }
        SocketNetCommand packet = new SocketNetCommand(21101, new SystemDelegate.NetDelegate(OnBuildCabin));
        packet.AddField("index", cabinInfo_.GetIndex());
        packet.AddField("cabinNameId", cabinSelectConfig.id_);
        SocketManager.GetInstance().Send(packet);
    }
}
