/*
 * Holds one warship type row parsed from JSON: id, display order, purchase currency type and
 * amount, required level and VIP level. Instances compare by display order.
 */
using UnityEngine;
using System;
using MiniJson;


public class WarShipTypeConfig:IComparable
{
    private int id_;
    private int currencyType_;
    private int currencyCount_;
    private int limitLevel_;
    private int vipLevel_;
    private int order_;

    public WarShipTypeConfig()
    {
    	
    }

    /// <summary>
    /// The JSON key currency fills the currency count and the key level fills the level limit.
    /// </summary>
    public void Init(JsonValue requireJson)
    {
        id_ = requireJson.Get("id").GetInt();
        order_ = requireJson.Get("order").GetInt();
        currencyType_ = requireJson.Get("currencyType").GetInt();
        currencyCount_ = requireJson.Get("currency").GetInt();
        limitLevel_ = requireJson.Get("level").GetInt();
        vipLevel_ = requireJson.Get("vipLevel").GetInt();
       
    }

    public int GetId()
    {
        return id_;
    }

    public int GetCurrencyType()
    {
        return currencyType_;
    }

    public int GetCurrencyCount()
    {
        return currencyCount_;
    }

    public int GetLimitLevel()
    {
        return limitLevel_;
    }

    public int GetVipLevel()
    {
        return vipLevel_;
    }

    public int GetOrder()
    {
        return order_;
    }


    /// <summary>
    /// Ascending by order, for example order 2 against 5 gives -1.
    /// </summary>
    public int CompareTo(object other)
    {

        // Anything that is not a WarShipTypeConfig, null included, compares as equal.
        if (!(other is WarShipTypeConfig))
        {
            return 0;
        }

        WarShipTypeConfig config = (WarShipTypeConfig)other;



        if (order_ < config.GetOrder())
        {
            return -1;
        }
        else if (order_ == config.GetOrder())
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }


}
