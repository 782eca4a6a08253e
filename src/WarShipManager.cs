/*
 * Keeps warship type, level and cloth configuration read from three JSON tables, plus the player's
 * owned ships, equipped ship, equipped cloth and sail logos read from a JSON snapshot, all behind
 * one lazily created instance. Init must run before Load, because Load marks cloths as bought
 * inside the cloth cache that Init fills. Level configs are keyed by ShipUtility.GetHashId(id,
 * level, step), so the next level or step is found by rebuilding that key with one number raised.
 * Lookups that miss return the first config Init admitted. Ids below 100 are handled as cloths or
 * suits, and higher ids as warships.
 */
using System;
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

/// <summary>
/// 战舰配置表
/// </summary>
public class WarShipManager
{
    /// <summary>
    /// Each table is read by Init as an array under the key root.
    /// </summary>
    private const string CONFIG_FILE = "GameConfigWarShip";
    private const string LEVEL_CONFIG_FILE = "GameConfigWarShipLevel";
    private const string CLOTH_CONFIG_FILE = "GameConfigShipCloth";

    /// <summary>
    /// 刷新战舰状态界面
    /// </summary>
    public const string REFRESH_EVENT = "WarShipManager_Refresh_Event";


    /// <summary>
    /// Created on the first GetInstance call and reused afterwards.
    /// </summary>
    private static WarShipManager instance_;
    /// <summary>
    /// Type configs keyed by id. It holds only rows whose version code does not exceed the
    /// session's cut version.
    /// </summary>
    private Dictionary<int, RequireConfig> warShipTypeCache_ = new Dictionary<int, RequireConfig>();
    /// <summary>
    /// Level configs keyed by the hash of ship id, level and step, with no version filtering.
    /// </summary>
    private Dictionary<int, WarShipLevelConfig> warShipLevelCache_ = new Dictionary<int, WarShipLevelConfig>();
    /// <summary>
    /// Cloth configs keyed by id. Load, BuyCloth and BuyCloth(int) set the bought state on these
    /// same objects.
    /// </summary>
    private Dictionary<int, ShipClothInfo> warshipClothCache_ = new Dictionary<int, ShipClothInfo>();
    /// <summary>
    /// Ships the player owns, keyed by ship id; Load rebuilds it from each snapshot.
    /// </summary>
    private Dictionary<int, WarShipInfo> warShipInfoCache_ = new Dictionary<int, WarShipInfo>();

    /// <summary>
    /// Both defaults are the first entry admitted by Init, returned whenever a lookup misses; they
    /// are null before Init and after Clear.
    /// </summary>
    private RequireConfig defaultTypeConfig;
    private WarShipLevelConfig defaultLevelConfig;
    /// <summary>
    /// Equipped ship or suit id; values below 100 make GetSuitBonus and GetAddBattleInfo take the
    /// suit branch.
    /// </summary>
    private int shipId_;
    /// <summary>
    /// Ship chosen in the carpenter view; ResetCarpenterShipId sets it back to 0.
    /// </summary>
    private int carpenterShipId_;
    /// <summary>
    /// Equipped cloth id, where 0 means no cloth is worn.
    /// </summary>
    private int clothId_;
    private List<int> sailLogos_ = new List<int>();
    /// <summary>
    /// Set by ExpToLevelConfig: true once the computed exp reaches the max-level config, and false
    /// when a config above the exp is found.
    /// </summary>
    private bool expFull_ = false;

    /// <summary>
    /// Sorts ships ascending by a key: ids up to 100 use the id itself, and larger ids use 100 plus
    /// their type config's order. For example, id 5 gives key 5 and id 203 with order 2 gives key
    /// 102, so id 5 comes first. Returning -1 (bigger) puts x before y.
    /// </summary>
    public class WarShipInfoComparer : IComparer<WarShipInfo>
    {
       
        private const int bigger = -1;
        private const int smaller = 1;

        public int Compare(WarShipInfo xInfo, WarShipInfo yInfo)
        {

            int xId = xInfo.GetId();
            int yId = yInfo.GetId();
            if (xInfo.GetId() > 100)
            {
                // Unknown ids get the default type config's order through GetTypeConfig's
                // fallback.
                RequireConfig xConfig = WarShipManager.GetInstance().GetTypeConfig(xInfo.GetId());
                xId = 100 + xConfig.GetOrder();
            }

            if (yInfo.GetId() > 100)
            {
                RequireConfig yConfig = WarShipManager.GetInstance().GetTypeConfig(yInfo.GetId());
                yId = 100 + yConfig.GetOrder();
            }
            if (xId < yId)
            {
                return bigger;
            }
            else if (xId == yId)
            {
                return 0;
            }
            else
            {
                return smaller;
            }
       }
    }

    /// <summary>
    /// Same scheme as WarShipInfoComparer, but the key for ids above 100 is 100 plus the config's
    /// exp. Equal keys are ordered by ascending level, so exp 50 at level 2 comes before exp 50 at
    /// level 3.
    /// </summary>
    public class WarShipLevelConfigComparer : IComparer<WarShipLevelConfig>
    {

        private const int bigger = -1;
        private const int smaller = 1;

        public int Compare(WarShipLevelConfig xConfig, WarShipLevelConfig yConfig)
        {

            int xId = xConfig.GetId();
            int yId = yConfig.GetId();
            if (xConfig.GetId() > 100)
            {
               
                xId = 100 + xConfig.GetExp();
            }

            if (yConfig.GetId() > 100)
            {
                
                yId = 100 + yConfig.GetExp();
            }
            if (xId < yId)
            {
                return bigger;
            }
            else if (xId == yId)
            {
                if (xConfig.GetLevel() < yConfig.GetLevel())
                {
                    return bigger;
                }
                else if (xConfig.GetLevel() > yConfig.GetLevel())
                {
                    return smaller;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return smaller;
            }
        }
    }

    public WarShipManager()
    {
        
    }

    public static WarShipManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new WarShipManager();
        }
        return instance_;
    }
    /// <summary>
    /// Fills all three caches. When two rows share a key, the later one overwrites the earlier. The
    /// defaults are only set while null, so calling Init again without Clear keeps the old
    /// defaults.
    /// </summary>
    public void Init()
    {
        JsonValue jsonRoot = HTUtility.LoadJsonConfig(CONFIG_FILE).Get("root");

        for (int i = 0; i < jsonRoot.GetLength(); i++)
        {
            RequireConfig warShipConifg = new RequireConfig();
            warShipConifg.Init(jsonRoot.Get(i));
            // Rows introduced after the current client's cut version are skipped entirely, so they
            // never become the default either.
            if (warShipConifg.GetVersionCode() > SessionManager.GetInstance().GetCutVersion())
            {
                continue;
            }
            warShipTypeCache_[warShipConifg.GetId()] = warShipConifg;
            if (defaultTypeConfig == null)
            {
                defaultTypeConfig = warShipConifg;
            }
        }


    jsonRoot = HTUtility.LoadJsonConfig(LEVEL_CONFIG_FILE).Get("root");

    for (int i = 0; i < jsonRoot.GetLength(); i++)
    {
        WarShipLevelConfig warShipLevelConifg = new WarShipLevelConfig();
        warShipLevelConifg.Init(jsonRoot.Get(i));
        warShipLevelCache_[warShipLevelConifg.GetHashId()] = warShipLevelConifg;
        if (defaultLevelConfig == null)
        {
            defaultLevelConfig = warShipLevelConifg;
        }
    }

     jsonRoot = HTUtility.LoadJsonConfig(CLOTH_CONFIG_FILE).Get("root");
     for (int i = 0; i < jsonRoot.GetLength(); i++)
     {
         ShipClothInfo clothconfig = new ShipClothInfo();
         clothconfig.Init(jsonRoot.Get(i));
         if (clothconfig.GetVersionCode() > SessionManager.GetInstance().GetCutVersion())
         {
             continue;
         }
         warshipClothCache_[clothconfig.GetId()] = clothconfig;
     }

    }

    /// <summary>
    /// Rebuilds player state from a snapshot. The equipped suit defaults to 1 when absent and the
    /// cloth defaults to 0. Bought flags already on cloth objects are not reset, only added to.
    /// </summary>
    public void Load(JsonValue json)
    {
        JsonUtility.CopyJsonToIntList(json.Get("sailLogos"), sailLogos_);
        shipId_ = JsonUtility.GetInt(json, "suit", 1);
        // Cleared first, so ships missing from the new snapshot are dropped.
        warShipInfoCache_.Clear();
        JsonValue ships = json.Get("suits");
        for (int i = 0; i < ships.GetLength(); i++)
        {
            WarShipInfo shipinfo = new WarShipInfo();
            shipinfo.Load(ships.Get(i));
            warShipInfoCache_[shipinfo.GetId()] = shipinfo;
        }

        // An empty ships array still leaves one ship built by SetupData in the cache.
        if (warShipInfoCache_.Count == 0)
        {
            WarShipInfo shipinfo = new WarShipInfo();
            shipinfo.SetupData();
            warShipInfoCache_[shipinfo.GetId()] = shipinfo;
        }

        JsonValue clothes = json.Get("cloths");
        for (int i = 0; i < clothes.GetLength(); i++)
        {
            // Each entry is a cloth id used as a key into the cloth cache. Ids not admitted by
            // Init are logged and skipped.
            int shipId = clothes.Get(i).GetInt();
            if (warshipClothCache_.ContainsKey(shipId) == false)
            {
                Debug.Log("no bought cloth id ");
                continue;
            }

            warshipClothCache_[shipId].Bought();
        }

        clothId_ = JsonUtility.GetInt(json, "cloth", 0);

        // Broadcast last, so listeners read the fully updated state.
        EventNotificationCenter.GetInstance().Broadcast(REFRESH_EVENT);
    }

    /// <summary>
    /// Empties the four caches and the defaults. shipId_, clothId_, carpenterShipId_, sailLogos_
    /// and expFull_ keep their values, so Init and Load are needed again before use.
    /// </summary>
    public void Clear()
    {
        warshipClothCache_.Clear();
        warShipTypeCache_.Clear();
        warShipLevelCache_.Clear();
        warShipInfoCache_.Clear();
        defaultTypeConfig = null;
        defaultLevelConfig = null;
    }
    public bool HasExpFull()
    {
        return expFull_;
    }

    /// <summary>
    /// Precondition: shipId_ must be a key of the owned ships, otherwise the Dictionary indexer
    /// throws KeyNotFoundException.
    /// </summary>
    public WarShipInfo GetSelectedShipInfo()
    {
        return warShipInfoCache_[shipId_];
    }

    /// <summary>
    /// Same precondition for carpenterShipId_, which is 0 after ResetCarpenterShipId.
    /// </summary>
    public WarShipInfo GetCarpenterSelectedShipInfo()
    {
        return warShipInfoCache_[carpenterShipId_];
    }

    public int GetCarpenterId()
    {
        return carpenterShipId_;
    }

    public void SetCarpenterShipId(WarShipInfo warShipInfo)
    {
        carpenterShipId_ = warShipInfo.GetId();
    }

    public void ResetCarpenterShipId()
    {
        carpenterShipId_ = 0;
    }

    public void SetSailLogos(JsonValue json)
    {
        JsonUtility.CopyJsonToIntList(json, sailLogos_);
    }

    /// <summary>
    /// Linear scan of the logo list.
    /// </summary>
    public bool IsInSailLogos(int sailLogo)
    {
        foreach(int logo in sailLogos_)
        {
            if (logo == sailLogo)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the field itself, so callers that modify the list modify the manager's state.
    /// </summary>
    public List<int> GetSailLogos()
    {
        return sailLogos_;
    }

    public WarShipLevelConfig GetShipLevelConfig(WarShipInfo warShipInfo)
    {
        int hashId = ShipUtility.GetHashId(warShipInfo.GetId(), warShipInfo.GetLevel(), warShipInfo.GetStep());
        if (!warShipLevelCache_.ContainsKey(hashId))
        {
            return defaultLevelConfig;
        }
        return warShipLevelCache_[hashId];
    }

    /// <summary>
    /// The step comes from levelConfig on both sides of the comparison, so whether the two keys
    /// match depends on the selected ship's id and level against the config's id and level.
    /// </summary>
    public bool IsEquiped(WarShipLevelConfig levelConfig)
    {
        WarShipInfo warShipInfo = GetSelectedShipInfo();
        int currId = ShipUtility.GetHashId(warShipInfo.GetId(), warShipInfo.GetLevel(), levelConfig.GetStep());
        int newId = levelConfig.GetHashId();
        return currId == newId;

    }

    public bool IsEquiped(WarShipInfo warShipInfo)
    {
        return warShipInfo.GetId() == shipId_;
    }

    /// <summary>
    /// Level 1, step 0 is the key of a type's starting config; the int overload below builds the
    /// same key from a bare id.
    /// </summary>
    public WarShipLevelConfig GetFirstLevelConfig(RequireConfig typeConfig)
    {
        int hashId = ShipUtility.GetHashId(typeConfig.GetId(), 1, 0);
        if (!warShipLevelCache_.ContainsKey(hashId))
        {
            return defaultLevelConfig;
        }
        return warShipLevelCache_[hashId];

    }

    public WarShipLevelConfig GetFirstLevelConfig(int typeId)
    {
        int hashId = ShipUtility.GetHashId(typeId, 1, 0);
        if (!warShipLevelCache_.ContainsKey(hashId))
        {
            return defaultLevelConfig;
        }
        return warShipLevelCache_[hashId];

    }

    public RequireConfig GetTypeConfig(int id)
    {
        if (!warShipTypeCache_.ContainsKey(id))
        {
            return defaultTypeConfig;
        }
        return warShipTypeCache_[id];
        
    }

    /// <summary>
    /// Steps to the adjacent id, for example 203 to 204, and returns the default when that id was
    /// not admitted.
    /// </summary>
    public RequireConfig GetNextTypeConfig(int id)
    {
        if(!warShipTypeCache_.ContainsKey(id+1))
        {
            return defaultTypeConfig;
        }
        return warShipTypeCache_[id + 1];
    }

    public RequireConfig GetPreTypeConfig(int id)
    {
        if (!warShipTypeCache_.ContainsKey(id - 1))
        {
            return defaultTypeConfig;
        }
        return warShipTypeCache_[id - 1];
    }

    /// <summary>
    /// Same ship and level with the step raised by one. The default is returned past the last step.
    /// </summary>
    public WarShipLevelConfig GetNextStepConfig(WarShipLevelConfig levelConfig)
    {
        int hashId = ShipUtility.GetHashId(levelConfig.GetId(), levelConfig.GetLevel(), levelConfig.GetStep()+1);
        if (!warShipLevelCache_.ContainsKey(hashId))
        {
            return defaultLevelConfig;
        }
        return warShipLevelCache_[hashId];

    }

    /// <summary>
    /// Raises the config's exp by exp * AdditionExpWarShipInherit / 100, in integer arithmetic. It
    /// then walks this ship's configs in ascending exp order and returns the last one not above the
    /// new total. Example: current exp 200, gained 300 at 80 percent gives 200 + 240 = 440; with
    /// configs at exp 0, 300 and 600 it returns the exp-300 one. If the first config already
    /// exceeds the total, the result is null.
    /// </summary>
    public WarShipLevelConfig ExpToLevelConfig(WarShipLevelConfig levelConfig, int exp)
    {
        int newExp = levelConfig.GetExp() + exp* GlobalConfigManager.AdditionExpWarShipInherit/100;
        WarShipLevelConfig lc = null;
        List<WarShipLevelConfig> list = GetWarShipLevelConfigs(levelConfig);
        foreach (WarShipLevelConfig wc in list)
        {
            if (levelConfig.GetId() == wc.GetId())
            {
                if (wc.GetExp() > newExp)
                {
                    expFull_ = false;
                    return lc;
                }
                else 
                {
                    // Hitting the max-level config ends the walk early and flags the exp as full.
                    if (wc.GetLevel() == GlobalConfigManager.MaxWarshipLevel && wc.GetExp() <= newExp)
                    {
                        expFull_ = true;
                        return wc;
                    }
                    lc = wc;
                }
            }
        }
        // Reached when every config is at or below the new exp without reaching max level, or when
        // the list is empty; expFull_ keeps its previous value.
        Debug.Log("defaultLevelConfig");
        return defaultLevelConfig;
    }

    public WarShipAttrChanInfo GetChangeAttr(WarShipLevelConfig oldLC, WarShipLevelConfig newLc)
    {
        WarShipAttrChanInfo info = new WarShipAttrChanInfo();
        info.Init(oldLC, newLc);
        return info;
    }

    /// <summary>
    /// Next level always starts at step 0.
    /// </summary>
    public WarShipLevelConfig GetNextLevelConfig(WarShipLevelConfig levelConfig)
    {
        int hashId = ShipUtility.GetHashId(levelConfig.GetId(), levelConfig.GetLevel()+1, 0);
        if (!warShipLevelCache_.ContainsKey(hashId))
        {
            return defaultLevelConfig;
        }
        return warShipLevelCache_[hashId];
    }

    /// <summary>
    /// Collects every level and step of one ship. For ids above 100 the comparer orders them by
    /// exp, then level.
    /// </summary>
    public List<WarShipLevelConfig> GetWarShipLevelConfigs(WarShipLevelConfig levelConfig)
    {
        List<WarShipLevelConfig> ret = new List<WarShipLevelConfig>();
        foreach (WarShipLevelConfig warlevelConfig in warShipLevelCache_.Values)
        {
            if (warlevelConfig.GetId() == levelConfig.GetId())
            {
                ret.Add(warlevelConfig);
            }
             
        }
        ret.Sort(new WarShipLevelConfigComparer());

        return ret;
    }

    /// <summary>
    /// Only the steps of a single level. For ids up to 100 the comparer ranks them all equal, and
    /// List.Sort is unstable, so their order is unspecified.
    /// </summary>
    public List<WarShipLevelConfig> GetSameLevelConfigs(WarShipLevelConfig levelConfig)
    {
        List<WarShipLevelConfig> ret = new List<WarShipLevelConfig>();
        foreach (WarShipLevelConfig warlevelConfig in warShipLevelCache_.Values)
        {
            if (warlevelConfig.GetId() == levelConfig.GetId() && warlevelConfig.GetLevel() == levelConfig.GetLevel())
            {
                ret.Add(warlevelConfig);
            }

        }
        ret.Sort(new WarShipLevelConfigComparer());

        return ret;
    }

    /// <summary>
    /// Ignores a ship already flagged as bought or already owned. Otherwise it stores the ship and
    /// then flags it.
    /// </summary>
    public void BoughtWarship(WarShipInfo warShipInfo)
    {
        int id = warShipInfo.GetId();
        if(warShipInfo.IsBought())
        {
            Debug.Log("has bought this ship ");
            return;
        }
        if(warShipInfoCache_.ContainsKey(id))
        {
            Debug.Log("has this warship ");
            return;
        }
        warShipInfoCache_[id] = warShipInfo;
        warShipInfo.Bought();
    }

    /// <summary>
    /// Sets the id without checking ownership; GetSelectedShipInfo later needs this id among owned
    /// ships.
    /// </summary>
    public void EquipShip(WarShipInfo warShipInfo)
    {
        shipId_ = warShipInfo.GetId();
    }

    public bool IsEquipCloth()
    {
        return (clothId_ != 0); 
    }
    public int GetClothId()
    {
        return clothId_;
    }

    public void EquipCloth(ShipClothInfo clothInfo)
    {
        clothId_ = clothInfo.GetId();

    }

    public void TakeOffCloth()
    {
        clothId_ = 0;

    }

    /// <summary>
    /// Flags only the object passed in, with no cache lookup.
    /// </summary>
    public void BuyCloth(ShipClothInfo clothInfo)
    {
        clothInfo.Bought();

    }


    /// <summary>
    /// Ids not in the cloth cache are ignored without a log.
    /// </summary>
    public void BuyCloth(int clothId)
    {
        if (warshipClothCache_.ContainsKey(clothId))
        {
            ShipClothInfo info = warshipClothCache_[clothId];
            info.Bought();
        }

    }


    /// <summary>
    /// Ids below 100 count as owned only if the cloth exists and is bought. Id 100 and above is
    /// checked against owned ships.
    /// </summary>
    public bool HasWarship(int id)
    {
        if (id < 100)
        {
            if (warshipClothCache_.ContainsKey(id))
            {
                ShipClothInfo info = warshipClothCache_[id];
                return info.IsBought();
            }
            else
            {
                return false;
            }
        }
        else
        {
            return warShipInfoCache_.ContainsKey(id);
        }
        
    }
    /// <summary>
    /// Null both when nothing is worn and when the worn id is absent from the cache, for example
    /// after version filtering.
    /// </summary>
    public ShipClothInfo GetClothInfo()
    {
        if (IsEquipCloth() == false)
        {
            return null;
        }

        if (!warshipClothCache_.ContainsKey(clothId_))
        {
            return null;
        }

        return warshipClothCache_[clothId_];
    }


    /// <summary>
    /// Below 100 goes to the cloth path. Otherwise a ship is built from the id and handed to
    /// BoughtWarship, which skips ids already owned.
    /// </summary>
    public void BoughtWarshipOrCloth(int id)
    {
        if (id < 100)
        {
            BuyCloth(id);
            return;
        }

        WarShipInfo info = new WarShipInfo();
        info.Load(id);
        BoughtWarship(info);

    }

    public List<ShipClothInfo> GetShipClothList()
    {
        List<ShipClothInfo> clothList = new List<ShipClothInfo>(warshipClothCache_.Values);
        // Sort with no comparer relies on ShipClothInfo's own comparison.
        clothList.Sort();

        return clothList;
    }

    /// <summary>
    /// Owned ships with ids above 100 only, so low ids are excluded.
    /// </summary>
    public List<WarShipInfo> GetWarShipInfo()
    {
        List<WarShipInfo> ret = new List<WarShipInfo>();
        foreach(WarShipInfo info in warShipInfoCache_.Values)
        {
            if (info.GetId() > 100)
            {
                ret.Add(info);
            }
        }
        ret.Sort(new WarShipInfoComparer());
        return ret;
    }

    public List<WarShipInfo> GetAvailShipInfo()
    {
        List<WarShipInfo> ret = new List<WarShipInfo>(warShipInfoCache_.Values);
        ret.Sort(new WarShipInfoComparer());
        return ret;
    }

    /// <summary>
    /// Owned ships plus one new, unstored placeholder for each admitted type the player does not
    /// own.
    /// </summary>
    public List<WarShipInfo> GetAllShipInfo()
    {
        List<WarShipInfo> ret = new List<WarShipInfo>(warShipInfoCache_.Values);

        foreach (RequireConfig config in warShipTypeCache_.Values)
        {
            if (warShipInfoCache_.ContainsKey(config.GetId()))
            {
                continue;
            }
            WarShipInfo warShipInfo = new WarShipInfo();
            warShipInfo.Load(config.GetId());
            ret.Add(warShipInfo);
        }

        ret.Sort(new WarShipInfoComparer());
        return ret;
    }

    /// <summary>
    /// Suit bonuses apply only while a suit (id below 100) is equipped; warships give 0.
    /// </summary>
    public int GetSuitBonus(string propName)
    {
        if (shipId_ < 100)
        {
            return SuitManager.GetInstance().GetSuitBonus(propName, shipId_);
        }
        return 0;
    
    }

    /// <summary>
    /// A suit yields a BattleInfo with default fields. A warship copies eight stats from its
    /// current level config, which needs the equipped id among owned ships.
    /// </summary>
    public BattleInfo GetAddBattleInfo()
    {
        BattleInfo battleInfo;
        if (shipId_ < 100)
        {
            battleInfo = new BattleInfo();

            return battleInfo;
        }
        else
        {
            WarShipLevelConfig confnig = GetShipLevelConfig(GetSelectedShipInfo());
            battleInfo = new BattleInfo()
            {
                hp_ = confnig.GetHp(),
                attack_ = confnig.GetAttack(),
                armor_ = confnig.GetArmor(),
                motion_ = confnig.GetMotion(),
                hit_ = confnig.GetHit(),
                dodge_ = confnig.GetDodge(),
                critical_ = confnig.GetCritical(),
                tenacity_ = confnig.GetTenacity(),
            };
            return battleInfo;
        }
    }
}
