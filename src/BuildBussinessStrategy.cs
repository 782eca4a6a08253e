/*
 * Builds a cabin by running the builder-limit check and then sending the base purchase request,
 * with no other steps.
 */
using UnityEngine; 
/// <summary>
/// 商业舱建造
/// </summary>
public class BuildBussinessStrategy : BuildStrategy
{
    public BuildBussinessStrategy(ClosedCabinBehavior closeCabin)
        : base(closeCabin)
    {
    }
    public override void BuildCabin()
    {
        if (!this.PermitBuildCabin())
        {
            return;
        }
        this.PurchaseCabin();
    }
}
