/*
 * One ranking row parsed from JSON, sortable by rank. Init turns experience into a level through
 * PlayerManager. It then takes value_ from the first present key among pillageCoin, count and
 * seaId, and falls back to the arena reward configured for the row's rank.
 */
using System;

using MiniJson;

public class ArenaRankData : IComparable
{
    public int rank_;
    public string id_;
    public string name_;
    public int nobility_;
    public int level_;
    public int icon_;
    public long coin_;
    public long value_;
    public int fame_;

    public ArenaRankData()
    { }

    public virtual void Init(JsonValue json)
    {
        icon_ = json.Get("icon").GetInt();
        id_ = json.Get("gpId").GetString();
        name_ = json.Get("name").GetString();
        nobility_ = json.Get("nobility").GetInt();
        rank_ = json.Get("rank").GetInt();

        int exp = json.Get("exp").GetInt();
        level_ = PlayerManager.GetInstance().GetLevelByExp(exp);

        fame_ = json.Get("fame").GetInt();

        // Only the pillageCoin branch sets coin_, which keeps the raw amount while value_ holds
        // the GlobalConfig.CalRobCoin result; in the other branches coin_ stays 0.
        if (!json.Get("pillageCoin").IsNull())
        {
            coin_ = json.Get("pillageCoin").GetLong();

            value_ = GlobalConfig.CalRobCoin(coin_);
        }
        else if (!json.Get("count").IsNull())
        {
            value_ = json.Get("count").GetInt();
        }
        else if (!json.Get("seaId").IsNull())
        {
            value_ = json.Get("seaId").GetInt();
        }
        else
        {
            // GetDiamond looks up by rank_, so rank must be read before this point in Init.
            GetDiamond();
        }
    }

    void GetDiamond()
    {
        ArenaRewardConfig arenaRewardConfig = ArenaManager.GetInstance().GetArenaReward(rank_);
        if (arenaRewardConfig != null)
        {
            value_ = arenaRewardConfig.money_;
        }
        else
        {
            value_ = 0;
        }
    }

    /// <summary>
    /// Sorts ascending by rank: rank 3 against rank 5 returns -1, so rank 3 comes first. Any object
    /// that is not an ArenaRankData compares as equal.
    /// </summary>
    public int CompareTo(Object other)
    {
        if (!(other is ArenaRankData))
        {
            return 0;
        }

        ArenaRankData otherObj = other as ArenaRankData;
        if (rank_ < otherObj.rank_)
        {
            return -1;
        }
        else if (rank_ == otherObj.rank_)
        {
            return 0;
        }

        return 1;
    }
}
