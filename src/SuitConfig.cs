/*
 * Parses one suit entry. After the shared RequireConfig fields are read, two rate tables stored as
 * JSON text become maps of battle props: one always applies, the other applies only alongside the
 * sailor whose id is kept in sailorIcon_. Only nonzero rates are stored, so both lookups return 0
 * for any prop missing from its map.
 */
using System;
using System.Collections.Generic;
using MiniJson;

public class SuitConfig : RequireConfig
{
    public Dictionary<String, BattlePropInfo> bonus_ = new Dictionary<string, BattlePropInfo>();
    public Dictionary<String, BattlePropInfo> sailorBonus_ = new Dictionary<string, BattlePropInfo>();
    public int sailorIcon_;

    public override void Init(JsonValue json)
    {
        base.Init(json);

        // addRate is read as a string and parsed into a JsonValue before any prop is looked up in
        // it.
        JsonValue addRateJson = JsonUtility.ToObjectFromJS(json.Get("addRate").GetString());
        InitAddRate(addRateJson, bonus_);

        sailorIcon_ = json.Get("sailorId").GetInt();

        JsonValue sailorAddRateJson = JsonUtility.ToObjectFromJS(json.Get("sailorAddRate").GetString());
        InitAddRate(sailorAddRateJson, sailorBonus_);
    }

    private void InitAddRate(JsonValue addRateJson, Dictionary<String, BattlePropInfo> bonus)
    {
        // The loop starts at index 1, so the name at index 0 is never read. A prop whose rate is 0
        // is skipped, and Dictionary.Add throws if a name appears twice in BattleProps.
        for (int i = 1; i < GlobalConfig.BattleProps.Length; ++i)
        {
            string prop = GlobalConfig.BattleProps[i];
            int add = addRateJson.Get(prop).GetInt();

            if (add == 0)
            {
                continue;
            }

            BattlePropInfo info = new BattlePropInfo();
            info.Init(prop, add);

            bonus.Add(prop, info);
        }
    }

    public int GetBonusAddRate(string name)
    {
        if (!bonus_.ContainsKey(name))
        {
            return 0;
        }

        return bonus_[name].GetValue();
    }

    public int GetSailorBonusAddRate(string name)
    {
        if (!sailorBonus_.ContainsKey(name))
        {
            return 0;
        }

        return sailorBonus_[name].GetValue();
    }
}
