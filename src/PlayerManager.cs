/*
 * Loads the player level, VIP and VIP item tables from JSON config and derives player progress
 * from them: level from experience, VIP level from a money amount, skill levels, coin capacity and
 * combined battle stats. Init must run before the lookups, since each one reads playerConfig_,
 * vipConfig_ or vipLevelItems_. A level-up runs in stages. A CalPlayerExp* entry point records
 * calExpType_, and CalPlayerExpHandler raises the level locally. A sync request then goes out, and
 * its reply, OnSyncBasicData, reloads data, posts a result message for the Transcript and
 * QuickBattle types and may start a cabin group upgrade handled by OnUpgradeGroups. Player state
 * lives in the PlayerInfo singleton, which most methods read and write.
 */
using MiniJson;
using System.Collections.Generic;
using UnityEngine;
using static SystemDelegate;

public class PlayerManager : MonoBehaviour
{
	/// <summary>
	/// Selects how the sync reply is handled. Transcript and QuickBattle post a before/after stats
	/// message, and Transcript also skips rebuilding cabin and sailor models in OnUpgradeGroups.
	/// </summary>
	public enum CalExpType
    {
        Normal = 1,
        Transcript = 2,
        QuickBattle = 3
    };

    /// <summary>
    /// Set by Awake; a second Awake logs an error and the newer component replaces the first.
    /// GetInstance constructs one with new only when no Awake has stored an instance yet.
    /// </summary>
    private static PlayerManager instance_ = null;
    
    /// <summary>
    /// Level rows in load order; GetPlayerConfig reads the row for level n from index n - 1.
    /// </summary>
    private List<PlayerConfig> playerConfig_ = new List<PlayerConfig>();
    /// <summary>
    /// Highest level_ seen by Init; at or above it the next-level threshold is reported as 0.
    /// </summary>
    private int maxLevel_;
    /// <summary>
    /// Keyed by VIP level; Init inserts with Dictionary.Add, so a repeated level in the config
    /// throws ArgumentException.
    /// </summary>
    private Dictionary<int, VipConfig> vipConfig_ = new Dictionary<int, VipConfig>();
    /// <summary>
    /// VIP item rows grouped by their level; a level with no rows has no key at all.
    /// </summary>
    private Dictionary<int, List<VipItemConfig>> vipLevelItems_ = new Dictionary<int, List<VipItemConfig>>();
    /// <summary>
    /// Unlike maxLevel_, Init does not reset this, so across reloads it can only grow.
    /// </summary>
    private int maxVipLevel_;
    public PlayerManager()
    {
    }

    /// <summary>
    /// Resource names passed to HTUtility.LoadJsonConfig; each table's rows are read as an array
    /// under the root key.
    /// </summary>
    static string PLAYER_CONFIG_NAME = "GameConfigPlayer";
    static string VIP_CONFIG_NAME = "GameConfigVip";
    static string VIP_ITEM_CONFIG_NAME = "GameConfigVipItem";
    static string JSON_CONFIG_ROOT = "root";
    
    private void Awake()
    {
		if(instance_)
            Debug.LogError("Constructor twice!!!");
        instance_ = this;
    }

    public static PlayerManager GetInstance()
    {
		if(null == instance_)
			instance_ = new PlayerManager();
        return instance_;
    }
    
    /// <summary>
    /// Wraps Init with a wall-clock timer; the elapsed seconds are logged only in develop mode.
    /// </summary>
    public void InitConfig ()
    {
        System.TimeSpan t1 = new System.TimeSpan (System.DateTime.Now.Ticks);
        Init();
        System.TimeSpan t2 = new System.TimeSpan (System.DateTime.Now.Ticks);
        System.TimeSpan t3 = t2.Subtract(t1).Duration();
        string s3 = t3.TotalSeconds.ToString ();
        if (SystemConstant.DEVELOP_MODE)
            Debug.Log (this.GetType().Name + " : " + s3);
    }
    
    /// <summary>
    /// Empties the three tables so Init can load again; maxLevel_ and maxVipLevel_ keep their
    /// values until the next Init.
    /// </summary>
    public void Clear()
    {
        playerConfig_.Clear();
        vipConfig_.Clear();
        vipLevelItems_.Clear();
    }
    
    /// <summary>
    /// Appends to the tables without clearing them, so a reload needs Clear first or playerConfig_
    /// gains duplicate rows and vipConfig_.Add throws on a repeated level.
    /// </summary>
    public void Init()
    {
        MiniJson.JsonValue playerJson = HTUtility.LoadJsonConfig(PLAYER_CONFIG_NAME).Get(JSON_CONFIG_ROOT);
        maxLevel_ = 0;
        for (int i = 0; i < playerJson.GetLength(); i++)
        {
            PlayerConfig playerConfig = new PlayerConfig();
            playerConfig.Init(playerJson.Get(i));
            playerConfig_.Add(playerConfig);
            maxLevel_ = Mathf.Max(maxLevel_, playerConfig.level_);
        }

        // Only the VIP table name gets the current language suffix; the player and VIP item tables
        // load under fixed names.
        MiniJson.JsonValue vipJson = HTUtility.LoadJsonConfig(VIP_CONFIG_NAME + LanguageManager.GetInstance().GetLanguageSuffix()).Get(JSON_CONFIG_ROOT);
        for (int i = 0; i < vipJson.GetLength(); i++)
        {
            VipConfig vipConfig = new VipConfig();
            vipConfig.Init(vipJson.Get(i));
            vipConfig_.Add(vipConfig.GetLevel(), vipConfig);
            maxVipLevel_ = Mathf.Max(maxVipLevel_, vipConfig.GetLevel());
        }

        vipJson = HTUtility.LoadJsonConfig(VIP_ITEM_CONFIG_NAME).Get(JSON_CONFIG_ROOT);
        for (int i = 0; i < vipJson.GetLength(); i++)
        {
            VipItemConfig vipItemConfig = new VipItemConfig();
            vipItemConfig.Init(vipJson.Get(i));
            AddVipItem(vipItemConfig);
        }
    }

    /// <summary>
    /// Creates the list on the first item of a level and appends later ones, keeping config order
    /// within each level.
    /// </summary>
    void AddVipItem(VipItemConfig item)
    {
        List<VipItemConfig> list;
        if (vipLevelItems_.TryGetValue(item.GetLevel(), out list))
        {
            list.Add(item);
        }
        else
        {
            list = new List<VipItemConfig>();
            list.Add(item);
            vipLevelItems_.Add(item.GetLevel(), list);
        }
    }

    /// <summary>
    /// Rewrites PlayerInfo's skill availability map in place. Every known skill id is zeroed, owned
    /// skills become 1, then each owned skill gains the current ship's sailor bonus, capped at 10.
    /// Skills not owned stay 0 even when sailors grant a bonus.
    /// </summary>
    public void CalSkillLevel()
    {
        Dictionary<int, int> skillAvailable = PlayerInfo.GetInstance().GetSkillAvailable();
        foreach (int skillId in SkillManager.GetInstance().GetSkillIds())
        {
            skillAvailable[skillId] = 0;
        }
        foreach (int skillKey in PlayerInfo.GetInstance().GetSkills())
        {
            // Owned ids that got no key in the loop above are not inserted.
            if (skillAvailable.ContainsKey(skillKey))
                skillAvailable[skillKey] = 1;
        }
        Dictionary<int, int> shipSkill = PlayerInfo.GetInstance().GetCurShip().GetAllSailorSkills();

        // Stays -1 when no owned skill got a sailor bonus, otherwise it becomes the highest
        // boosted level. An owned skill with bonus 4 reaches 5, and one with bonus 12 is capped at
        // 10, giving 10.
        int levelupSkill = -1;
        foreach (KeyValuePair<int, int> kvp in shipSkill)
        {
            if (skillAvailable.ContainsKey(kvp.Key))
            {
                int level = skillAvailable[kvp.Key];
                if (level > 0)
                {
                    level = Mathf.Min(level + kvp.Value, 10);
                    skillAvailable[kvp.Key] = level;
                    levelupSkill = Mathf.Max(level, levelupSkill);
                }
            }
        }
        RecipeTaskManager.GetInstance().UpdateTask(RecipeTaskConfig.TaskType.ShipSkillMaxLevel, levelupSkill);
    }

    /// <summary>
    /// Capacity is the global base plus the current ship's share, recomputed from scratch on each
    /// call.
    /// </summary>
    public void CalCoinCapacity()
    {
        int coinCapacity = GlobalConfigManager.BaseCoinCapacity;
        coinCapacity += PlayerInfo.GetInstance().GetCurShip().GetCoinCapacity();
        PlayerInfo.GetInstance().SetCoinCapacity(coinCapacity);
    }

    /// <summary>
    /// Does nothing when the player's VIP level has no config row. For each item of that level, one
    /// of four purchase or refresh limits is set from its number. Items of other kinds are skipped,
    /// and a later item of the same kind overwrites an earlier one.
    /// </summary>
    public void InitVipLevel()
    {
        PlayerInfo playerInfo = PlayerInfo.GetInstance();
        VipConfig vipConfig;
        if (vipConfig_.TryGetValue(playerInfo.GetVipLevel(), out vipConfig))
        {
            playerInfo.SetVipStartExp(vipConfig.GetStartExp());
            playerInfo.SetVipEndExp(vipConfig.GetEndExp());
            List<VipItemConfig> vipItemConfigs = GetVipItemConfigs(playerInfo.GetVipLevel());
            foreach (VipItemConfig vipItemConfig in vipItemConfigs ?? new List<VipItemConfig>())
            {
                if (vipItemConfig.IsBuyEngCount())
                {
                    playerInfo.SetBuyPpTotalTimes(vipItemConfig.GetNum());
                }
                else if (vipItemConfig.IsMoneyToCoinCount())
                {
                    playerInfo.SetBuyCoinTotalTimes(vipItemConfig.GetNum());
                }
                else if (vipItemConfig.IsBarRefreshCount())
                {
                    playerInfo.SetRefreshBarTotalTimes(vipItemConfig.GetNum());
                }
                else if (vipItemConfig.IsSkillResetCount())
                {
                    playerInfo.SetRefreshSkillTotalTimes(vipItemConfig.GetNum());
                }
            }
        }
    }

    /// <summary>
    /// Sets the same exp bounds as InitVipLevel, but on another user entity and without the
    /// per-item limits.
    /// </summary>
    public void InitFriendVipLevel(UserEntity player)
    {
        VipConfig vipConfig;
        if (vipConfig_.TryGetValue(player.GetVipLevel(), out vipConfig))
        {
            player.SetVipStartExp(vipConfig.GetStartExp());
            player.SetVipEndExp(vipConfig.GetEndExp());
        }
    }

    /// <summary>
    /// Returns the level of the last row, in dictionary enumeration order, whose start exp the
    /// amount reaches, or 0 when none does. If rows starting at 0, 100 and 500 enumerate in that
    /// order, an amount of 250 gives the level of the 100 row.
    /// </summary>
    public int CalVipLevel(int money)
    {
        int level = 0;
        foreach (var iter in vipConfig_.Values)
        {
            if (money >= iter.GetStartExp())
            {
                level = iter.GetLevel();
            }
        }
        return level;
    }

    public List<VipItemConfig> GetVipItemConfigs(int level)
    {
        // Returns null for a level with no items; InitVipLevel treats that as an empty list.
        if (!vipLevelItems_.ContainsKey(level))
            return null;
        return vipLevelItems_[level];
    }

    /// <summary>
    /// Takes a 1-based level: level 1 reads index 0. A level below 1 or above the row count throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public PlayerConfig GetPlayerConfig(int key)
    {
        return playerConfig_[key - 1];
    }

    /// <summary>
    /// At or above maxLevel_ only the next threshold is set (to 0) and the previous one is left as
    /// it was. Below it, prev and next become the thresholds of the current and the following
    /// level.
    /// </summary>
    public void InitLevel(UserEntity player)
    {
        player.SetLevel(GetLevelByExp(player.GetExp()));
        if (player.GetLevel() >= maxLevel_)
        {
            player.SetNextExp(0);
            return;
        }
        PlayerConfig condition = GetPlayerConfig(player.GetLevel());
        player.SetPrevExp(condition.needExp_);
        condition = GetPlayerConfig(player.GetLevel()+1);
        player.SetNextExp(condition.needExp_);
    }
    
    /// <summary>
    /// Scans every row and keeps the level of the last one whose needExp_ the exp reaches,
    /// defaulting to 1. With thresholds 0, 100 and 300 for levels 1 to 3, exp 150 gives level 2 and
    /// exp 300 gives 3.
    /// </summary>
    public int GetLevelByExp(int exp)
    {        
        int level = 1;
        foreach (PlayerConfig condition in playerConfig_)
        {
            if (exp >= condition.needExp_)
                level = condition.level_;
        }
        return level;
    }

    /// <summary>
    /// Each entry point stores its type before running the handler, because the server reply
    /// handled later reads calExpType_ to choose its branch.
    /// </summary>
    public void CalPlayerExpForQuickBattle()
    {
        calExpType_ = CalExpType.QuickBattle;
        CalPlayerExpHandler();
    }

    public void CalPlayerExpForTranscript()
    {
        calExpType_ = CalExpType.Transcript;
        CalPlayerExpHandler();
    }

    public void CalPlayerExp()
    {
        calExpType_ = CalExpType.Normal;
        CalPlayerExpHandler();
    }
    /// <summary>
    /// Physical power granted by the latest level-up run; OnSyncBasicData subtracts it from current
    /// power to report the amount before the level-up.
    /// </summary>
    int incEng_ = 0;
    /// <summary>
    /// Starts from the stored level and raises PlayerInfo's level one row at a time while the
    /// stored exp reaches the next threshold, updating the exp bar bounds at each step. Example:
    /// level 3 with exp 650 and thresholds 300, 500 and 800 for levels 4 to 6 takes two steps. It
    /// ends at level 5 with prev 500 and next 800, and incEng_ holds the power rewards of levels 4
    /// and 5.
    /// </summary>
    private void CalPlayerExpHandler()
    {
        int exp = PlayerInfo.GetInstance().GetExp();
        int curLevel = PlayerInfo.GetInstance().GetLevel();

        //在最大级，保证正确性；
        int lv = PlayerInfo.GetInstance().GetLevel();
        if (PlayerInfo.GetInstance().GetLevel() >= maxLevel_)
        {
            PlayerInfo.GetInstance().SetNextExp(0);
            return;
        }

        // Reset only after the max-level check, so a call that returns early leaves the previous
        // run's value in place.
        incEng_ = 0;
        PlayerConfig playerConfig = GetPlayerConfig(curLevel + 1);  //获得下一个级别的配置
        while (exp >= playerConfig.needExp_)
        {
            curLevel++;
            incEng_           += playerConfig.rewardPhysicalPower_;   //得到体力
             
            
            PlayerInfo.GetInstance().SetLevel(playerConfig.level_);              //增大等级

            // Reaching the cap stops the loop before the row for curLevel + 1 is read, so
            // GetPlayerConfig is not asked for a level above the cap here.
            if (curLevel >= maxLevel_)
            {
                PlayerInfo.GetInstance().SetNextExp(0);              //收集经验条重置为0；
                break;
            }
            

            PlayerInfo.GetInstance().SetPrevExp(playerConfig.needExp_);         //收集经验条左边设置为当前级别的经验值；
            playerConfig = GetPlayerConfig(curLevel+1);                         //增加等级，以获得下一段的需要经验；
            PlayerInfo.GetInstance().SetNextExp(playerConfig.needExp_);         //收集经验条右边设置为下一等级的经验值（需要经验）;

        }

        //只有升级才广播任务
        if (PlayerInfo.GetInstance().GetLevel() != lv)
        {
            CalPlayerExpCallback();
        }
    }

    /// <summary>
    /// Runs only after a level gain. It updates level tasks, then sends a non-blocking 20004
    /// request whose reply goes to OnSyncBasicData.
    /// </summary>
    void CalPlayerExpCallback()
    {
		TaskManager.GetInstance().ProcessLevelTask();

        SocketNetCommand command = new SocketNetCommand(this, (short)20004, OnSyncBasicData);
        command.SetIsBlock(false);
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// Read when replies arrive, so the type recorded by the most recent entry point decides, even
    /// if that call gained no level.
    /// </summary>
    CalExpType calExpType_;
    /// <summary>
    /// For Transcript and QuickBattle, builds a type 10000 message that pairs stats from before and
    /// after the reply's data is loaded. The "1" fields come from GetBattleInfo(level - 1) before
    /// LoadBasicData, and the "2" fields come from GetBattleInfo(level) after the load and a ship
    /// refresh. Other types only load the data and refresh. Every type ends with CheckShiftShip.
    /// </summary>
    void OnSyncBasicData(MiniJson.JsonValue json)
    {
        if (calExpType_ == CalExpType.Transcript || calExpType_ == CalExpType.QuickBattle)
        {
            MiniJson.JsonValue valueJson = MiniJson.JsonValue.Object();
            int id = 10000;
            int level = PlayerInfo.GetInstance().GetLevel();
            BattleInfo battleInfo = GetBattleInfo(level - 1);
            valueJson.Add("type", id);
            valueJson.Add("hp1", battleInfo.hp_);
            valueJson.Add("attack1", battleInfo.attack_);
            valueJson.Add("armor1", battleInfo.armor_);
            valueJson.Add("motion1", battleInfo.motion_);
            // Current power minus this run's reward, floored at 0, stands in the message for the
            // amount before the level-up.
            valueJson.Add("pp1", Mathf.Max(0, PlayerInfo.GetInstance().GetPhysicalPower() - incEng_));
            // Snapshot of owned skills taken before loading, so the loop below can spot a skill
            // added by the reply.
            List<int> curSkills = new List<int>(PlayerInfo.GetInstance().GetSkills());
            SignInInitManager.GetInstance().LoadBasicData(json);
            PlayerInfo.GetInstance().GetCurShip().RefreshBattleProps();
            battleInfo = GetBattleInfo(level);
            valueJson.Add("hp2", battleInfo.hp_);
            valueJson.Add("attack2", battleInfo.attack_);
            valueJson.Add("armor2", battleInfo.armor_);
            valueJson.Add("motion2", battleInfo.motion_);
            valueJson.Add("pp2", PlayerInfo.GetInstance().GetPhysicalPower());
            valueJson.Add("level", PlayerInfo.GetInstance().GetLevel());
            // Because of the break, only the first new skill in list order is reported.
            foreach (int skill in PlayerInfo.GetInstance().GetSkills())
            {
                if (!curSkills.Contains(skill))
                {
                    valueJson.Add("newSkill", skill);
                    break;
                }
            }
            valueJson.Add("isOpenCabinGroup", PlayerInfo.GetInstance().GetCurShip().CheckShiftShip());            
            // The rating prompt (type 10001) is queued ahead of the level-up message. This happens
            // only when social features are open, the player has not rated yet and the level
            // qualifies.
            if (SessionManager.GetInstance().IsOpenSocial() && 
                !PlayerInfo.GetInstance().IsAppRate() && 
                GlobalConfigManager.ShouldAppRate(PlayerInfo.GetInstance().GetLevel()))
            {
                MiniJson.JsonValue json1 = MiniJson.JsonValue.Object();
                int type = 10001;
                json1.Add("type", type);
                MessageManager.GetInstance().AddMsg(json1);
            }
            MessageManager.GetInstance().AddMsg(valueJson);
        }
        else
        {
            SignInInitManager.GetInstance().LoadBasicData(json);
            PlayerInfo.GetInstance().GetCurShip().RefreshBattleProps();
        }
        CheckShiftShip();
    }

    /// <summary>
    /// When the ship reports that a group shift is due, the next group is activated locally before
    /// 21100 is sent; OnUpgradeGroups then replaces the cabins with the server's list.
    /// </summary>
    void CheckShiftShip()
    {
        if (PlayerInfo.GetInstance().GetCurShip().CheckShiftShip())
        {
            PlayerInfo.GetInstance().GetCurShip().ActiveNextGroup();
            SocketNetCommand command = new SocketNetCommand(this, (short)21100, OnUpgradeGroups);
            command.SetIsBlock(false);
            SocketManager.GetInstance().Send(command);
        }
    }

    /// <summary>
    /// Returns the first i from level up to the row count minus 1 whose cabin group count exceeds
    /// that of level, or -1. With 2 groups at level 5 and 3 first appearing at level 7,
    /// FindNextExpand(5) returns 7. The first pass compares level with itself and cannot match.
    /// </summary>
    public int FindNextExpand(int level)
    {
        PlayerConfig config = GetPlayerConfig(level);
        int currentGroupCount = config.cabinGroupNum_;
        for (int i = level; i < playerConfig_.Count; i++)
        {
            PlayerConfig targetConfig = GetPlayerConfig(i);
            if (targetConfig == null)
                return -1;
            if (currentGroupCount < targetConfig.cabinGroupNum_)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Reloads cabins from the reply and runs PostLoad. Except for Transcript, the cabin and sailor
    /// models are released and then created again, in that order.
    /// </summary>
    public void OnUpgradeGroups(MiniJson.JsonValue json)
    {
        PlayerInfo.GetInstance().GetCurShip().ClearCabin();
        PlayerInfo.GetInstance().GetCurShip().LoadCabins(json.Get("cabins"));
        PlayerInfo.GetInstance().PostLoad();
        if (calExpType_ == CalExpType.Transcript)
            return;

        CabinManager.GetInstance().ReleaseModel();
        SailorManager.GetInstance().ReleaseModel();

        CabinManager.GetInstance().CreateModel();
        SailorManager.GetInstance().CreateModel();
    }

    public int GetMaxLevel()
    {
        return maxLevel_;
    }

    public int GetMaxVipLevel()
    {
        return maxVipLevel_;
    }

    /// <summary>
    /// Sums the flat value of each source with no per-mille scaling; the artifact and divine parts
    /// are added only when the cut version reaches their threshold.
    /// </summary>
    public BattleInfo GetValueBattleInfo()
    {
        BattleInfo valueInfo = new BattleInfo();
        valueInfo.Add(GetBasicBattleInfo())
                    .Add(GetShipValueBattleInfo())
                    .Add(GetCrystalBattleInfo())
                    .Add(GetSailorBattleInfo())
                    .Add(GetSailorTrainBattleInfo())
                    .Add(GetCabinBattleInfo())
                    .Add(GetArmamentBattleInfo())
                    .Add(GetPetsBattleInfo());
        if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_23)
        {
            valueInfo.Add(GetArtifactsBattleInfo());
        }
        if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_25)
        {
            valueInfo.Add(GetDivineBattleInfo());
        }
        return valueInfo;
    }

    /// <summary>
    /// Each stat is the sum of pets, war ship, optional artifact and divine values, the level's
    /// base and the ship bonus, multiplied by a per-mille rate. The rate is the sailor token rate
    /// plus the suit bonus plus the society rate, and the product is divided by 1000 with integer
    /// truncation. Example: a sum of 2000 with rate 1000 + 50 + 0 = 1050 gives 2000 * 1050 / 1000 =
    /// 2100; rates summing to 1000 leave the stat unchanged.
    /// </summary>
    public BattleInfo GetBattleInfo(int level)
    {
        BattleInfo valueInfo = new BattleInfo();
        // Pet and war ship values are summed first and added to the fresh BattleInfo as one part.
        var tmp = PetManager.Instance.GetAddBattleInfo();   
        tmp.Add(WarShipManager.GetInstance().GetAddBattleInfo());
        valueInfo.Add(tmp);
        Debug.Log("GetCutVersion: " + SessionManager.GetInstance().GetCutVersion());
        if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_23)
        {
            BattleInfo artifactsInfo = ArtifactManager.GetInstance().GetAddBattleInfo();
            valueInfo.Add(artifactsInfo);
        }
        if (SessionManager.GetInstance().GetCutVersion() >= GlobalConfig.VERSION_CODE_25)
        {
            BattleInfo divineInfo = DivineManager.GetInstance().GetAddBattleInfo();
            valueInfo.Add(divineInfo);
        }
        
        PlayerConfig condition = GetPlayerConfig(level);
        int sailorTokenBase = SailorTokenManager.GetInstance().CalSailorAddRate();
        Debug.Log("warShip" + valueInfo.hp_ + "SailorTokenManager" + sailorTokenBase 
           + "Player Level base " + condition.baseHp_ + "GetCurShip(船舱+水晶+武器)" + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("hp") 
                                  + "GetSuitBonus(船帆套装)" + WarShipManager.GetInstance().GetSuitBonus("hp") 
                                  + "..SocietySkillManager" + SocietySkillManager.GetInstance().GetSkillAddRate("hp"));
        int addRate = sailorTokenBase
            + WarShipManager.GetInstance().GetSuitBonus("hp")
            + (int)SocietySkillManager.GetInstance().GetSkillAddRate("hp");
        valueInfo.hp_ = (valueInfo.hp_ + condition.baseHp_
                       + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("hp")) * addRate / 1000;
        Debug.Log("warShip" + valueInfo.attack_ + "SailorTokenManager" + sailorTokenBase
                    + "Player Level base " + condition.baseAttack_ + "GetCurShip(船舱+水晶+武器)" + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("attack")
                                           + "GetSuitBonus(船帆套装)" + WarShipManager.GetInstance().GetSuitBonus("attack")
                                           + "..SocietySkillManager" + SocietySkillManager.GetInstance().GetSkillAddRate("attack"));
        addRate = sailorTokenBase
            + WarShipManager.GetInstance().GetSuitBonus("attack")
            + (int)SocietySkillManager.GetInstance().GetSkillAddRate("attack");
        valueInfo.attack_ = (valueInfo.attack_ + condition.baseAttack_
                           + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("attack")) * addRate / 1000;
        addRate = sailorTokenBase
            + WarShipManager.GetInstance().GetSuitBonus("armor")
            + (int)SocietySkillManager.GetInstance().GetSkillAddRate("armor");
        valueInfo.armor_ = (valueInfo.armor_ + condition.baseArmor_
                          + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("armor")) * addRate / 1000;
        addRate = sailorTokenBase
            + WarShipManager.GetInstance().GetSuitBonus("motion")
            + (int)SocietySkillManager.GetInstance().GetSkillAddRate("motion");
        valueInfo.motion_ = (valueInfo.motion_ + condition.baseMotion_
                           + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("motion")) * addRate / 1000;
        addRate = sailorTokenBase
            + WarShipManager.GetInstance().GetSuitBonus("hit")
            + (int)SocietySkillManager.GetInstance().GetSkillAddRate("hit");
        valueInfo.hit_ = (valueInfo.hit_ + condition.baseHit_
                        + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("hit")) * addRate / 1000;
        addRate = sailorTokenBase
            + WarShipManager.GetInstance().GetSuitBonus("dodge")
            + (int)SocietySkillManager.GetInstance().GetSkillAddRate("dodge");
        valueInfo.dodge_ = (valueInfo.dodge_ + condition.baseDodge_
                          + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("dodge")) * addRate / 1000;
        addRate = sailorTokenBase
            + WarShipManager.GetInstance().GetSuitBonus("crit")
            + (int)SocietySkillManager.GetInstance().GetSkillAddRate("crit");
        valueInfo.critical_ = (valueInfo.critical_ + condition.baseCrit_
                             + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("crit")) * addRate / 1000;
        addRate = sailorTokenBase
            + WarShipManager.GetInstance().GetSuitBonus("tenacity")
            + (int)SocietySkillManager.GetInstance().GetSkillAddRate("tenacity");
        valueInfo.tenacity_ = (valueInfo.tenacity_ + condition.baseTenacity_
                             + PlayerInfo.GetInstance().GetCurShip().GetBattlePropBonus("tenacity")) * addRate / 1000;

        return valueInfo;
    }

    /// <summary>
    /// Uses the level currently stored in PlayerInfo.
    /// </summary>
    public BattleInfo GetBattleInfo()
    {
        return GetBattleInfo(PlayerInfo.GetInstance().GetLevel());
    }

    //基础值
    public BattleInfo GetBasicBattleInfo()
    {
        BattleInfo valueInfo = new BattleInfo();
        valueInfo.Add(GetPlayerConfig(PlayerInfo.GetInstance().GetLevel()));
        return valueInfo;
    }

    //战船值
    public BattleInfo GetShipValueBattleInfo()
    {
        return WarShipManager.GetInstance().GetAddBattleInfo();
    }

    //战船呈现比率
    public BattleInfo GetShipRateBattleInfo(BattleInfo valueInfo)
    {
        // Returns only the suit bonus part of valueInfo: each stat times its suit bonus per mille,
        // so attack 2000 with a bonus of 50 gives 100.
        BattleInfo addInfo = new BattleInfo();
        addInfo.attack_ += WarShipManager.GetInstance().GetSuitBonus("attack");
        addInfo.armor_ += WarShipManager.GetInstance().GetSuitBonus("armor");
        addInfo.motion_ += WarShipManager.GetInstance().GetSuitBonus("motion");
        addInfo.hp_ += WarShipManager.GetInstance().GetSuitBonus("hp");
        addInfo.critical_ += WarShipManager.GetInstance().GetSuitBonus("crit");
        addInfo.tenacity_ += WarShipManager.GetInstance().GetSuitBonus("tenacity");
        addInfo.dodge_ += WarShipManager.GetInstance().GetSuitBonus("dodge");
        addInfo.hit_ += WarShipManager.GetInstance().GetSuitBonus("hit");
        return valueInfo.Clone().Multi(addInfo).Divid(1000);
    }

    //水晶
    public BattleInfo GetCrystalBattleInfo()
    {
        return PlayerInfo.GetInstance().GetCurShip().GetCrstalsBattleInfo();
    }
    //船舱   战船（加成）*各项%/1000
    public BattleInfo GetCabinBattleInfo()
    {
        return PlayerInfo.GetInstance().GetCurShip().GetCabinBattleInfo();
    }

    //水手训练   战船（加成）*各项%/1000
    public BattleInfo GetSailorTrainBattleInfo()
    {
        return PlayerInfo.GetInstance().GetCurShip().GetSailorTrainBattleInfo();
    }
    //水手
    public BattleInfo GetSailorBattleInfo()
    {
        return PlayerInfo.GetInstance().GetCurShip().GetSailorBattleInfo();
    }
    
    //武装
    public BattleInfo GetArmamentBattleInfo()
    {
        return ArmamentManager.GetInstance().GetBattleInfo();
    }

    //boss水手
    public BattleInfo GetBossSailorBattleInfo(BattleInfo valueInfo)
    {
        // The token rate minus 1000 goes into addInfo, so only the part of the rate above 1000 is
        // applied, per mille.
        int sailorTokenBase = SailorTokenManager.GetInstance().CalSailorAddRate();
        BattleInfo addInfo = new BattleInfo();
        addInfo.Add(sailorTokenBase - 1000);
        return valueInfo.Clone().Multi(addInfo).Divid(1000);
    }
    //宠物
    public BattleInfo GetPetsBattleInfo()
    {
        return PetManager.Instance.GetAddBattleInfo();
    }

    //社团技能战船值
    public BattleInfo GetSocietyBattleInfo(BattleInfo valueInfo)
    {
        // Works like GetShipRateBattleInfo but with society skill rates, each cast to int before
        // scaling.
        BattleInfo addInfo = new BattleInfo();
        addInfo.attack_ += (int)SocietySkillManager.GetInstance()
                .GetSkillAddRate("attack");
        addInfo.armor_ += (int)SocietySkillManager.GetInstance()
                              .GetSkillAddRate("armor");
        addInfo.motion_ += (int)SocietySkillManager.GetInstance()
                              .GetSkillAddRate("motion");
        addInfo.hp_ += (int)SocietySkillManager.GetInstance()
                              .GetSkillAddRate("hp");
        addInfo.critical_ += (int)SocietySkillManager.GetInstance()
                              .GetSkillAddRate("crit");
        addInfo.tenacity_ += (int)SocietySkillManager.GetInstance()
                              .GetSkillAddRate("tenacity");
        addInfo.dodge_ += (int)SocietySkillManager.GetInstance()
                              .GetSkillAddRate("dodge");
        addInfo.hit_ += (int)SocietySkillManager.GetInstance()
                              .GetSkillAddRate("hit");
        return valueInfo.Clone().Multi(addInfo).Divid(1000);
    }
    
    //神力
    public BattleInfo GetDivineBattleInfo()
    {
        //基准值（神力）
        return DivineManager.GetInstance().GetAddBattleInfo();
    }

    //法宝
    public BattleInfo GetArtifactsBattleInfo()
    {
        return ArtifactManager.GetInstance().GetAddBattleInfo();
    }
}
