/*
 * Singleton store for slot machine data: icon textures, reward combinations and exchange items
 * from two JSON configs, and trade messages from the server. Slot ids are 1-based and map to array
 * index id-1 through GetIdToIndex and GetIndexToId. InitConfig must run before the reward and
 * exchange lookups, and Clear drops both arrays again. Awake registers the scene's instance as the
 * one GetInstance returns.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using MiniJson;

public class SlotManager : MonoBehaviour {
    private const string SLOT_REWARD_CONFIG_PATH = "GameConfigSlotMachine";
    private const string SLOT_EXCHANGE_CONFIG_PATH = "GameConfigSlotReward";
    public Texture[] slotIcons;
    private SlotRewardConfig[] slotRewardConfigs_;
    private SlotExchangeConfig[] slotExchangeConfigs_;
    private static SlotManager instance_ = null;
    private List<StoreTradeInfo> msg_ = new List<StoreTradeInfo>();

    public void Awake()
    {
        instance_ = this;
    }

    public static SlotManager GetInstance()
    {
        if (null == instance_)
        {
            // Without an awakened instance, one is created with new, not attached to any
            // GameObject, and its slotIcons field is unset.
            instance_ = new SlotManager();
        }
        return instance_;
    }

    public Texture GetSlotIcon(int id)
    {
        return slotIcons[GetIdToIndex(id)];
    }

    public int GetSlotId(int index)
    {
        return GetIndexToId(index);
    }

    public int RanIcon()
    {
        // Integer Range excludes the maximum, so 6 icons give index 0 to 5 and ids 1 to 6.
        int index = UnityEngine.Random.Range(0, slotIcons.Length);
        return GetIndexToId(index);
    }

    public void RanSlotRewardId()
    {

    }

    public void Clear()
    {
        slotRewardConfigs_ = null;
        slotExchangeConfigs_ = null;
    }

    public void InitConfig()
    {
        JsonValue jsonRoot = HTUtility.LoadJsonConfig(SLOT_REWARD_CONFIG_PATH).Get("root");
        slotRewardConfigs_ = new SlotRewardConfig[jsonRoot.GetLength()];
        for (int i = 0; i < jsonRoot.GetLength(); i++)
        {
            SlotRewardConfig config = new SlotRewardConfig();
            config.Init(jsonRoot.Get(i));
            // Each reward is stored at rewardId-1, so the ids must run from 1 to the entry count.
            // Exchange configs below keep file order.
            slotRewardConfigs_[GetIdToIndex(config.rewardId)] = config;
        }
        jsonRoot = HTUtility.LoadJsonConfig(SLOT_EXCHANGE_CONFIG_PATH).Get("root");
        slotExchangeConfigs_ = new SlotExchangeConfig[jsonRoot.GetLength()];
        for (int i = 0; i < jsonRoot.GetLength(); i++)
        {
            SlotExchangeConfig config = new SlotExchangeConfig();
            config.Init(jsonRoot.Get(i));
            slotExchangeConfigs_[i] = config;
        }
    }

    /// <summary>
    /// Skips the given config itself by reference and any config with a lower score; a match at an
    /// equal or higher score returns true.
    /// </summary>
    public bool IsMatchOtherRewards(SlotRewardConfig slotRewardConfig, int[] slotIds)
    {
        foreach (SlotRewardConfig targetConfig in slotRewardConfigs_)
        {
            if (targetConfig == slotRewardConfig)
                continue;
            if (targetConfig.slotScore < slotRewardConfig.slotScore)
                continue;
            if (targetConfig.IsEqual(slotIds))
                return true;
        }
        return false;
    }

    public SlotExchangeConfig[] GetSlotExchangeConfigs()
    {
        return slotExchangeConfigs_;
    }

    public SlotRewardConfig[] GetSlotRewardConfigs()
    {
        return slotRewardConfigs_;
    }

    public SlotRewardConfig GetSlotRewardConfig(int id)
    {
        // Ids outside 1 to the array length, including 0 and negatives, return null instead of
        // throwing.
        int index = GetIdToIndex(id);
        if (index < 0)
            return null;
        if (index >= slotRewardConfigs_.Length)
            return null;
        return slotRewardConfigs_[GetIdToIndex(id)];
    }

    public SlotRewardConfig GetRanSlotRewardConfig()
    {
        return slotRewardConfigs_[UnityEngine.Random.Range(0, slotRewardConfigs_.Length)];
    }

    public void Load(JsonValue jsonData)
    {
        int i;
        JsonValue infoArray = jsonData.Get("slotInfo");
        // A missing or empty slotInfo array leaves earlier messages in place; otherwise the list
        // is replaced entirely.
        if (!infoArray.IsNull() && infoArray.GetLength() > 0)
        {
            msg_.Clear();
            for (i = 0; i < infoArray.GetLength(); i++)
            {
                StoreTradeInfo info = new StoreTradeInfo();
                info.Init(infoArray.Get(i));
                msg_.Add(info);
            }
        }
    }

    public List<StoreTradeInfo> GetMsgs()
    {
        return msg_;
    }

    private int GetIdToIndex(int id)
    {
        return id - 1;
    }

    private int GetIndexToId(int index)
    {
        return index + 1;
    }
}
