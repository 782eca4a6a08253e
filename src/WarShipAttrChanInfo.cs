/*
 * Holds the per-stat difference between two level configs, computed as new minus old, for eight
 * stats. Values stay 0 until Init runs.
 */
using UnityEngine;

public class WarShipAttrChanInfo
{
	private int attack_;
	private int armor_;
	private int hp_;
	private int motion_;
	private int hit_;
	private int dodge_;
	private int critical_;
    private int tenacity_;

	public void Init(WarShipLevelConfig oldLC, WarShipLevelConfig newLc)
	{
		// Example: an old attack of 120 and a new one of 135 give 15. A drop gives a negative
		// value.
		attack_ = newLc.GetAttack() - oldLC.GetAttack();
		armor_ = newLc.GetArmor() - oldLC.GetArmor();
		hp_ = newLc.GetHp() - oldLC.GetHp();
		motion_ = newLc.GetMotion() - oldLC.GetMotion();
		hit_ = newLc.GetHit() - oldLC.GetHit();
		dodge_ = newLc.GetDodge() - oldLC.GetDodge();
		critical_ = newLc.GetCritical() - oldLC.GetCritical();
        tenacity_ = newLc.GetTenacity() - oldLC.GetTenacity();
	}

	public int GetAttack()
	{
		return attack_;
	}

	public int GetArmor()
	{
		return armor_;
	}

	public int GetHp()
	{
		return hp_;
	}

	public int GetMotion()
	{
		return motion_;
	}

	public int GetHit()
	{
		return hit_;
	}

	public int GetDodge()
	{
		return dodge_;
	}

	public int GetCritical()
	{
		return critical_;
	}

    public int GetTenacity()
    {
        return tenacity_;
    }

}
