/*
 * Singleton component that loads the suit and sail-logo tables into dictionaries keyed by id and
 * answers lookups from them. Awake sets the instance, and Init or InitConfig must run before any
 * getter is used. GetSuitBonus adds a suit's base rate for a prop to its sailor rate, but only
 * while the current ship carries the suit's sailor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class SuitManager : MonoBehaviour
{
    private const String SUIT_CONFIG_FILE = @"GameConfigSuit";
    private const String SUIT_SHIP_PATH = @"newShip/Warship/";
    private const String SAIL_LOGO_CONFIG_FILE = @"GameConfigSailLogo";

	private const String SUIT_SHIP_PREFIX = @"ship";
    private static SuitManager instance_;
    private Dictionary<int, SuitConfig> suitMap_ = new Dictionary<int, SuitConfig>();
    private Dictionary<int, RequireConfig> sailLogoMap_ = new Dictionary<int, RequireConfig>();

    public void Awake()
    {
        // If a second instance wakes, an error is logged and the newer instance replaces the older
        // one.
        if (instance_)
        {
            Debug.LogError("Constructor twice!!!");
        }

        instance_ = this;
    }

    public static SuitManager GetInstance()
    {
        return instance_;
    }

    public void InitConfig()
    {
        // Measures wall-clock ticks around Init. Duration makes the elapsed time non-negative even
        // if the clock steps back.
        TimeSpan begin = new TimeSpan(System.DateTime.Now.Ticks);
        Init();
        TimeSpan end = new TimeSpan(System.DateTime.Now.Ticks);
        TimeSpan time_count = end.Subtract(begin).Duration();
        string sec_count = time_count.TotalSeconds.ToString();
        Debug.Log(GetType().Name + " : " + sec_count);
    }

    public void Clear()
    {
        suitMap_.Clear();
        sailLogoMap_.Clear();
    }

    public void Init()
    {
        // Dictionary.Add throws on a duplicate id, so a reload must call Clear first. The same
        // applies to the sail-logo loop below.
        JsonValue root = HTUtility.LoadJsonConfig(SUIT_CONFIG_FILE).Get("root");

        for (int i = 0; i < root.GetLength(); ++i)
        {
            JsonValue jsonValue = root.Get(i);
            SuitConfig suitConfig = new SuitConfig();
            suitConfig.Init(jsonValue);

            suitMap_.Add(suitConfig.id_, suitConfig);
        }

		//init sail logo config
        JsonValue sailLogoRoot = HTUtility.LoadJsonConfig(SAIL_LOGO_CONFIG_FILE).Get("root");

        for (int i = 0; i < sailLogoRoot.GetLength(); ++i)
        {
            JsonValue jsonValue = sailLogoRoot.Get(i);
            RequireConfig sailLogoConfig = new RequireConfig();
            sailLogoConfig.Init(jsonValue);

            sailLogoMap_.Add(sailLogoConfig.id_, sailLogoConfig);
        }
    }

    public RequireConfig GetSailLogoConfig(int sailLogoId)
    {
        RequireConfig sailLogoConfig = null;
        // TryGetValue leaves the result null when the id is unknown, so callers get null rather
        // than an exception.
        sailLogoMap_.TryGetValue(sailLogoId, out sailLogoConfig);
        return sailLogoConfig;
    }

    public RequireConfig[] GetSailLogoConfigArray()
    {
        RequireConfig[] configArray = new RequireConfig[sailLogoMap_.Count];
        // The array follows the dictionary's enumeration order, which the dictionary does not
        // promise to match the order in which entries were loaded.
        sailLogoMap_.Values.CopyTo(configArray, 0);
        return configArray;
    }

    public int GetSailLogoCount()
    {
        return sailLogoMap_.Count;
    }

    public SuitConfig GetSuitConfig(int suitId)
    {
        SuitConfig suitConfig = null;
        suitMap_.TryGetValue(suitId, out suitConfig);
        return suitConfig;
    }

    public SuitConfig[] GetSuitConfigArray()
    {
        SuitConfig[] configArray = new SuitConfig[suitMap_.Count];
        suitMap_.Values.CopyTo(configArray, 0);
        return configArray;
    }

    public int GetSuitCount()
    {
        return suitMap_.Count;
    }

    public int GetSuitBonus(string propName, int selectId)
    {
        // selectId must be a loaded suit id; otherwise suitConfig is null and the next line
        // throws.
        SuitConfig suitConfig = GetSuitConfig(selectId);

		int ret = suitConfig.GetBonusAddRate(propName);

        // Example: a base rate of 5 and a sailor rate of 3 give 8 when the current ship has a
        // sailor with that icon, and 5 otherwise.
        if (PlayerInfo.GetInstance().GetCurShip().HasSailorWithIcon(suitConfig.sailorIcon_))
        {
			ret += suitConfig.GetSailorBonusAddRate(propName);
        }

		return ret;
    }
}
