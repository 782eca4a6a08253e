/*
 * Models the player's ship as a map of cabins keyed by cabin index and a map of sailors keyed by
 * sailor id. The owning UserEntity's level decides how many cabin groups are unlocked. Init loads
 * cabins, then sailors, then runs PostLoad. PostLoad resets battle props, puts every sailor in
 * cabin 0 and in its saved work cabin, and records the group count; it looks cabins up by index,
 * so the order matters. ActiveNextGroup adds cabins as the level allows more groups, and the query
 * methods total counts, capacities and battle bonuses over open cabins.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using MiniJson;

public class ShipInfo
{
    private int remainRoomCount_; //剩余住宿人数
    private int shipInfoId_;

    private int cabinGroup_; // 已经解锁的船舱组数
    [NonSerialized]
    private UserEntity playerInfo_; //个人信息

    protected int hp_; //生命值
    protected int armor_; //护甲值
    protected int motion_; //机动值
    protected int attack_; //攻击力
    protected int hit_; //命中值
    protected int dodge_; //闪避值
    protected int cri_;         // 暴击
    protected int tenacity_;    // 坚韧
    protected int battlePropRate_;

    /// <summary>
    /// Keyed by cabin index; index 0 is the cabin PostLoad places every sailor in and whose level
    /// CanEmploy reads.
    /// </summary>
    private Dictionary<int, CabinInfo> cabinInfoMap_ = new Dictionary<int, CabinInfo>();
    /// <summary>
    /// Keyed by SailorInfo.GetID, so adding a sailor whose id is already present replaces the old
    /// entry.
    /// </summary>
    private Dictionary<long, SailorInfo> sailorInfoMap_ = new Dictionary<long, SailorInfo>();

    public ShipInfo(UserEntity playerInfo)
    {
        playerInfo_ = playerInfo;
    }

    public void Load(JsonValue cabinsJson)
    {
        // Same as Init, with the result dropped.
        Init(cabinsJson);
    }

    public void LoadCabins(JsonValue cabinsValue)
    {
        // Keys each cabin by the index field of its own JSON record, not by array position; when
        // an index repeats, the last record wins.
        for (int index = 0; index < cabinsValue.GetLength(); index++ )
        {
            JsonValue cabinsJson = cabinsValue.Get(index);
            CabinInfo item = new CabinInfo();
            item.Init(cabinsJson, this);
            int cabinIndex = cabinsJson.Get("index").GetInt();
            cabinInfoMap_[cabinIndex] = item;
        }
    }

    public void ClearSailors()
    {
        sailorInfoMap_.Clear();
    }

    public void ClearCabin()
    {
        cabinInfoMap_.Clear();
    }

    public void LoadSailors(JsonValue sailorsValue)
    {
        // A null list returns before anything changes. Otherwise AdventureManager's list is
        // cleared and rebuilt from sailors whose isRisking flag is set. sailorInfoMap_ is not
        // cleared here, so entries whose ids are absent from the new list stay unless ClearSailors
        // runs first.
        if (null == sailorsValue)
        {
            return;
        }
        AdventureManager.GetInstance().Clear();
        // load sailors
        for (int i = 0; i < sailorsValue.GetLength(); i++)
        {
            SailorInfo sailorInfo = new SailorInfo();
            sailorInfo.Init(sailorsValue.Get(i));
            AddSailor(sailorInfo);

            if( sailorInfo.GetIsRisking() )
            {
                AdventureManager.GetInstance().AddAdventureSailor(sailorInfo);
            }
        }
    }

    public void PostLoad()
    {
        // Must run after LoadCabins and LoadSailors. Cabin 0 and every saved work cabin index must
        // already be in cabinInfoMap_, because the dictionary indexer throws on a missing key.
        RefreshBattleProps();

        //处理船员与船舱的关系
        foreach (SailorInfo sailorInfo in sailorInfoMap_.Values)
        {
            CabinInfo livingCabin = cabinInfoMap_[0];
            // Every sailor lives in cabin 0, whether or not it also works elsewhere.
            livingCabin.AddSailor(sailorInfo);

            int workCabinId = sailorInfo.GetWorkCabinId();
            // 0 means no work cabin. Any other id links the sailor both ways: the cabin holds the
            // sailor and the sailor points back at the cabin.
            if (0 != workCabinId )
            {
                CabinInfo workingCabin = cabinInfoMap_[workCabinId];
                workingCabin.AddSailor(sailorInfo);
                sailorInfo.SetWorkCabin(workingCabin);
            }
        }

        //船舱组数
        int temp_playerLevel = playerInfo_.GetLevel();
        PlayerConfig playerConfig = PlayerManager.GetInstance().GetPlayerConfig(temp_playerLevel);
        // Records how many cabin groups the current level allows; CheckShiftShip and
        // ActiveNextGroup compare later levels against this value.
        cabinGroup_ = playerConfig.cabinGroupNum_;
    }

    public bool Init(JsonValue jsonValue)
    {
        shipInfoId_ = MiniJson.JsonUtility.GetInt(jsonValue, "shipInfoId", 0);

        JsonValue cabinsValue = jsonValue.Get("cabins");
        LoadCabins(cabinsValue);

        JsonValue sailorsValue = jsonValue.Get("sailors");
        LoadSailors(sailorsValue);

        PostLoad();
   
        return true;
    }

    public void AddClosedCabin(CabinInfo cabin)
    {
        // Adds a cabin only when its index is free. An existing cabin at that index is kept,
        // unlike AddCabin, which replaces it.
        if (cabinInfoMap_.ContainsKey(cabin.GetIndex()))
        {
            return;
        }

        cabinInfoMap_.Add(cabin.GetIndex(), cabin);
    }

    //重新计算与人物等级有关的属性变动
    public void RefreshBattleProps()
    {
        // Starts all eight stats from zero, then adds the base values for the player's current
        // level, so calling it again does not stack values.
        hp_ = armor_ = motion_ = attack_ = hit_ = dodge_ = cri_ = tenacity_ = 0;

        int temp_playerLevel = playerInfo_.GetLevel();
        PlayerConfig playerConfig = PlayerManager.GetInstance().GetPlayerConfig(temp_playerLevel);

        hp_ += playerConfig.baseHp_;
        armor_ += playerConfig.baseArmor_;
        motion_ += playerConfig.baseMotion_;
        attack_ += playerConfig.baseAttack_;
        hit_ += playerConfig.baseHit_;
        dodge_ += playerConfig.baseDodge_;
        cri_ += playerConfig.baseCrit_;
        tenacity_ += playerConfig.baseTenacity_;

        // The rate is fetched again from SailorTokenManager on every refresh.
        battlePropRate_ = SailorTokenManager.GetInstance().CalSailorAddRate();
    }

    public bool CheckShiftShip()
    {
        int playerLevel = playerInfo_.GetLevel();
        PlayerConfig playerConfig = PlayerManager.GetInstance().GetPlayerConfig(playerLevel);
        // True when the current level allows more cabin groups than PostLoad or ActiveNextGroup
        // last recorded.
        if (playerConfig.cabinGroupNum_ > cabinGroup_)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 增加新的一组船舱
    /// </summary>
    private void BuildNewGroupCabins(int groupCount)
    {
        // For each cabin row i, creates CABIN_PER_TYPE[i] cabins whose column numbers continue
        // from the earlier groups.
        for (int i = 0; i < GlobalConfig.CABIN_ROW_COUNT; i++)
        {
            for (int j = 0; j < GlobalConfig.CABIN_PER_TYPE[i]; j++)
            {
                CabinInfo cabinInfo = new CabinInfo();
                // The column offset for group g is (g - 1) * CABIN_PER_TYPE[i]; with 2 cabins per
                // row type, group 3 uses columns 4 and 5.
                int cabinIndex = GlobalConfig.GetCabinIndex(i, j + (groupCount - 1) * GlobalConfig.CABIN_PER_TYPE[i]);
                if (false == cabinInfo.SetupData(cabinIndex, this))
                {
                    // A failed SetupData stops the whole build, including the remaining rows of
                    // this group.
                    return;
                }
                if (cabinInfoMap_.ContainsKey(cabinIndex))
                {
                    // An index that is already present keeps its existing cabin, and the new one
                    // is dropped.
                    Debug.Log("already has the cabin now with id " + cabinIndex);
                    continue;
                }
                cabinInfoMap_.Add(cabinIndex, cabinInfo);
            }
        }
    }

    /// <summary>
    /// 激活下一组船舱（每次加入新的一组船舱，当能开启的船舱组数有上升时需要计算）
    /// 例子：如果本来的船舱组数是2，现在角色等级晋升后能开启船舱组数变成3，所以就要调用角色等级升级之类的函数来调用此函数
    /// </summary>
    public void ActiveNextGroup()
    {
        int old_cabinGroup = cabinGroup_;

        //船舱组数
        int temp_playerLevel = playerInfo_.GetLevel();
        PlayerConfig playerConfig = PlayerManager.GetInstance().GetPlayerConfig(temp_playerLevel);
        cabinGroup_ = playerConfig.cabinGroupNum_;

        // Builds each group after the old count up to the new one; going from 2 to 4 builds groups
        // 3 and 4. Nothing is built when the count did not rise.
        for (int i = old_cabinGroup + 1; i <= cabinGroup_; i++)
        {
            BuildNewGroupCabins(i);
        }
    }

    public bool CanEmploy()
    {
        CabinInfo livingCabin = GetCabin(0);
        // Hiring is allowed while the total sailor count stays below the level of cabin 0.
        return (sailorInfoMap_.Count < livingCabin.GetLevel());
    }

    public int GetRemainRommCount()
    {
        // Recomputed on every call from the current cabin contents.
        CalSailorRoomProps();
        return remainRoomCount_;
    }

    public JsonValue GetCabinsJsonData()
    {
        JsonValue cabins = JsonValue.Array();
        foreach (CabinInfo cabinInfo in cabinInfoMap_.Values)
        {
            cabins.Add(cabinInfo.GetJsonData());
        }
        return cabins;
    }


    public int GetActiveCabinNumber()
    {
        int cabinNumber = 0;
        foreach (CabinInfo item in cabinInfoMap_.Values)
        {
            if (item.IsOpen())
            {
                cabinNumber++;
            }
        }
        return cabinNumber;
    }

    public int GetActiveCabinTypeNumber(CabinType type)
    {
        int cabinNumber = 0;
        foreach (CabinInfo item in cabinInfoMap_.Values)
        {
            if (item.GetCabinType() == type && item.IsOpen())
            {
                cabinNumber++;
            }
        }
        return cabinNumber;
    }

    public int GetCabinNumber()
    {
        return cabinInfoMap_.Count;
    }

    public int GetLimitCabinNumber(int row)
    {
        // Maximum cabins in a row for the unlocked groups; 3 groups with 2 per type give 6.
        return cabinGroup_ * GlobalConfig.CABIN_PER_TYPE[row];
    }

    public int GetCabinNumber(CabinType type)
    {
        int cabinNumber = 0;
        foreach (CabinInfo item in cabinInfoMap_.Values)
        {
            // Unlike GetActiveCabinTypeNumber, this counts cabins of the type that are working,
            // not cabins that are open.
            if (item.GetCabinType() == type && item.IsWorking())
            {
                cabinNumber++;
            }
        }
        return cabinNumber;
    }

    public CabinInfo GetCabin(int index)
    {
        if (false == cabinInfoMap_.ContainsKey(index))
        {
            return null;
        }
        return cabinInfoMap_[index];
    }

    public Dictionary<int, CabinInfo>.ValueCollection GetCabins()
    {
        return cabinInfoMap_.Values;
    }

    public Dictionary<long, SailorInfo>.ValueCollection GetSailors()
    {
        return sailorInfoMap_.Values;
    }

    public List<SailorInfo> GetSailorList()
    {
        List<SailorInfo> sailorList = new List<SailorInfo>(GetSailors());
        // Sorted with SailorInfo.CompareTo, highest star first and then highest level; the map
        // itself is not reordered.
        sailorList.Sort();
        return sailorList;
    }

    public int GetCabinGroup()
    {
        return cabinGroup_;
    }

    public SailorInfo GetSailor(long sailorId)
    {
        if (false == sailorInfoMap_.ContainsKey(sailorId))
        {
            return null;
        }
        return sailorInfoMap_[sailorId];
    }

    public int GetSailorCount()
    {
        return sailorInfoMap_.Count;
    }

    public bool IsCabinIn(int index)
    {
        return cabinInfoMap_.ContainsKey(index);
    }

    public bool IsSailorIn(long id)
    {
        return sailorInfoMap_.ContainsKey(id);
    }

    public bool IsSailorIconIn(long id)
    {
        foreach (SailorInfo info in sailorInfoMap_.Values)
        {
            // Compares each sailor's icon number with the given value; the first match wins.
            if (info.GetIcon() == id)
            {
                return true;
            }
        }
        return false;
    }

    public SailorInfo GetSailorByIcon(long id)
    {
        foreach (SailorInfo info in sailorInfoMap_.Values)
        {
            if (info.GetIcon() == id)
            {
                return info;
            }
        }
        return null;
    }

    public void AddCabin(CabinInfo cabin)
    {
        cabinInfoMap_[cabin.GetIndex()] = cabin;
    }

    public CabinInfo GetFirstLivingRoom()
    {
        foreach (CabinInfo cabin in cabinInfoMap_.Values)
        {
            // Returns the first living cabin with room, in the map's enumeration order, or null
            // when every living cabin is full or none exists.
            if (cabin.IsFull() == true) //已经满了的船舱不要
            {
                continue; 
            }
            if (cabin.IsLivingCabin())
            {
                return cabin;
            }
        }
        return null;
    }

    public void AddSailor(SailorInfo sailor)
    {
        sailorInfoMap_[sailor.GetID()] = sailor;
    }

    public void RemoveSailor(SailorInfo sailor)
    {
        sailorInfoMap_.Remove(sailor.GetID());
    }

    public int GetCoinCapacity()
    {
        int totalCoin = 0;
        foreach (CabinInfo info in cabinInfoMap_.Values)
        {
            if (false == info.IsOpen())
            {
                continue;
            }

            if (false == info.IsBusinessCabin())
            {
                continue;
            }
            totalCoin += info.GetCoinCapacity();
        }
        return totalCoin;
    }

    public int GetBattlePropBonus(string propType)
    {
        int battleBonus = 0;
        // Sums the bonus at this prop's index over open cabins, then adds the armament bonus at
        // the same index; closed cabins contribute nothing.
        int battleIndex = GlobalConfig.GetBattlePropsIndex(propType);
        foreach (CabinInfo info in cabinInfoMap_.Values)
        {
            if (false == info.IsOpen())
            {
                continue;
            }

            battleBonus += info.GetSumBonusValue(battleIndex);
        }
        battleBonus += ArmamentManager.GetInstance().GetSumBonusValue(battleIndex);
        return battleBonus;
    }

    public BattleInfo GetCrstalsBattleInfo()
    {
        // Each of the four BattleInfo getters starts from a fresh BattleInfo and lets every open
        // cabin add its share; they differ only in which cabin method does the adding.
        BattleInfo battleInfo = new BattleInfo();
        foreach(CabinInfo info in cabinInfoMap_.Values)
        {
            if (false == info.IsOpen())
            {
                continue;
            }

            info.AddCrystalBattleInfo(battleInfo);
        }
        return battleInfo;
    }

    public BattleInfo GetCabinBattleInfo()
    {
        BattleInfo battleInfo = new BattleInfo();
        foreach (CabinInfo info in cabinInfoMap_.Values)
        {
            if (false == info.IsOpen())
            {
                continue;
            }

            info.AddCabinBattleInfo(battleInfo);
        }
        return battleInfo;
    }

    public BattleInfo GetSailorTrainBattleInfo()
    {
        BattleInfo battleInfo = new BattleInfo();
        foreach (CabinInfo info in cabinInfoMap_.Values)
        {
            if (false == info.IsOpen())
            {
                continue;
            }

            info.AddSailorTrainBattleInfo(battleInfo);
        }

        return battleInfo;
    }

    public BattleInfo GetSailorBattleInfo()
    {
        BattleInfo battleInfo = new BattleInfo();
        foreach (CabinInfo info in cabinInfoMap_.Values)
        {
            if (false == info.IsOpen())
            {
                continue;
            }

            info.AddSailorBattleInfo(battleInfo);
        }

        return battleInfo;
    }


    // 计算剩余房间数
    private void CalSailorRoomProps()
    {
        remainRoomCount_ = 0;
        foreach (CabinInfo cabin in cabinInfoMap_.Values)
        {
            if (!cabin.IsLivingCabin())
            {
                continue;
            }

            if (cabin.IsFull() == true) //已经满了的船舱不用算
            {
                continue;
            }

            // A cabin's free places are its capacity minus its current sailors; capacity 5 with 3
            // sailors adds 2. Full cabins and cabins that are not living cabins are skipped.
            remainRoomCount_ += cabin.GetCapacity() - cabin.GetSailors().Length;
        }
    }

    public void Upgrade(string name)
    {
    }

    public int GetShipInfoId()
    {
        return shipInfoId_;
    }

    public void SetShipInfoId(int id)
    {
        shipInfoId_ = id;
    }

    public Dictionary<int, int> GetAllSailorSkills()
    {
        // Maps skill id to a summed skill level. Each sailor who has a skill and is not on an
        // adventure adds SAILOR_STAR_TO_SKILL_LEVEL at index star - 1, so star must be at least 1.
        Dictionary<int, int> map = new Dictionary<int, int>();
        foreach (SailorInfo sailor in sailorInfoMap_.Values)
        {
            if (sailor.HasSkill())
            {
                if (sailor.GetIsRisking()) continue;

                int val;
                if (map.TryGetValue(sailor.GetSkillId(), out val))
                {
                    // Sailors sharing a skill add up; stars 1 and 3 add table entries 0 and 2
                    // together.
                    val += GlobalConfig.SAILOR_STAR_TO_SKILL_LEVEL[sailor.GetStar() - 1];
                    map[sailor.GetSkillId()] = val;
                }
                else
                {
                    map.Add(sailor.GetSkillId(), GlobalConfig.SAILOR_STAR_TO_SKILL_LEVEL[sailor.GetStar() - 1]);
                }
            }
        }

        return map;
    }

    public bool HasSailorWithIcon(int icon)
    {
        bool hasSailor = false;
        foreach( SailorInfo info in sailorInfoMap_.Values )
        {
            if( info.GetIcon() == icon )
            {
                hasSailor = true;
                break;
            }
        }

        return hasSailor;
    }

    public bool HasAllIllustratedSailors()
    {
        // True only when every reward sailor from SailorTokenManager matches an owned sailor with
        // the same icon; an empty reward set gives true.
        bool hasAllSailors = true;
        Dictionary<long, SailorInfo> tempSailors = SailorTokenManager.GetInstance().GetRewardSailors();
        foreach (KeyValuePair<long, SailorInfo> pair in tempSailors)
        {
            if (!HasSailorWithIcon(pair.Value.GetIcon()))
            {
                hasAllSailors = false;
                break;
            }
        }

        return hasAllSailors;
    }
}
