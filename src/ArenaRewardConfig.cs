/*
 * Holds the rewards for one arena rank, read by Init from a config entry with rank, repute, coin
 * and money keys; ArenaManager stores each entry under its rank.
 */
using UnityEngine;
using MiniJson;

public class ArenaRewardConfig
{
    public int rank_;
    public int repute_;
    public int coin_;
    public int money_;

    public void Init(MiniJson.JsonValue requireJson)
    {
        rank_ = requireJson.Get("rank").GetInt();
        repute_ = requireJson.Get("repute").GetInt();
        coin_ = requireJson.Get("coin").GetInt();
        money_ = requireJson.Get("money").GetInt();
    }
}
