/*
 * Holds a player's profile: identity strings, level and VIP progress, currencies, ranks, builder
 * usage, selected skills, like count and the current ship. Most state is kept in protected fields,
 * and several of them have only getters here. A few methods enforce limits, such as keeping the
 * builder counter between 0 and builderNum_. Experience-book counts and the maximum physical power
 * are not stored; they are read from KnapsackManager and GlobalConfigManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJson;

public class UserEntity
{
    protected string userName_ = string.Empty;
    protected string userId_ = string.Empty;
    protected string email_ = string.Empty;
    protected string gender_ = string.Empty;
    protected int level_ = 1;
    protected int money_;
    protected int moneyTotal_;
    protected int physicalPower_;
    protected int coin_;
    protected int repute_;
    protected int exp_;
    protected int rank_;
    protected int robRank_;
    private int prevExp_;
    private int nextExp_;
    protected int buildingCount_;
    protected int nobilityLevel_;
    protected int coinCapacity_;
    protected int icon_;
    protected int builderNum_;
    protected long shieldTime_;
    protected int vipLevel_;
    protected int vipScore_;
    protected int vipStartExp_;
    protected int vipEndExp_;

    /// <summary>
    /// Maps slot number 1 to 6 to a skill id; SetSelectedSkills fills in 0 where the JSON array is
    /// shorter.
    /// </summary>
    protected Dictionary<int, int> selectedSkills_ = new Dictionary<int, int>();

    /// <summary>
    /// The attribute leaves the ship out of serialization; the constructor creates it.
    /// </summary>
    [NonSerialized]
    protected ShipInfo shipInfo_;

    protected int likeCount_;

    public UserEntity()
    {
        // ShipInfo is given this entity, so each user has its own ship object.
        shipInfo_ = new ShipInfo(this);
    }

    public string GetUserId()
    {
        return userId_;
    }

    public string GetEmail()
    {
        return email_;
    }

    public string GetGender()
    {
        return gender_;
    }

	public string GetUserName()
	{
		return userName_;
	}

    public int GetLevel()
    {
        return level_;
    }

    public int GetVipLevel()
    {
        return vipLevel_;
    }

    public int GetExp()
    {
        return exp_;
    }

    public int GetMoney()
    {
        return money_;
    }

    public int GetCoin()
    {
        return coin_;
    }

    public int GetRepute()
    {
        return repute_;
    }

    public int GetMaxPhysicalPower()
    {
        // Shared by all users; it comes from global config, not from this entity.
        return GlobalConfigManager.MaxPhysicalPower;
    }

    public int GetPhysicalPower()
    {
        return physicalPower_;
    }

    public int GetRank()
    {
        return rank_;
    }

    public int GetRobRank()
    {
        return robRank_;
    }

    public int GetMoneyTotal()
    {
        return moneyTotal_;
    }

    public int GetBuilderNum()
    {
        return builderNum_;
    }

    public int GetSmallExpBook()
    {
        // The count comes from the KnapsackManager singleton, which must exist and be initialized.
        return KnapsackManager.GetInstance().GetItemNum(KnapsackType.ExpBook1);
    }

    public int GetLargeExpBook()
    {
        return KnapsackManager.GetInstance().GetItemNum(KnapsackType.ExpBook3);
    }

    public int GetIcon()
    {
        return icon_;
    }

    public Dictionary<int, int> GetSelectedSkills()
    {
        return selectedSkills_;
    }

    public int GetBuildingCount()
    {
        return buildingCount_;
    }

    public void SetBuildingCount(int val)
    {
        buildingCount_ = val;
    }

    /// <summary>
    /// Capped at builderNum_: with 2 builders, three calls starting from 0 leave the count at 2.
    /// </summary>
    public void IncBuildingCount()
    {
        buildingCount_++;
        buildingCount_ = Mathf.Min(buildingCount_, builderNum_);
    }

    public void DecBuildingCount()
    {
        // Floored at 0, so extra decrements cannot go negative.
        buildingCount_--;
        buildingCount_ = Mathf.Max(0, buildingCount_);
    }

    public bool IsBuilderBusy()
    {
        // Busy once every builder is in use; with builderNum_ 0 this is always true.
        return buildingCount_ >= builderNum_;
    }

    public void SetNobilityLevel(int val)
    {
        nobilityLevel_ = val;
    }

    public int GetNobilityLevel()
    {
        return nobilityLevel_;
    }

    public int GetCoinCapacity()
    {
        return coinCapacity_;
    }

    public void SetVipScore(int val)
    {
        vipScore_ = val;
    }

    public int GetVipScore()
    {
        return vipScore_;
    }

    public bool IsCoinFull()
    {
        // Full when coin_ is at or above coinCapacity_; with a capacity of 0, it is always full.
        return coin_ >= coinCapacity_;
    }

    public void SetCoinCapacity(int val)
    {
        coinCapacity_ = val;
    }

    public void SetSelectedSkills(MiniJson.JsonValue jsonData)
    {
        // A JSON null keeps the previous selection.
        if (jsonData.IsNull())
        {
            return;
        }

        selectedSkills_.Clear();
        // Slots 1 to 6 are always rebuilt. Element i fills slot i+1, elements past the sixth are
        // ignored, and missing ones become 0. For example, [7, 9] gives slots 1:7, 2:9 and 3–6:0.
        for (int i = 0; i < 6; i++)
        {
            if (i >= jsonData.GetLength())
            {
                selectedSkills_[i + 1] = 0;
            }
            else
            {
                selectedSkills_[i + 1] = jsonData.Get(i).GetInt();
            }
        }

        if (selectedSkills_.Count == 0)
        {
            for (int i = 1; i <= 6; i++)
            {
                selectedSkills_[i] = 0;
            }
        }
    }

    public ShipInfo GetCurShip()
    {
        return shipInfo_;
    }

    public int GetPrevExp()
    {
        // prevExp_ and nextExp_ are private, so subclasses must go through these accessors.
        return prevExp_;
    }
    public void SetPrevExp(int val)
    {
        prevExp_ = val;
    }

    public int GetNextExp()
    {
        return nextExp_;
    }
    public void SetNextExp(int val)
    {
        nextExp_ = val;
    }
    public void SetLevel(int val)
    {
        level_ = val;
    }

    public void SetVipLevel(int val)
    {
        vipLevel_ = val;
    }

    public void SetVipStartExp(int val)
    {
        vipStartExp_ = val;
    }

    public int GetVipStartExp()
    {
        return vipStartExp_;
    }

    public void SetVipEndExp(int val)
    {
        vipEndExp_ = val;
    }

    public int GetVipEndExp()
    {
        return vipEndExp_;
    }

    public long GetShiledTime()
    {
        // Returns the raw shield time; ResetShieldTime sets it to 0.
        return shieldTime_;
    }

    public void ResetShieldTime()
    {
        shieldTime_ = 0;
    }

    public string GetRankString()
    {
        string result;
        // Ranks above 1000 show as "1000+": 1001 gives "1000+", while 1000 shows as "1000".
        if (GetRank() > 1000)
        {
            result = "1000+";
        }
        else
        {
            result = GetRank().ToString();
        }

        return result;
    }

    public string GetRobRankString()
    {
        string result;
        // The cut-off is 9999: 10000 shows as "9999+", while 9999 shows itself.
        if (GetRobRank() > 9999)
        {
            result = "9999+";
        }
        else
        {
            result = GetRobRank().ToString();
        }

        return result;
    }

    public void SetLikeCount(int likeCount)
    {
        likeCount_ = likeCount;
    }

    public void IncLikeCount()
    {
        // Increments with no upper cap; SetLikeCount replaces the value outright.
        likeCount_++;
    }

    public int GetLikeCount()
    {
        return likeCount_;
    }
}
