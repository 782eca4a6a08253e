/*
 * Holds a friend's player data for peep mode, filled piece by piece from server JSON. LoadBasic
 * sets the inherited profile fields, society and pets, and merges armaments. LoadCabins and
 * LoadSailors pass their data to the ship info. PostLoad finishes the ship and marks the object
 * ready through IsInitFinish. Rob head data lives in the shared FriendHeadRobInfo instance, not in
 * this object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FriendPlayerInfo : UserEntity {

    private Dictionary<int, ArmamentItem> items_ = new Dictionary<int, ArmamentItem>();
    private List<int> pets_ = new List<int>();
    private bool isInitFinish_;
    private bool isLiked_;
    private SocietyInfo society_;
    

	public FriendPlayerInfo() {}

    public void LoadBasic(MiniJson.JsonValue basicJson) {
        userId_ = NetUtility.GetGameProfileId(basicJson);
        userName_ = basicJson.Get("name").GetString();
        // Missing email, gender and builderNum fall back to "null", "f" and 2; the other fields
        // are read directly.
        email_ = MiniJson.JsonUtility.GetString(basicJson, "email", "null");
        gender_ = MiniJson.JsonUtility.GetString(basicJson, "gender", "f");
        rank_ = basicJson.Get("arenaRank").GetInt();
        robRank_ = basicJson.Get("pillageRank").GetInt();
        moneyTotal_ = basicJson.Get("moneyTotal").GetInt();
        coin_ = basicJson.Get("coin").GetInt();
        money_ = basicJson.Get("money").GetInt();
        exp_ = basicJson.Get("exp").GetInt();
        repute_ = basicJson.Get("repute").GetInt();
        physicalPower_= basicJson.Get("pp").GetInt();
        icon_ = basicJson.Get("icon").GetInt();
        builderNum_ = MiniJson.JsonUtility.GetInt(basicJson, "builderNum", 2);
        SetSelectedSkills(basicJson.Get("selectedSkills"));
        vipLevel_ = basicJson.Get("vipLevel").GetInt();
        vipScore_ = basicJson.Get("vipScore").GetInt();
        nobilityLevel_ = basicJson.Get("nobilityLevel").GetInt();
        shieldTime_ = basicJson.Get("shieldTime").GetLong();
        coinCapacity_ = basicJson.Get("coinCapacity").GetInt();
        // isLiked_ is true when availPraisedCount is above zero; praiseCount feeds likeCount_
        // separately.
        isLiked_ = basicJson.Get("availPraisedCount").GetInt() > 0;
        likeCount_ = basicJson.Get("praiseCount").GetInt();
        LoadArmaments(basicJson.Get("armaments"));
        // A missing society leaves any earlier society_ in place, while pets are cleared and
        // rebuilt on every call.
        if (!basicJson.Get("society").IsNull()) {
            society_ = new SocietyInfo();
            society_.Init(basicJson.Get("society"));
        }
        pets_.Clear();
        if (!basicJson.Get("pet").IsNull()) {
            MiniJson.JsonValue petJson = basicJson.Get("pet");
            for (int i = 0; i < petJson.GetLength(); i++) {
                pets_.Add(petJson.Get(i).GetInt());
            }
        }
    }

    /// <summary>
    /// Merges by part id. A new part is added; a known part is re-initialized and reassembled in
    /// place, so existing references to it stay current. Parts absent from the JSON are kept.
    /// </summary>
    public void LoadArmaments(MiniJson.JsonValue jsonData) {
        if (jsonData == null || jsonData.IsNull()) {
            return;
        }
        for (int i = 0; i < jsonData.GetLength(); i++) {
            ArmamentItem item = new ArmamentItem();
            item.Init(jsonData.Get(i));
            ArmamentManager.GetInstance().Assemble(item);
            ArmamentItem oldItem;
            items_.TryGetValue(item.GetPartId(), out oldItem);
            if (oldItem == null) {
                items_[item.GetPartId()] = item;
            } else {
                oldItem.Init(jsonData.Get(i));
                ArmamentManager.GetInstance().Assemble(oldItem);
            }

        }
    }

    public void LoadRobHeadMsg(MiniJson.JsonValue json) {
        // Clears the shared instance first, so data from a previously viewed friend does not mix
        // in.
        FriendHeadRobInfo.GetInstance().Clear();
        FriendHeadRobInfo.GetInstance().LoadJson(json);
    }

    public FriendHeadRobInfo GetFriendHeadRobInfo() {
        return FriendHeadRobInfo.GetInstance();
    }
    public List<ArmamentItem> GetArmamentItems() {
        // Returns a new list on each call; changing it does not affect items_.
        return items_.Values.ToList();
    }

    public void LoadedPostInit() {
        PlayerManager.GetInstance().InitLevel(this);
        PlayerManager.GetInstance().InitFriendVipLevel(this);
    }

    public void LoadCabins(MiniJson.JsonValue cabinsJson) {
        shipInfo_.LoadCabins(cabinsJson);
    }

    public void LoadSailors(MiniJson.JsonValue sailorJson) {
        shipInfo_.LoadSailors(sailorJson);
    }

    /// <summary>
    /// isInitFinish_ is set only after the ship post-load, so IsInitFinish stays false until this
    /// runs.
    /// </summary>
    public void PostLoad() {
        shipInfo_.PostLoad();
        isInitFinish_ = true;
    }


    #region  --- helper method ---
    public int GetCoin() {
        return coin_;
    }

    public bool IsInitFinish() {
        return isInitFinish_;
    }

    public void SetLiked(bool isLiked) {
        isLiked_ = isLiked;
    }

    public bool IsLiked() {
        return isLiked_;
    }

    public SocietyInfo GetSociety() {
        return society_;
    }

    public List<int> GetPets() {
        return pets_;
    }
    #endregion
}
