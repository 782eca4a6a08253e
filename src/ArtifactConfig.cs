/*
 * Holds one artifact requirement record read from JSON. Init copies the scalar fields, then parses
 * the "knapsack" value, which arrives as a JSON string, into KnapsackArt entries. Each entry takes
 * its type from "id" and its level from "level". Getters expose the values, and CompareTo orders
 * records by order_ so sorted lists follow display order.
 */
using System;
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

public class ArtifactConfig : IComparable
{
    private int id_;
    private JsonValue requireKnapsack_;
    private string name_;

    private string desc_;
    //等级
    private int level_;
    //vip等级
    private int vipLevel_;
    //所需贵族等级
    private int needNobility_;
    //所需故事进度
    private int story_;
    //显示id
    private int order_;
    //货币类型
    private int currencyType_;
    //货币数量
    private int currency_;
    /// <summary>
    /// Filled only by Init, by appending, so a second Init on the same instance adds the entries
    /// again. GetKnapsackAir returns this same list, not a copy.
    /// </summary>
    private List<KnapsackArt> artList = new List<KnapsackArt>();

    public void Init(JsonValue requireJson)
    {
        id_ = requireJson.Get("id").GetInt();
        name_ = requireJson.Get("name").GetString();
        desc_ = requireJson.Get("desc").GetString();
        level_ = requireJson.Get("level").GetInt();
        vipLevel_ = requireJson.Get("vipLevel").GetInt();
        needNobility_ = requireJson.Get("needNobility").GetInt();
        story_ = requireJson.Get("story").GetInt();
        order_ = requireJson.Get("order").GetInt();
        currencyType_ = requireJson.Get("currencyType").GetInt();
        currency_ = requireJson.Get("currency").GetInt();
        // The knapsack field holds JSON text rather than a nested object, so it is parsed on its
        // own; a null or JSON-null result leaves artList empty.
        requireKnapsack_ = JsonUtility.ToObjectFromJS(requireJson.Get("knapsack").GetString());
        if(requireKnapsack_ != null && !requireKnapsack_.IsNull())
        {
            for(int i = 0;i < requireKnapsack_.GetLength();i++)
            {
                KnapsackArt t = new KnapsackArt();
                t.type = requireKnapsack_.Get(i).Get("id").GetInt();
                t.level = requireKnapsack_.Get(i).Get("level").GetInt();
                artList.Add(t);
            }
        }
    }

    public int GetId()
    {
        return id_;
    }

    public string GetName()
    {
        return name_;
    }

    public string GetDesc()
    {
        return desc_;
    }

    public int GetLevel()
    {
        return level_;
    }

    public int GetVipLevel()
    {
        return vipLevel_;
    }

    public int GetNeedNobility()
    {
        return needNobility_;
    }

    public int GetStory()
    {
        return story_;
    }

    public int GetOrder()
    {
        return order_;
    }

    public int GetCurrencyType()
    {
        return currencyType_;
    }

    public int GetCurrency()
    {
        return currency_;
    }

    public List<KnapsackArt> GetKnapsackAir()
    {
        return artList;
    }

    /// <summary>
    /// Anything that is not an ArtifactConfig compares as equal (0) instead of throwing. Otherwise
    /// the order is ascending by order_, e.g. order 2 against 5 gives -1.
    /// </summary>
    public int CompareTo(object other)
    {
        if(!(other is ArtifactConfig))
        {
            return 0;
        }

        ArtifactConfig another = (ArtifactConfig) other;
        if(this.order_ < another.GetOrder())
        {
            return -1;
        }
        else if(this.order_ == another.GetOrder())
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }
}
