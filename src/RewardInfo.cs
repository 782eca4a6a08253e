/*
 * Holds what an action grants and what it costs: a fixed set of integer amounts on each side plus
 * two lists of KnapsackItem entries. Init reads the reward and cost lists as JSON arrays nested in
 * the record. InitWithConfig reads the same lists as strings that are parsed first. Both feed one
 * shared loader. Afterwards callers read the amounts through getters, change a few through
 * setters, and query the reward list by KnapsackType, where each lookup uses the first matching
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class RewardInfo
{
    private const string REWARDINFO_JSON_FORMAT = "{{\"root\":{0}}}";
    
    private int pirateCoin_;
    private int exp_;
    private int coin_;
    private int money_;
    private int repute_;
    private int physicalPower_;
    private int addScore_;
    private int fame_;
    private int addDevote_; //阅历值
    private int costPirateCoin_;
    private int costCoin_;
    private int costMoney_;
    private int costRepute_;
    private int costPp_;
    private int costScore_;
    private int costfame_;
    private int costDevote_; //阅历值

    /// <summary>
    /// Reward items and cost items, in the order they appear in the source JSON. Only InitHandler
    /// appends to them and nothing clears them, so initializing the same instance twice leaves the
    /// entries of both calls in the lists.
    /// </summary>
    protected List<KnapsackItem> item_ = new List<KnapsackItem>();
    protected List<KnapsackItem> costItem_ = new List<KnapsackItem>();

    public RewardInfo()
    {
    }

    /// <summary>
    /// Use when rewardInfo and costInfo are JSON arrays inside jsonData itself.
    /// </summary>
    public void Init(JsonValue jsonData)
    {
        InitHandler(jsonData, false);
    }

    /// <summary>
    /// Use when rewardInfo and costInfo are held as string values that must be parsed into JSON
    /// before their entries can be read.
    /// </summary>
    public void InitWithConfig(JsonValue jsonData)
    {
        InitHandler(jsonData, true);
    }

    /// <summary>
    /// Reads nine add amounts and eight cost amounts from fixed keys, then fills both item lists.
    /// isConfig changes only how the two lists are obtained, not which keys are read.
    /// </summary>
    private void InitHandler(JsonValue jsonData, bool isConfig)
    {
        coin_ = jsonData.Get("addCoin").GetInt();
        money_ = jsonData.Get("addMoney").GetInt();
        repute_ = jsonData.Get("addRepute").GetInt();
        physicalPower_ = jsonData.Get("addPp").GetInt();
        addScore_ = jsonData.Get("addScore").GetInt();
        fame_ = jsonData.Get("addFame").GetInt();
        addDevote_ = jsonData.Get("addDevote").GetInt();
        exp_ = jsonData.Get("addExp").GetInt();
        pirateCoin_ = jsonData.Get("addPirateCoin").GetInt();

        costCoin_ = jsonData.Get("costCoin").GetInt();
        costMoney_ = jsonData.Get("costMoney").GetInt();
        costRepute_ = jsonData.Get("costRepute").GetInt();
        costPp_ = jsonData.Get("costPp").GetInt();
        costScore_ = jsonData.Get("costScore").GetInt();
        costfame_ = jsonData.Get("costFame").GetInt();
        costDevote_ = jsonData.Get("costDevote").GetInt();
        costPirateCoin_ = jsonData.Get("costPirateCoin").GetInt();

        JsonValue rewardInfo;
        if (isConfig)
        {
            // In config mode the string under rewardInfo is handed to JsonUtility.ToObjectFromJS
            // to get the array; otherwise the nested value is used as is.
            rewardInfo = JsonUtility.ToObjectFromJS(jsonData.Get("rewardInfo").GetString());
        }
        else
        {
            rewardInfo = jsonData.Get("rewardInfo");
        }

        // A missing or JSON-null list leaves item_ unchanged; otherwise each element becomes a
        // KnapsackItem built by its own Init.
        if (rewardInfo != null && false == rewardInfo.IsNull())
        {
            for (int i = 0; i < rewardInfo.GetLength(); i++)
            {
                KnapsackItem item = new KnapsackItem();
                item.Init(rewardInfo.Get(i));
                item_.Add(item);
            }
        }

        JsonValue costInfo;
        if (isConfig)
        {
            costInfo = JsonUtility.ToObjectFromJS(jsonData.Get("costInfo").GetString());
        }
        else
        {
            costInfo = jsonData.Get("costInfo");
        }

        // Same rule for costs: nothing is added to costItem_ when costInfo is absent or null.
        if (costInfo != null && false == costInfo.IsNull())
        {
            for (int i = 0; i < costInfo.GetLength(); i++)
            {
                KnapsackItem item = new KnapsackItem();
                item.Init(costInfo.Get(i));
                costItem_.Add(item);
            }
        }
    }

    public void SetPirateCoin(int val)
    {
        pirateCoin_ = val;
    }

    public int GetPirateCoin()
    {
        return pirateCoin_;
    }

    public void SetCostPirateCoin(int val)
    {
        costPirateCoin_ = val;
    }

    public int GetCostPirateCoin()
    {
        return costPirateCoin_;
    }

    public bool HasReward()
    {
        // True when coin, money, repute or physical power is above zero, experience is above zero,
        // or at least one reward item exists. Fame, devote, score and pirate coin are not checked,
        // so a reward holding only those reports false.
        return HasCurrency() || GetExp() > 0 || item_.Count > 0;
    }

    public bool HasCurrency()
    {
        // Counts only these four amounts; zero or negative values count as no currency.
        return GetCoin() > 0 || GetMoney() > 0 || GetRepute() > 0 || GetPhysicalPower() > 0;
    }

    // exp
    public void SetExp(int val)
    {
        exp_ = val;
    }

    public int GetExp()
    {
        return exp_;
    }

    // coin
    public void SetCoin(int val)
    {
        coin_ = val;
    }

    public int GetCoin()
    {
        return coin_;
    }

    // add score
    public int GetScore()
    {
        return addScore_;
    }

    // cost score 
    public int GetCostScore()
    {
        return costScore_;
    }

    // money
    public void SetMoney(int val)
    {
        money_ = val;
    }

    public int GetMoney()
    {
        return money_;
    }

    // repute
    public void SetRepute(int val)
    {
        repute_ = val;
    }

    public int GetRepute()
    {
        return repute_;
    }

    //fame
    public void SetFame(int val)
    {
        fame_ = val;
    }

    public int GetFame()
    {
        return fame_;
    }

    //devote
    public void SetDevote(int val)
    {
        addDevote_ = val;
    }

    public int GetDevote()
    {
        return addDevote_;
    }

    public int GetSmallExpBook()
    {
        // Amount of the first ExpBook1 entry in the reward list, or 0 when there is none; later
        // entries of the same type are not summed.
        KnapsackItem item = GetItem(KnapsackType.ExpBook1);
        if (null != item)
        {
            return item.GetNum();
        }
        return 0;
    }

    public int GetLargeExpBook()
    {
        // Same first-match lookup, for ExpBook3.
        KnapsackItem item = GetItem(KnapsackType.ExpBook3);
        if (null != item)
        {
            return item.GetNum();
        }
        return 0;
    }

    // physical power
    public void SetPhysicalPower(int val)
    {
        physicalPower_ = val;
    }

    public int GetPhysicalPower()
    {
        return physicalPower_;
    }

    // cost coin
    public int GetCostCoin()
    {
        return costCoin_;
    }

    // cost money
    public int GetCostMoney()
    {
        return costMoney_;
    }

    // cost repute
    public int GetCostRepute()
    {
        return costRepute_;
    }

    // cost pp
    public int GetCostPp()
    {
        return costPp_;
    }
    // status of cost fame
    public void SetCostFame (int val)
    {
        costfame_ = val;
    }
    //GET//
    public int GetCostFame()
    {
        return costfame_;
    }
    //SET//
    public void SetCostDevote_ (int val)
    {
        costDevote_ = val;
    }
    //GET//
    public int GetCostDevote()
    {
        return costDevote_;
    }

    public bool HasExtraItems()
    {
        return item_.Count > 0;
    }

    public bool HasCostExtraItems()
    {
        return costItem_.Count > 0;
    }

    public List<KnapsackItem> GetItems()
    {
        // Returns the list object itself, so changes made by the caller show up in this
        // RewardInfo.
        return item_;
    }

    public List<KnapsackItem> GetCostItems()
    {
        return costItem_;
    }

    public int GetTokenSailorNum()
    {
        KnapsackItem item = GetItem(KnapsackType.SailorToken);
        if (null != item)
        {
            return item.GetNum();
        }
        return 0;
    }

    public int GetNormalSailorCount()
    {
        KnapsackItem item = GetItem(KnapsackType.Sailor);
        if (null != item)
        {
            return item.GetNum();
        }
        return 0;
    }

    public List<KnapsackItem> GetCurrencyItem()
    {
        // Builds a new list of the reward items whose type IsCurrencyKnapsackType accepts, in
        // their original order; the list comes back empty when none match.
        List<KnapsackItem> li = new List<KnapsackItem>();
        foreach (KnapsackItem ki in item_)
        {
            if (IsCurrencyKnapsackType(ki.GetItemType()))
            {
                li.Add(ki);
            }
        }
        return li;
    }

    public bool HasAdvancedSailor()
    {
        // True as soon as a SuperSailor entry exists, whatever its amount.
        KnapsackItem item = GetItem(KnapsackType.SuperSailor);
        return (null != item);
    }

    public bool HasSailorToken()
    {
        // Unlike GetTokenSailorNum, this checks only presence, so an entry with amount 0 still
        // counts.
        KnapsackItem item = GetItem(KnapsackType.SailorToken);
        return (null != item);
    }

    public bool HasNormalSailor()
    {
        // Based on amount, not presence: a Sailor entry with amount 0 returns false.
        return GetNormalSailorCount() > 0;
    }

    public KnapsackItem GetItem(KnapsackType t)
    {
        // Linear scan of the reward list only, never the cost list; returns the first entry of
        // type t, or null.
        KnapsackItem retItem = null;
        foreach (KnapsackItem item in item_)
        {
            if (item.GetItemType() == t)
            {
                retItem = item;
                break;
            }
        }

        return retItem;
    }

    private bool IsCurrencyKnapsackType(KnapsackType type)
    {
        // Coin, Repute, Money, PhysicalPower and Exp are the item types treated as currency; every
        // other type returns false.
        if (type == KnapsackType.Coin)
        {
            return true;
        }

        if (type == KnapsackType.Repute)
        {
            return true;
        }

        if (type == KnapsackType.Money)
        {
            return true;
        }

        if (type == KnapsackType.PhysicalPower)
        {
            return true;
        }

        if (type == KnapsackType.Exp)
        {
            return true;
        }
        return false;
    }

}
