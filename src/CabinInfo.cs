/*
 * Holds one ship cabin's state, turns it into JSON, and turns it into battle stats. A cabin is
 * filled from server JSON by Init, or by Refresh, which keeps the current ship. SetupData and
 * Clean reset it, and GetJsonData writes it back. Build and SetState move it between the closed,
 * building, upgrading, working and reset states. The battle methods look up level-based props from
 * CabinManager, the first sailor through the owning ShipInfo, and up to four crystals, then add
 * them into a BattleInfo or into one sum. The cabin's place on the ship comes from index_, whose
 * last two decimal digits give the column.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class CabinInfo
{
    public CabinInfo()
    {
    }

    /// <summary>
    /// Reads a cabin from a JSON object and always returns true. A null ship keeps the ShipInfo
    /// already held, which is how Refresh reuses it.
    /// </summary>
    public bool Init(JsonValue jsonValue, ShipInfo ship)
    {
        if (ship != null)
        {
            ship_ = ship;
        }
        index_ = jsonValue.Get("index").GetInt();
        state_ = (CabinState)jsonValue.Get("state").GetInt();
        buildEndTime_ = jsonValue.Get("buildEndTime").GetInt();
        cabinNameId_ = jsonValue.Get("cabinNameId").GetInt();
        type_ = GlobalConfig.GetCabinType(index_);
        // Level is read only for a cabin with a name id; an empty cabin (id 0) keeps whatever
        // level_ held before.
        if (cabinNameId_ != 0)
        {
            level_ = jsonValue.Get("level").GetInt();
        }
        // Living cabins always get name id 1001, overriding the JSON value read above.
        if (type_ == CabinType.living)
        {
            cabinNameId_ = 1001;
        }
        // Crystals arrive as a comma-separated list of ids filling slots 1 to 4 in order, and an
        // empty string clears all four slots. For example "12,40" fills slots 1 and 2 from ids 12
        // and 40 and clears slots 3 and 4. Ids past the fourth are ignored, and a non-numeric
        // entry makes int.Parse throw.
        string tempString = jsonValue.Get("crystals").GetString();
        if (string.IsNullOrEmpty(tempString) == true)
        {
            for (int i = 1; i <= 4; ++i)
            {
                crystals_[i] = null;
            }
        }
        else
        {
            string[] tempSub = tempString.Split(','.ToString().ToCharArray());
            for (int i = 0; i < 4; ++i)
            {
                if (i >= tempSub.Length)
                {
                    crystals_[i + 1] = null;
                    continue;
                }
                crystals_[i + 1] = CrystalManager.GetInstance().Create(int.Parse(tempSub[i]));
            }
        }
        // Business start time and the steal flag are read only for working or upgrading cabins; in
        // any other state both keep their previous values.
        if (IsWorking() || state_ == CabinState.upgrading)
        {
            switch (type_)
            {
                case CabinType.business:
                    LoadBusiness(jsonValue);
                    break;
                case CabinType.military:
                    break;
            }
            isSteal_ = jsonValue.Get("steal").GetInt() > 0 ? true : false;
        }
        return true;
    }

    /// <summary>
    /// Re-reads the cabin from JSON without changing its ship.
    /// </summary>
    public void Refresh(JsonValue jsonValue)
    {
        Init(jsonValue, null);
    }

    public void ClearBonus()
    {
    }

    /// <summary>
    /// Writes each bonus as numbered pairs starting at 1, so two bonuses give militaryType1,
    /// militaryValue1, militaryType2 and militaryValue2. It walks bonuses_ as last stored by
    /// SetBonus rather than making a fresh lookup, and it saves only the base value.
    /// </summary>
    public void SaveMilitary(JsonValue json)
    {
        int index = 1;
        foreach (BattlePropInfo propInfo in bonuses_)
        {
            int typeIndex = propInfo.GetTypeIndex();
            int value = propInfo.GetValue();

            json.Add("militaryType" + index, typeIndex);
            json.Add("militaryValue" + index, value);
            ++index;
        }
    }

    public void LoadBusiness(JsonValue json)
    {
        // The third argument is the fallback used when profitsStatTime is absent: the current game
        // time.
        startTime_ = MiniJson.JsonUtility.GetLong(json, "profitsStatTime", GameManager.GetInstance().GetCurrentTime());
    }

    public void SaveBusiness(JsonValue json)
    {
        json.Add("profitsStatTime", startTime_);
    }

    /// <summary>
    /// Resets this object to a closed, empty cabin at the given index, clearing level, build time,
    /// name id, cached bonuses and business start time. Sailors and crystals are left as they are.
    /// </summary>
    public bool SetupData(int infoIndex, ShipInfo ship)
    {
        ship_ = ship;
        index_ = infoIndex;
        state_ = CabinState.closed;
        level_ = 0;
        buildEndTime_ = 0;
        type_ = GlobalConfig.GetCabinType(index_);
        cabinNameId_ = 0;
        bonuses_ = null;
        startTime_ = 0;
        return true;
    }

    /// <summary>
    /// Writes the common cabin fields plus type-specific data: business cabins add profitsStatTime
    /// and military cabins add their bonus pairs. Crystals, sailors and the steal flag are not
    /// written.
    /// </summary>
    public JsonValue GetJsonData()
    {
        JsonValue newJson = new JsonValue();

        newJson.Add("index", index_);
        newJson.Add("state", GetState());
        newJson.Add("level", level_);
        newJson.Add("buildEndTime", buildEndTime_);
        newJson.Add("cabinNameId", cabinNameId_);
        switch (type_)
        {
            case CabinType.business:
                SaveBusiness(newJson);
                break;
            case CabinType.military:
                SaveMilitary(newJson);
                break;
        }

        return newJson;
    }

    /// <summary>
    /// Puts the cabin into the reset state with level and build time cleared. Name id, sailors and
    /// crystals are kept, and the business start time is zeroed only for business cabins.
    /// </summary>
    public void Clean()
    {
        state_ = CabinState.reset;
        level_ = 0;
        buildEndTime_ = 0;
        type_ = GlobalConfig.GetCabinType(index_);
        if (IsBusinessCabin() == true)
        {
            startTime_ = 0;
        }
    }

    public void AddSailor(SailorInfo sailor)
    {
        sailors_.Add(sailor.GetID());
    }

    /// <summary>
    /// Starts construction with level 1, the given name id and finish time, and the building state.
    /// A later SetState to working copies buildEndTime_ into the business start time.
    /// </summary>
    public void Build(int cabinNameId, int endTime)
    {
        cabinNameId_ = cabinNameId;
        level_ = 1;
        buildEndTime_ = endTime;
        SetState(CabinState.building);
    }

    /// <summary>
    /// A request for the current state does nothing. In every other case state_ ends as newState.
    /// Entering working from upgrading raises the level by one, so level 2 becomes 3. Entering
    /// working from building keeps the level. Entering working from any other state logs an error,
    /// but the change still happens. Every move into working sets startTime_ to buildEndTime_.
    /// </summary>
    public void SetState(CabinState newState)
    {
        if (state_ == newState)
        {
            return;
        }
        switch (newState)
        {
            case CabinState.building:
                break;
            case CabinState.working:
                if (state_ == CabinState.upgrading)
                {
                    level_ += 1;
                    state_ = newState;
                }
                else if (state_ == CabinState.building)
                {
                    state_ = newState;
                }
                else
                {
                    Debug.LogError("error");
                }
                startTime_ = buildEndTime_;
                break;
            case CabinState.upgrading:
                break;
        }
        state_ = newState;
    }

    /// <summary>
    /// Returns the state as its integer value, the form stored in JSON.
    /// </summary>
    public int GetState()
    {
        return (int)state_;
    }

    /// <summary>
    /// Caches the props array that SaveMilitary later writes out.
    /// </summary>
    void SetBonus(BattlePropInfo[] bonuses)
    {
        bonuses_ = bonuses;
    }

    // 获取军舰提供的属性加成
    public int GetSumBonusValue(int propTypeIndex)
    {
        // 生活舱 
        if (type_ == CabinType.living)
        {
            return 0;
        }
        
        // 空舱的时候 没有属性
        if (GetCabinNameId() == 0)
        {
            return 0;
        }

        // The cabin prop array is fetched again for the current level on every call and cached in
        // bonuses_. A prop of the asked type sets sumValue to its base plus additional value.
        int sumValue = 0;
        SetBonus(CabinManager.GetInstance().GetMilitaryProps(this, level_));
        // 军舰加成
        foreach (BattlePropInfo bonus in bonuses_)
        {
            if (bonus.GetTypeIndex() == propTypeIndex)
            {
                sumValue = bonus.GetValue() + bonus.GetAdditionalValue();
            }
        }
        // 军官加成
        SailorInfo sailor = ship_.GetSailor(GetSailorId());
        if (sailor != null)
        {
            // The sailor is asked by prop name, taken from GlobalConfig.BattleProps at the same
            // type index.
            sumValue += sailor.GetBonusValue(GlobalConfig.BattleProps[propTypeIndex]);
        }

        //水晶加成
        foreach (CrystalItem crystal in crystals_.Values)
        {
            if (crystal == null)
            {
                continue;
            }
            if (crystal.GetBattleProp().GetTypeIndex() == propTypeIndex)
            {
                sumValue += crystal.GetBattleProp().GetValue() + crystal.GetBattleProp().GetAdditionalValue();
            }
        }
        return sumValue;
    }

    /// <summary>
    /// Adds each crystal's base plus additional value to the BattleInfo field that matches its prop
    /// type. Living cabins and empty cabins add nothing.
    /// </summary>
    public void AddCrystalBattleInfo(BattleInfo result)
    {
        if (type_ == CabinType.living)
        {
            return;
        }
        // 空舱 没有属性
        if (GetCabinNameId() == 0)
        {
            return;
        }
        foreach (CrystalItem crystal in crystals_.Values)
        {
            if (crystal == null)
            {
                continue;
            }
            int typeIndex = crystal.GetBattleProp().GetTypeIndex();
            if (typeIndex == GlobalConfig.GetBattlePropsIndex("attack"))
            {
                result.attack_ += crystal.GetBattleProp().GetValue() + crystal.GetBattleProp().GetAdditionalValue();
            }
            if (typeIndex == GlobalConfig.GetBattlePropsIndex("armor"))
            {
                result.armor_ += crystal.GetBattleProp().GetValue() + crystal.GetBattleProp().GetAdditionalValue();
            }
            if (typeIndex == GlobalConfig.GetBattlePropsIndex("motion"))
            {
                result.motion_ += crystal.GetBattleProp().GetValue() + crystal.GetBattleProp().GetAdditionalValue();
            }
            if (typeIndex == GlobalConfig.GetBattlePropsIndex("hp"))
            {
                result.hp_ += crystal.GetBattleProp().GetValue() + crystal.GetBattleProp().GetAdditionalValue();
            }
            if (typeIndex == GlobalConfig.GetBattlePropsIndex("crit"))
            {
                result.critical_ += crystal.GetBattleProp().GetValue() + crystal.GetBattleProp().GetAdditionalValue();
            }
            if (typeIndex == GlobalConfig.GetBattlePropsIndex("tenacity"))
            {
                result.tenacity_ += crystal.GetBattleProp().GetValue() + crystal.GetBattleProp().GetAdditionalValue();
            }
            if (typeIndex == GlobalConfig.GetBattlePropsIndex("dodge"))
            {
                result.dodge_ += crystal.GetBattleProp().GetValue() + crystal.GetBattleProp().GetAdditionalValue();
            }
            if (typeIndex == GlobalConfig.GetBattlePropsIndex("hit"))
            {
                result.hit_ += crystal.GetBattleProp().GetValue() + crystal.GetBattleProp().GetAdditionalValue();
            }
        }
    }

    // 军舰的属性
    public void AddCabinBattleInfo(BattleInfo result)
    {
        if (type_ == CabinType.living)
        {
            return;
        }
        // 空舱 没有属性
        if (GetCabinNameId() == 0)
        {
            return;
        }
        // Fetches the props for the current level again, replacing the cached bonuses_.
        SetBonus(CabinManager.GetInstance().GetMilitaryProps(this, level_));
        foreach (BattlePropInfo bonus in bonuses_)
        {
            if (bonus.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("attack"))
            {
                result.attack_ += bonus.GetValue();
            }
            if (bonus.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("armor"))
            {
                result.armor_ += bonus.GetValue();
            }
            if (bonus.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("motion"))
            {
                result.motion_ += bonus.GetValue();
            }
            if (bonus.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("hp"))
            {
                result.hp_ += bonus.GetValue();
            }
            if (bonus.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("crit"))
            {
                result.critical_ += bonus.GetValue();
            }
            if (bonus.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("tenacity"))
            {
                result.tenacity_ += bonus.GetValue();
            }
            if (bonus.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("dodge"))
            {
                result.dodge_ += bonus.GetValue();
            }
            if (bonus.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("hit"))
            {
                result.hit_ += bonus.GetValue();
            }
        }
    }

    /// <summary>
    /// Adds all eight stats of the cabin's first sailor. Living cabins, empty cabins and cabins
    /// where no sailor is found add nothing.
    /// </summary>
    public void AddSailorTrainBattleInfo(BattleInfo result)
    {
        if (type_ == CabinType.living)
        {
            return;
        }
        // 空舱 没有属性
        if (GetCabinNameId() == 0)
        {
            return;
        }
        // 船长及其他成员自己属性
        SailorInfo sailor = ship_.GetSailor(GetSailorId());
        if (sailor == null)
        {
            return;
        }
        result.attack_ += sailor.GetAttack();
        result.armor_ += sailor.GetArmor();
        result.motion_ += sailor.GetMotion();
        result.hp_ += sailor.GetHp();
        result.critical_ += sailor.GetCri();
        result.tenacity_ += sailor.GetTenacity();
        result.dodge_ += sailor.GetDodge();
        result.hit_ += sailor.GetHit();
    }

    /// <summary>
    /// Adds the additional part of each cabin prop, leaving the base part to AddCabinBattleInfo.
    /// </summary>
    public void AddSailorBattleInfo(BattleInfo result)
    {
        // 生活舱 没有属性
        if (type_ == CabinType.living)
        {
            return;
        }
        // 空舱 没有属性
        if (GetCabinNameId() == 0)
        {
            return;
        }
        SetBonus(CabinManager.GetInstance().GetMilitaryProps(this, level_));
        foreach (BattlePropInfo bonus in bonuses_)
        {
            if (bonus.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("attack"))
            {
                result.attack_ += bonus.GetAdditionalValue();
            }
            if (bonus.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("armor"))
            {
                result.armor_ += bonus.GetAdditionalValue();
            }
            if (bonus.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("motion"))
            {
                result.motion_ += bonus.GetAdditionalValue();
            }
            if (bonus.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("hp"))
            {
                result.hp_ += bonus.GetAdditionalValue();
            }
            if (bonus.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("crit"))
            {
                result.critical_ += bonus.GetAdditionalValue();
            }
            if (bonus.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("tenacity"))
            {
                result.tenacity_ += bonus.GetAdditionalValue();
            }
            if (bonus.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("dodge"))
            {
                result.dodge_ += bonus.GetAdditionalValue();
            }
            if (bonus.GetTypeIndex() == GlobalConfig.GetBattlePropsIndex("hit"))
            {
                result.hit_ += bonus.GetAdditionalValue();
            }
        }
    }

    /// <summary>
    /// Returns a fresh lookup for the current level without touching the cached bonuses_.
    /// </summary>
    public BattlePropInfo[] GetBonuses()
    {
        return CabinManager.GetInstance().GetMilitaryProps(this, level_);
    }

    public long GetBusinessStartTime()
    {
        return startTime_;
    }

    /// <summary>
    /// Reads coin capacity from the level config for this name id and level. The lookup must return
    /// an object, because its field is read directly.
    /// </summary>
    public int GetCoinCapacity()
    {
        int result = 0;
        CabinValueConfig cabinConfig = CabinConfigManager.GetInstance().GetLevelValueConfig(GetCabinNameId(), level_);
        result += cabinConfig.coinCapacity_;
        return result;
    }

    /// <summary>
    /// Takes an int although the stored start time is a long.
    /// </summary>
    public void SetBusinessStartTime(int startTime)
    {
        startTime_ = startTime;
    }

    public CabinType GetCabinType()
    {
        return type_;
    }

    /// <summary>
    /// Row is the numeric value of the cabin type.
    /// </summary>
    public int GetRow()
    {
        return (int)type_;
    }

    /// <summary>
    /// Column is the last two decimal digits of the index, so index 305 gives column 5.
    /// </summary>
    public int GetColumn()
    {
        return index_ % 100;
    }

    public int GetLevel()
    {
        return level_;
    }

    // 获取在船上的位置
    public int GetIndex()
    {
        return index_;
    }

    public void SetIndex(int newIndex)
    {
        index_ = newIndex;
    }

    public ShipInfo GetShip()
    {
        return ship_;
    }

    /// <summary>
    /// Living cabins hold as many sailors as their level; every other type holds one.
    /// </summary>
    public int GetCapacity()
    {
        if (type_ == CabinType.living)
        {
            return level_;
        }
        return 1;
    }

    /// <summary>
    /// Order is the sailor's position in the list, or -1 when the sailor is not in it.
    /// </summary>
    public int GetSailorOrder(SailorInfo sailor)
    {
        return sailors_.IndexOf(sailor.GetID());
    }

    public void RemoveSailor(SailorInfo sailor)
    {
        sailors_.Remove(sailor.GetID());
    }

    public long[] GetSailors()
    {
        return sailors_.ToArray();
    }

    /// <summary>
    /// Needs at least one sailor; on an empty list the index throws ArgumentOutOfRangeException.
    /// </summary>
    public SailorInfo GetWorkSailor()
    {
        return ship_.GetSailor(sailors_[0]);
    }

    /// <summary>
    /// The first sailor in the list is the one the battle methods use; -1 means the cabin has none.
    /// </summary>
    public long GetSailorId()
    {
        if (sailors_.Count == 0)
        {
            return -1;
        }
        return sailors_[0];
    }

    /// <summary>
    /// The index must lie within the sailor list, or the List indexer throws.
    /// </summary>
    public long GetSailorId(int index)
    {
        return sailors_[index];
    }

    public string GetTypeText()
    {
        return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalType(type_.ToString()));
    }

    /// <summary>
    /// Non-business cabins are named from their name id; business cabins are named from the model
    /// object name that CabinFactory gives for that id.
    /// </summary>
    public string GetNameText()
    {
        if (IsBusinessCabin() == false)
        {
            return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalId(cabinNameId_.ToString()));
        }
        string cabinTypeName = CabinFactory.GetInstance().GetModelObjectName(GetCabinNameId());
        return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalId(cabinTypeName));
    }

    /// <summary>
    /// A business cabin whose model name is one of those below shows placeholder text while the
    /// session's cut version is under the listed version constant. Other business cabins and all
    /// non-business cabins get their normal description. For example, an Artifact cabin with a cut
    /// version below VERSION_CODE_23 shows dialog_cabin_extra_developing.
    /// </summary>
    public string GetCabinDesc()
    {
        string cabinTypeName = CabinFactory.GetInstance().GetModelObjectName(GetCabinNameId());
        if (IsBusinessCabin() == false)
        {
            return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalDesc(cabinNameId_.ToString()));
        }
        if (cabinTypeName == "Maze")
        {
            if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_21)
            {
                return LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing");
            }
            return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalDesc(cabinTypeName));
        }
        if (cabinTypeName == "Metall")
        {
            if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_21)
            {
                return LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing");
            }
            return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalDesc(cabinTypeName));
        }
        if (cabinTypeName == "Budo")
        {
            if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_21)
            {
                return LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing");
            }
            return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalDesc(cabinTypeName));
        }
        if (cabinTypeName == "Artifact")
        {
            if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_23)
            {
                return LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing");
            }
            return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalDesc(cabinTypeName));
        }

        if (cabinTypeName == "Divine")
        {
            if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_25)
            {
                return LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing");
            }
            return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalDesc(cabinTypeName));
        }
        if (cabinTypeName == "EndlessSea")
        {
            if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_25)
            {
                return LanguageManager.GetInstance().GetText("dialog_cabin_extra_developing");
            }
            return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalDesc(cabinTypeName));
        }
        return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalDesc(cabinTypeName));
    }

    public int GetCabinNameId()
    {
        return cabinNameId_;
    }

    public int GetBuildEndTime()
    {
        return buildEndTime_;
    }

    public void SetBuildEndTime(int buildEndTime)
    {
        buildEndTime_ = buildEndTime;
    }

    public bool IsBuilding()
    {
        return state_ == CabinState.building || state_ == CabinState.upgrading;
    }

    /// <summary>
    /// A cabin in the first column can always be bought. Any other cabin needs the cabin one index
    /// lower to be active, so index 203 checks 202, and GetCabin must return a cabin for that
    /// index.
    /// </summary>
    public bool IsTurnToBought()
    {
        if (GetColumn() == 0)
        {
            return true;
        }
        int preCabinIndex = index_ - 1;
        CabinInfo preCabin = ship_.GetCabin(preCabinIndex);
        if (preCabin.IsActive())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only when the cabin has exactly one sailor and that sailor is at dream work.
    /// </summary>
    public bool IsDreamAt()
    {
        if (sailors_.Count == 1)
        {
            SailorInfo sailor = ship_.GetSailor(sailors_[0]);
            if (sailor.IsAtDreamWork() == true)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Unlike IsActive, this treats the reset state as not open.
    /// </summary>
    public bool IsOpen()
    {
        return (state_ == CabinState.working || state_ == CabinState.building || state_ == CabinState.upgrading);
    }

    /// <summary>
    /// A cabin that is not working counts as full, so no sailor can join it. Otherwise it is full
    /// once the sailor count reaches capacity; a level 3 living cabin with 2 sailors is not full.
    /// </summary>
    public bool IsFull()
    {
        if (!IsWorking())
        {
            return true;
        }
        if (sailors_.Count < GetCapacity())
        {
            return false;
        }
        return true;
    }

    public bool IsSteal()
    {
        return isSteal_;
    }

    public void SetSteal(bool isSteal)
    {
        isSteal_ = isSteal;
    }

    /// <summary>
    /// Any state except closed counts as active, including reset.
    /// </summary>
    public bool IsActive()
    {
        return state_ == CabinState.closed ? false : true;
    }

    public bool IsWorking()
    {
        return state_ == CabinState.working;
    }

    public bool IsLivingCabin()
    {
        return type_ == CabinType.living;
    }

    public bool IsBusinessCabin()
    {
        return type_ == CabinType.business;
    }

    public bool IsMilitaryCabin()
    {
        return type_ == CabinType.military;
    }

    /// <summary>
    /// Returns the live dictionary keyed by slots 1 to 4, so changes made by the caller affect this
    /// cabin.
    /// </summary>
    public Dictionary<int, CrystalItem> GetCrystals()
    {
        return crystals_;
    }

    int index_;
    CabinState state_;
    int level_;
    /// <summary>
    /// Build or upgrade finish time, copied into startTime_ when the cabin starts working.
    /// </summary>
    int buildEndTime_;
    CabinType type_;
    int cabinNameId_;
    /// <summary>
    /// Sailor ids in order; the first is the sailor used by the battle methods.
    /// </summary>
    List<long> sailors_ = new List<long>();
    ShipInfo ship_;
    bool isSteal_;

    long startTime_;

    /// <summary>
    /// Cache of the last GetMilitaryProps result; it is null after SetupData.
    /// </summary>
    BattlePropInfo[] bonuses_;
    /// <summary>
    /// Crystal slots keyed 1 to 4, where a null value marks an empty slot.
    /// </summary>
    Dictionary<int, CrystalItem> crystals_ = new Dictionary<int, CrystalItem>();
}
