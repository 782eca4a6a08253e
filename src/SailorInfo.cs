/*
 * Represents one crew member: identity, star rating, experience and level, dream job, daily repute
 * output and coin cost, current work cabin, training counters, adventure state and a table of
 * battle properties. Init fills it from a full sailor record. InitWithReward reads only display
 * fields, from a reward record that uses different keys. Whenever Init or AddExp changes exp_,
 * CalExp has SailorManager recompute the experience values. SetWorkCabin keeps the work cabin
 * reference and its numeric index together, and CompareTo orders sailors by star, then level,
 * highest first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJson;

public class SailorInfo : System.IComparable
{
    private long id_;               // internal
    private string name_;           // in SailorConfig
    private int icon_;              // 图标索引
    private int star_;              // 星级
    private int exp_;
    private int prevExp_;
    private int nextExp_;
    private int level_;
    private int military_;          // 海战能力
    private int business_;          // 商业能力
    private int skillId_;           // 技能
    private int dreamWork_;//梦想职业   用于计算加成
    private int backRepute_;        // 每天产出的声望        
    private int costCoin_;          // 花费的金钱，每天
    private CabinInfo workCabin_;   // 当前工作输出舱内 null 休整中
    private int shipInfoId_;//用于区分一个用户所用的不同主船
    private bool isMaxLevel_;
    private int addAllRate_;
    private string title_;
    private int trainCount_;
    private int trainMaxCount_;
    /// <summary>
    /// Index of the work cabin, with 0 meaning none; SetWorkCabin keeps it in step with workCabin_,
    /// and ShipInfo reads it when linking sailors to cabins.
    /// </summary>
    private int workCabinId_;
    private int storyId_;
    private string desc_;
    private bool isRisking_;
    private long riskEndTime_;
    private int riskSlot_;

    public enum EState        // 三种状态
    {
        kInBar,     //在客栈 
        kReside,    //在官邸，未工作
        kWork,      //工作中
    }

    // complex settable properties
    private Dictionary<string, int> battleProps_ = new Dictionary<string, int>();

    public SailorInfo()
    {

    }

    public bool Init(JsonValue jsonData)
    {
        id_ = jsonData.Get("id").GetLong();
        name_ = jsonData.Get("name").GetString();
        icon_ = jsonData.Get("icon").GetInt();
        star_ = jsonData.Get("star").GetInt();
        exp_ = jsonData.Get("exp").GetInt();
        // Runs once exp_ has been read and before the remaining fields, handing this sailor to
        // SailorManager.CalSailorExp.
        this.CalExp();
        dreamWork_ = jsonData.Get("dreamWork").GetInt();
        backRepute_ = jsonData.Get("backRepute").GetInt();
        costCoin_ = jsonData.Get("costCoin").GetInt();
        // Read with a default of 0, so a record without workCabinId is treated as not working by
        // ShipInfo.PostLoad.
        workCabinId_ = MiniJson.JsonUtility.GetInt(jsonData, "workCabinId", 0);
        skillId_ = jsonData.Get("skillId").GetInt();
        trainCount_ = jsonData.Get("trainCount").GetInt();
        // Any positive integer means the sailor is out on an adventure; 0 or a negative value
        // means not.
        this.isRisking_ = jsonData.Get("isRisking").GetInt() > 0 ? true : false;
        this.riskEndTime_ = jsonData.Get("riskEndTime").GetLong();
        this.riskSlot_ = jsonData.Get("riskSlot").GetInt();

        JsonValue battleProp = jsonData.Get("prop");
        // Each non-empty name in GlobalConfig.BattleProps gets an entry in battleProps_. When the
        // prop object is JSON null every entry is 0; otherwise the value is read under that same
        // name. The fixed-key getters in the battle props region index this table directly, so a
        // name missing from that list makes its getter throw KeyNotFoundException.
        for (int i = 0; i < GlobalConfig.BattleProps.Length; i++)
        {
            string item_name = GlobalConfig.BattleProps[i];
            if (!string.IsNullOrEmpty(item_name))
            {
                if (battleProp.IsNull())
                {
                    battleProps_[item_name] = 0;
                }
                else
                {
                    battleProps_[item_name] = battleProp.Get(item_name).GetInt();
                }
            }
        }

        return true;
    }

    public bool InitWithReward(JsonValue jsonData)
    {
        // Fills only identity and display fields, from a reward record whose keys differ from Init
        // (sailorName, sailorIcon, sailorStar and so on). Experience, work cabin and battleProps_
        // are left untouched, so on a fresh instance the battle getters find no keys.
        id_ = jsonData.Get("id").GetLong();
        name_ = jsonData.Get("sailorName").GetString();
        icon_ = jsonData.Get("sailorIcon").GetInt();
        star_ = jsonData.Get("sailorStar").GetInt();
        storyId_ = jsonData.Get("storyId").GetInt();
        desc_ = jsonData.Get("desc").GetString();
        addAllRate_ = jsonData.Get("sailorAddRate").GetInt();
        title_ = jsonData.Get("sailorTitle").GetString();

        return true;
    }

    // 船员排序比较规则
    public int CompareTo(object other)
    {
        // Puts the higher star first and, at equal star, the higher level. Example: star 5 against
        // star 3 returns -1, so the star 5 sailor sorts ahead; equal star and equal level return
        // 0. Any object that is not a SailorInfo compares as equal.
        if (other is SailorInfo)
        {
            SailorInfo otherSailorInfo = (SailorInfo)other;
            if (this.GetStar() < otherSailorInfo.GetStar())
            {
                return 1;
            }
            else
            {
                if (this.GetStar() == otherSailorInfo.GetStar())
                {
                    if (this.GetLevel() < otherSailorInfo.GetLevel())
                    {
                        return 1;
                    }
                    else
                    {
                        if (this.GetLevel() == otherSailorInfo.GetLevel())
                        {
                            return 0;
                        }
                        else
                        {
                            return -1;
                        }
                    }
                }
                else
                {
                    return -1;
                }

            }

        }
        else
        {
            return 0;
        }

    }

    public string GetDreamWorkText()
    {
        // A dream job of 99 stands for every job and gets its own text. Business cabins are
        // translated through their model object name from CabinFactory, and other ids through the
        // id number itself.
        if( dreamWork_ == 99f )
        {
            return LanguageManager.GetInstance().GetText("dialog_all_dream_work");
        }
        else if (CabinConfigManager.GetInstance().IsBusinessCabin(dreamWork_))
        {
            string cabinLocalId = CabinFactory.GetInstance().GetModelObjectName(dreamWork_);
            return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalId(cabinLocalId));
        }
        else
        {
            return LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalId(dreamWork_.ToString()));
        }

    }

    public int GetPropWithCabin(CabinType workType)
    {
        if (workType == CabinType.military)
        {
            return military_;
        }
        else if (workType == CabinType.business)
        {
            return business_;
        }
        else
        {
            return 0;
        }
    }

    public bool IsAtHome()
    {
        return (workCabin_ == null);
    }

    public bool IsWorking()
    {
        return (workCabin_ != null);
    }

    public EState GetState()
    {
        // Only kReside or kWork come out of this method, decided by whether a work cabin is set;
        // kInBar is never returned here.
        if (IsAtHome())
        {
            return EState.kReside;
        }
        else if (IsWorking())
        {
            return EState.kWork;
        }
        else
        {
            return EState.kReside;
        }
    }

    // 船员是否在自己的专业船舱中
    public bool IsAtDreamWork()
    {
        if (workCabin_ == null)
        {
            return false;
        }

        if( dreamWork_ == 99f )
        {
            return true; // 训练师 可以在任何船舱里工作
        }

        if (workCabin_.GetCabinNameId() == dreamWork_)
        {
            return true;
        }

        return false;
    }

    public string GetCurrentWorkText()
    {
        if (!IsWorking())
        {
            return LanguageManager.GetInstance().GetText("cabin_nowork");
        }
        else
        {
            return workCabin_.GetNameText();
        }
    }

    public long GetID()
    {
        return id_;
    }

    public void SetID(long val)
    {
        id_ = val;
    }

    public string GetName()
    {
        return name_;
    }

    public void SetName(string val)
    {
        name_ = val;
    }

    public string GetLocalName()
    {
        UnityEngine.Debug.Log("name_:" + name_);
        // Uses the part of name_ before the first '#' as a text key, or the whole name when there
        // is no '#', and returns that key's text from LanguageManager.
        string[] strArr = name_.Split('#');
        string head = LanguageManager.GetInstance().GetText(strArr[0]);
        return head;
    }

    public int GetIcon()
    {
        return icon_;
    }

    public void SetIcon(int val)
    {
        icon_ = val;
    }

    public string GetIconImage()
    {
        // 拼合icon图片名
        return GlobalConfig.GetSailorIconNameById(icon_);
    }

    public int GetStar()
    {
        return star_;
    }

    public void SetStar(int val)
    {
        star_ = val;
    }

    public void AddExp(int val)
    {
        // Adds to exp_ and then recomputes through CalExp, unlike SetExp, which stores the value
        // without recomputing.
        exp_ += val;
        this.CalExp();
    }

    public int GetExp()
    {
        return exp_;
    }

    public void SetExp(int val)
    {
        exp_ = val;
    }

    public int GetPrevExp()
    {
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

    public int GetLevel()
    {
        return level_;
    }

    public void SetLevel(int val)
    {
        level_ = val;
    }

    public int GetMilitary()
    {
        return military_;
    }

    public void SetMilitary(int val)
    {
        military_ = val;
    }

    public int GetBusiness()
    {
        return business_;
    }

    public void SetBusiness(int val)
    {
        business_ = val;
    }

    public int GetDreamWork()
    {
        return dreamWork_;
    }

    public void SetDreamWork(int val)
    {
        dreamWork_ = val;
    }

    public int GetBackRepute()
    {
        return backRepute_;
    }

    public void SetBackRepute(int val)
    {
        backRepute_ = val;
    }

    public int GetCostCoin()
    {
        return costCoin_;
    }

    public void SetCostCoin(int val)
    {
        costCoin_ = val;
    }

    public CabinInfo GetWorkCabin()
    {
        return workCabin_;
    }

    public void SetWorkCabin(CabinInfo val)
    {
        // Keeps workCabinId_ in step with the reference: null gives 0, otherwise the cabin's
        // index, so GetWorkCabinId always matches the cabin set here.
        workCabin_ = val;
        if (null == val)
        {
            workCabinId_ = 0;
        }
        else
        {
            workCabinId_ = val.GetIndex();
        }
    }

    public int GetShipInfoId()
    {
        return shipInfoId_;
    }

    public void SetShipInfoId(int val)
    {
        shipInfoId_ = val;
    }

    public int GetWorkCabinId()
    {
        return workCabinId_;
    }

    public int GetSkillId()
    {
        return skillId_;
    }

    public void SetSkillId(int val)
    {
        skillId_ = val;
    }

    public bool HasSkill()
    {
        return skillId_ > 0;
    }

    public void SetIsMaxLevel(bool val)
    {
        isMaxLevel_ = val;
    }

    public bool IsMaxLevel()
    {
        return isMaxLevel_;
    }

    public void CalExp()
    {
        // Delegates entirely to SailorManager, which receives this instance.
        SailorManager.GetInstance().CalSailorExp(this);
    }

    public int GetStoryId()
    {
        return storyId_;
    }

    public string GetLocalDesc()
    {
        return LanguageManager.GetInstance().GetText(desc_);
    }

    public void SetTrainCount(int val)
    {
        trainCount_ = val;
    }

    public int GetTrainCount()
    {
        return trainCount_;
    }

    public void SetTrainMaxCount(int val)
    {
        trainMaxCount_ = val;
    }

    public int GetTrainMaxCount()
    {
        return trainMaxCount_;
    }

    #region battle props
    public int GetHp()
    {
        return battleProps_["hp"];
    }

    public int GetAttack()
    {
        return battleProps_["attack"];
    }

    public int GetArmor()
    {
        return battleProps_["armor"];
    }

    public int GetMotion()
    {
        return battleProps_["motion"];
    }

    public int GetCri()
    {
        return battleProps_["crit"];
    }

    public int GetTenacity()
    {
        return battleProps_["tenacity"];
    }

    public int GetHit()
    {
        return battleProps_["hit"];
    }

    public int GetDodge()
    {
        return battleProps_["dodge"];
    }

    public int GetBonusValue(string propTypeStr)
    {
        // Reads one battle property by name; the name must have been loaded by Init.
        return battleProps_[propTypeStr];
    }

    public void AddBonusValue(string propTypeStr, int val)
    {
        // Adds val to an existing entry; the key must already exist, because the current value is
        // read first.
        int oldVal = battleProps_[propTypeStr];
        battleProps_[propTypeStr] = oldVal + val;
    }

    #endregion

    public void SetTitle(string title)
    {
        this.title_ = title;
    }

    public string GetTitle()
    {
        return this.title_;
    }

    public string GetLocalTitle()
    {
        // An empty or null title yields an empty string without a text lookup.
        if( this.title_ == null || this.title_ == string.Empty )
        {
            return string.Empty;
        }

        return LanguageManager.GetInstance().GetText(this.title_);
    }

    public int GetAddAllRate()
    {
        return this.addAllRate_;
    }

    public bool GetIsRisking()
    {
        return this.isRisking_;
    }

    public void SetIsRisking( bool isRisking )
    {
        this.isRisking_ = isRisking;
    }

    public long GetRiskEndTime()
    {
        return this.riskEndTime_;
    }

    public void SetRiskEndTime( long riskEndTime )
    {
        this.riskEndTime_ = riskEndTime;
    }

    public int GetRiskSlot()
    {
        return this.riskSlot_;
    }

    public void SetRiskSlot( int riskSlot )
    {
        this.riskSlot_ = riskSlot;
    }

    public bool IsAdventureOver()
    {
        // True once GameManager's current time has reached riskEndTime_; for example, an end of
        // 1000 and a current time of 1000 already count as over.
        return this.riskEndTime_ - GameManager.GetInstance().GetCurrentTime() <= 0 ? true : false;
    }


}
