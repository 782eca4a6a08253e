/*
 * Adds eight change labels to the base stat view. It has two refresh modes. One takes a
 * WarShipAttrChanInfo and shows signed deltas. The other takes a second level config and shows
 * that config's raw values. Awake first runs the base setup and then fills every change label with
 * the base class's prefix.
 */
using UnityEngine;
using System;

public class WarShipChangePropView : WarShipPropView 
{
    public UILabel hpChange;
    public UILabel attackChange;
    public UILabel armorChange;
    public UILabel motionChange;
    public UILabel hitChange;
    public UILabel dodgeChange;
    public UILabel critChange;
    public UILabel tenacityChange;

    /// <summary>
    /// Used only for positive deltas. Zero and negative deltas use prefix instead.
    /// </summary>
    private String symbolAdd = "+";

    public override void Awake()
    {
        base.Awake();
        hpChange.text = prefix;
        attackChange.text = prefix;
        armorChange.text = prefix;
        motionChange.text = prefix;
        hitChange.text = prefix;
        dodgeChange.text = prefix;
        critChange.text = prefix;
        tenacityChange.text = prefix;
    }

    /// <summary>
    /// This is an overload, not an override, and it calls the base single-config Refresh. Callers
    /// pick the mode by argument types.
    /// </summary>
    public void Refresh(WarShipLevelConfig levelConfig, WarShipAttrChanInfo attrInfo)
    {
        base.Refresh(levelConfig);

        // Example: 15 shows "+15". -4 shows prefix followed by "-4", since the number carries its
        // own minus sign. 0 shows prefix followed by "0". The same rule holds for the seven stats
        // below.
        if (attrInfo.GetHp() > 0)
        {
            hpChange.text = symbolAdd + attrInfo.GetHp();
        }
        else
        {
            hpChange.text = prefix + attrInfo.GetHp();
        }

        if (attrInfo.GetAttack() > 0)
        {
            attackChange.text = symbolAdd + attrInfo.GetAttack();
        }
        else
        {
            attackChange.text = prefix + attrInfo.GetAttack();
        }

        if (attrInfo.GetArmor() > 0)
        {
            armorChange.text = symbolAdd + attrInfo.GetArmor();
        }
        else
        {
            armorChange.text = prefix + attrInfo.GetArmor();
        }

        if (attrInfo.GetMotion() > 0)
        {
            motionChange.text = symbolAdd + attrInfo.GetMotion();
        }
        else
        {
            motionChange.text = prefix + attrInfo.GetMotion();
        }

        if (attrInfo.GetHit() > 0)
        {
            hitChange.text = symbolAdd + attrInfo.GetHit();
        }
        else
        {
            hitChange.text = prefix + attrInfo.GetHit();
        }

        if (attrInfo.GetDodge() > 0)
        {
            dodgeChange.text = symbolAdd + attrInfo.GetDodge();
        }
        else
        {
            dodgeChange.text = prefix + attrInfo.GetDodge();
        }

        if (attrInfo.GetCritical() > 0)
        {
            critChange.text = symbolAdd + attrInfo.GetCritical();
        }
        else
        {
            critChange.text = prefix + attrInfo.GetCritical();
        }

        if (attrInfo.GetTenacity() > 0)
        {
            tenacityChange.text = symbolAdd + attrInfo.GetTenacity();
        }
        else
        {
            tenacityChange.text = prefix + attrInfo.GetTenacity();
        }
    }

    public override void Refresh(WarShipLevelConfig levelConfig, WarShipLevelConfig changeLevelConfig)
    {
        base.Refresh(levelConfig, changeLevelConfig);

        // In this mode the labels show plain values from changeLevelConfig, with no sign and no
        // prefix.
        hpChange.text = changeLevelConfig.GetHp().ToString();
        attackChange.text = changeLevelConfig.GetAttack().ToString();
        armorChange.text = changeLevelConfig.GetArmor().ToString();
        motionChange.text = changeLevelConfig.GetMotion().ToString();
        hitChange.text = changeLevelConfig.GetHit().ToString();
        dodgeChange.text = changeLevelConfig.GetDodge().ToString();
        critChange.text = changeLevelConfig.GetCritical().ToString();
        tenacityChange.text = changeLevelConfig.GetTenacity().ToString();
    }
}
