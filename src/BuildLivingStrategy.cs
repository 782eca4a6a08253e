/*
 * Builds a living cabin: after the permit check it plays a page sound and sends the base purchase
 * request, and the reply registers the cabin through the living-specific manager call.
 */
using UnityEngine;
/// <summary>
/// 居住权建造事件，不需要其他操作
/// </summary>
public class BuildLivingStrategy : BuildStrategy
{
    public BuildLivingStrategy(ClosedCabinBehavior closeCabin)
        : base(closeCabin)
    {

    }
    /// <summary>
    /// Replaces the base reply handler, so the cabin goes through BuildLivingCabin and the smithy
    /// equipment sync is never run.
    /// </summary>
    protected override void OnBuildCabin(MiniJson.JsonValue json)
    {
        int cabinNameId = json.Get("cabinNameId").GetInt();
        int buildEndTime = json.Get("buildEndTime").GetInt();
        CabinManager.GetInstance().BuildLivingCabin(cabinInfo_, cabinNameId, buildEndTime);
        NetUtility.ProcessCurrency(json,true);
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Build);
    }
    public override void BuildCabin()
    {
        if (!this.PermitBuildCabin())
        {
            return;
        }
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSailor);
        this.PurchaseCabin();
    }
}
