/*
 * Base class for cabin build strategies. The constructor caches the unbuilt cabin's info, the
 * build cost config for its type and how many cabins of that type are active. Subclasses override
 * BuildCabin, calling PermitBuildCabin and then a PurchaseCabin that checks coins and sends
 * request 21101. The reply lands in OnBuildCabin, which registers the cabin, updates currency and,
 * for a smithy, sends 20004 to reload armaments.
 */
using UnityEngine;
/// <summary>
/// 建造舱位策略基类 
/// </summary>
public class BuildStrategy : MonoBehaviour
{
    protected ClosedCabinBehavior closeCabin_;  //未建造的仓库
    protected CabinInfo cabinInfo_;             //空仓库仓库信息
    protected CabinValueConfig cabinValueConfig_;
    protected int curCabinTypeCount_;

    public BuildStrategy(ClosedCabinBehavior closeCabin)
    {
        closeCabin_ = closeCabin;
        cabinInfo_ = closeCabin_.GetInformationSource();
        cabinValueConfig_ = CabinConfigManager.GetInstance().GetBuildingValuesByCabinType(cabinInfo_.GetCabinType());
        curCabinTypeCount_ = PlayerInfo.GetInstance().GetCurShip().GetActiveCabinTypeNumber(cabinInfo_.GetCabinType());
    }
    /// <summary>
    /// Asks the cabin manager whether another build may start; on refusal it shows the
    /// builders-full tip and returns false.
    /// </summary>
    protected bool PermitBuildCabin()
    {
        if (CabinManager.GetInstance().PermitBuild(cabinInfo_) == true)
        {
            return true;
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_full_of_builder"));
            return false;
        }
    }
    /// <summary>
    /// Returns the coin cost from the cached config, or -1 after showing the no-coin tip; callers
    /// stop on -1.
    /// </summary>
    protected int CheckCost()
    {
        int cost = this.cabinValueConfig_.costCoin_;

        if (PlayerInfo.GetInstance().IsCoinEnough(cost) == false)
        {

            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            return -1;
        }
        return cost;
    }
    public virtual void BuildCabin()
    {

    }
    protected void PurchaseCabin()
    {
        if (CheckCost() == -1)
        {
            return;
        }
        // Only the cabin index is sent; the reply supplies the name id and the build end time.
        SocketNetCommand packet = new SocketNetCommand(21101, new SystemDelegate.NetDelegate(OnBuildCabin));
        packet.AddField("index", cabinInfo_.GetIndex());
        SocketManager.GetInstance().Send(packet);
    }
    protected virtual void OnBuildCabin(MiniJson.JsonValue json)
    {
        int cabinNameId = json.Get("cabinNameId").GetInt();
        int buildEndTime = json.Get("buildEndTime").GetInt();
        CabinManager.GetInstance().BuildCabin(cabinInfo_, cabinNameId, buildEndTime);
        NetUtility.ProcessCurrency(json,true);
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Build);

        //建造铁匠铺后，立即同步装备信息，否则会出现显示错误
        string modelName = CabinFactory.GetInstance().GetModelObjectName(cabinInfo_.GetCabinNameId());
        // The model name is read from cabinInfo_ after the manager call above, and only the exact
        // name "Smithy" triggers the sync.
        if (modelName == "Smithy")
        {
            SocketNetCommand packet = new SocketNetCommand(20004, new SystemDelegate.NetDelegate(SyncArmament));
            SocketManager.GetInstance().Send(packet);
        }
    }

    /// <summary>
    /// Reloads the armament manager from gameProfile.armaments in the 20004 reply.
    /// </summary>
    private void SyncArmament(MiniJson.JsonValue json)
    {
        MiniJson.JsonValue userProfileJson = json.Get("gameProfile");
        ArmamentManager.GetInstance().Load(userProfileJson.Get("armaments"));
    }
}
