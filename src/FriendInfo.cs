/*
 * Holds one friend row parsed from JSON: ids, name, icon, level, ranks, nobility, combat stats and
 * two counters for sending and receiving pp. Instances sort by level, highest first.
 */
using System;
using MiniJson;

public class FriendInfo : IComparable<FriendInfo> {
    private long id_;
    private string gpId_ = string.Empty;
    private string name_ = string.Empty;
    private int icon_;
    private int level_;

    private int arenaRank_;
    private int pillageRank_;
    private int nobility_;
    private int hp_;
    private int attack_;
    private int armor_;
    private int motion_;
    /// <summary>
    /// pp1_ is positive once pp has been sent to this friend; pp2_ is positive while a gift from
    /// them waits to be claimed.
    /// </summary>
    private int pp1_;
    private int pp2_;

    public void Init(JsonValue jsonData) {
        id_ = jsonData.Get("id").GetLong();
        gpId_ = jsonData.Get("gpId").GetString();
        name_ = jsonData.Get("name").GetString();
        icon_ = jsonData.Get("icon").GetInt();
        level_ = jsonData.Get("level").GetInt();

        arenaRank_ = jsonData.Get("arenaRank").GetInt();
        pillageRank_ = jsonData.Get("pillageRank").GetInt();
        nobility_ = jsonData.Get("nobility").GetInt();

        // The stat fields are read from the same object as the rest of the row.
        MiniJson.JsonValue lState = jsonData;
        hp_ = lState.Get("hp").GetInt();
        attack_ = lState.Get("attack").GetInt();
        armor_ = lState.Get("armor").GetInt();
        motion_ = lState.Get("motion").GetInt();
        pp1_ = jsonData.Get("pp1").GetInt();
        pp2_ = jsonData.Get("pp2").GetInt();
    }

    public long GetID() {
        return id_;
    }

    public string GetGpID() {
        return gpId_;
    }

    public void SetGpID(string val) {
        gpId_ = val;
    }

    public string GetName() {
        return name_;
    }

    public void SetName(string val) {
        name_ = val;
    }

    public int GetIcon() {
        return icon_;
    }

    public int GetLevel() {
        return level_;
    }

    public int GetArenaRank() {
        return arenaRank_;
    }

    public int GetPillageRank() {
        return pillageRank_;
    }

    public int GetNobility() {
        return nobility_;
    }

    public int GetHp() {
        return hp_;
    }

    public int GetAttack() {
        return attack_;
    }

    public int GetArmor() {
        return armor_;
    }

    public int GetMotion() {
        return motion_;
    }

    /// <summary>
    /// Marks pp as sent to this friend; HasSendPp then returns true until Init runs again.
    /// </summary>
    public void SendPp() {
        pp1_ = 1;
    }

    public int GetPp1() {
        return pp1_;
    }

    /// <summary>
    /// Any positive value counts as sent.
    /// </summary>
    public bool HasSendPp() {
        return pp1_ > 0;
    }

    /// <summary>
    /// Clears the pending gift so that HasGiftPp returns false; FriendListItemController calls it
    /// after a claim attempt.
    /// </summary>
    public void ResetGiftPp() {
        pp2_ = 0;
    }

    public int GetPp2() {
        return pp2_;
    }

    public bool HasGiftPp() {
        return pp2_ > 0;
    }

    /// <summary>
    /// Sorts descending by level: this at 10 and other at 5 gives -5, so this sorts first; equal
    /// levels give 0.
    /// </summary>
    public int CompareTo(FriendInfo other) {
        return other.GetLevel() - GetLevel();
    }
}
