/*
 * Holds one rob candidate read from the server's player JSON: the base player fields, the coins it
 * owns, what robbing it would give and an optional guard. InitEnemy fills all of this in one pass.
 * RobController sends GetRewardJson back with the rob request, and RobEnemyView shows
 * GetRewardInfo and IsGuard.
 */
using MiniJson;
using System;

public class RobEnemyInfo : RobPlayerInfo
{
    protected int ownCoin_;
    protected MiniJson.JsonValue rewardJson_;
    protected RewardInfo rewardInfo_;
    protected bool isGuard_;
    protected string guardId_;
    protected string guardName_;
    protected int guardLevel_;
    protected int guardNobility_;
    protected int guardWinCount_;

    public RobEnemyInfo()
    {
    }

    public string GetGuardGpId()
    {
        return this.guardId_;
    }

    public int GetGuardLevel()
    {
        return this.guardLevel_;
    }

    public string GetGuardName()
    {
        return this.guardName_;
    }

    public int GetGuardNobility()
    {
        return this.guardNobility_;
    }

    public int GetGuardWinCount()
    {
        return this.guardWinCount_;
    }

    public int GetOwnCoin()
    {
        return this.ownCoin_;
    }

    public MiniJson.JsonValue GetRewardJson()
    {
        return this.rewardJson_;
    }

    public RewardInfo GetRewardInfo()
    {
        return this.rewardInfo_;
    }

    public void InitEnemy(JsonValue json)
    {
        // The base parsers run first; the gpId, rank, coin and nobility lines below then overwrite
        // what they set.
        base.Init(json);
        base.InitBasic(json);
        this.userId_ = json.Get("gpId").GetString();
        this.rank_ = json.Get("rank").GetInt();
        this.ownCoin_ = json.Get("coin").GetInt();
        this.nobility_ = json.Get("nobility").GetInt();
        JsonValue value2 = json.Get("sailorTokens");
        JsonValue container = JsonValue.Array();
        // Each sailor token id becomes one reward entry of type 200 with num 1 and the id as a
        // string; ids 12 and 34 give two entries with data "12" and "34".
        int type = 200;
        for (int i = 0; i < value2.GetLength(); i++)
        {
            JsonValue value3 = value2.Get(i);
            JsonValue value4 = JsonValue.Object();
            value4.Add("type", type);
            value4.Add("num", 1);
            value4.Add("data", value3.GetInt().ToString());
            SailorTokenInfo info = SailorTokenManager.GetInstance().CreateTokenInfo(value3.GetInt(), 1);
            container.Add(value4);
        }
        // The built list is used only when the reply has no rewardInfo. It is also added into json
        // itself, so RewardInfo.Init below reads it, and so does any other holder of this json.
        if (json.Get("rewardInfo").IsNull())
        {
            json.Add("rewardInfo", container);
            this.rewardJson_ = container;
        }
        else
        {
            this.rewardJson_ = json.Get("rewardInfo");
        }
        this.rewardInfo_ = new RewardInfo();
        this.rewardInfo_.Init(json);
        JsonValue value5 = json.Get("guard");
        // A missing or JSON-null guard leaves every guard field at its default value.
        this.isGuard_ = (value5 != null) && !value5.IsNull();
        if (this.isGuard_)
        {
            this.guardId_ = value5.Get("gpId").GetString();
            this.guardNobility_ = value5.Get("nobility").GetInt();
            this.guardLevel_ = value5.Get("level").GetInt();
            this.guardName_ = value5.Get("name").GetString();
            this.guardWinCount_ = value5.Get("successCount").GetInt();
        }
    }

    public bool IsGuard()
    {
        return this.isGuard_;
    }
}
