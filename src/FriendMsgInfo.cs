/*
 * Holds one friend message parsed from server or cache JSON, and writes it back in the same shape.
 * Init fills the fields, then HandleType replaces the display name or builds the content for some
 * message types. Messages sort newest first and compare equal by id alone. FriendManager relies on
 * both rules to order and deduplicate them.
 */
using UnityEngine;
using System;

public class FriendMsgInfo : IComparable<FriendMsgInfo>, IEquatable<FriendMsgInfo> {
    
    private long id_;
    private string name_;
    private string gpId_;
    private long time_;
    private string content_;
    private int type_;
    private int nobility_;
    private bool isLocal_;


    public FriendMsgInfo() {
        
    }

    public void Init(MiniJson.JsonValue jsonData) {
        id_ = jsonData.Get("id").GetLong();
        name_ = jsonData.Get("fromName").GetString();
        gpId_ = jsonData.Get("fromGpId").GetString();
        time_ = jsonData.Get("time").GetLong();
        content_ = MiniJson.JsonUtility.UnEscapeJavascriptString(jsonData.Get("msg").GetString());
        type_ = jsonData.Get("type").GetInt();
        nobility_ = jsonData.Get("nobility").GetInt();
        isLocal_ = jsonData.Get("isLocal").GetInt() > 0;
        HandleType(jsonData);
    }

    /// <summary>
    /// The gpId check runs after the switch. An empty or "0" sender id therefore gets the system
    /// name even on a society message.
    /// </summary>
    public void HandleType(MiniJson.JsonValue jsonData) {
        switch ((MsgInfo.MsgType)type_) {
            case MsgInfo.MsgType.System: {
                    name_ = LanguageManager.GetInstance().GetText("system_nickname");
                    break;
                }
            case MsgInfo.MsgType.BuyMoney: {
                    name_ = LanguageManager.GetInstance().GetText("system_nickname");
                    if (string.IsNullOrEmpty(content_)) {
                        // The content is built from the order fields only when the message carries
                        // no text of its own.
                        content_ = string.Format(LanguageManager.GetInstance().GetText("dialog_msg_buy_money_notify"), jsonData.Get("orderNo").GetString(), jsonData.Get("orinalDeltaMoney").GetInt(), jsonData.Get("deltaMoney").GetInt());
                    }
                    break;
                }
            case MsgInfo.MsgType.Society : {
                    // Cached messages come back with isLocal set by ToJsonValue. The society
                    // format is already in their saved name, so it is not applied a second time.
                    if (!isLocal_) {
                        name_ =  string.Format(LanguageManager.GetInstance().GetText("society_nickname"),name_);
                    }
                    break;
                }
        }
        if (gpId_ == "0" || string.IsNullOrEmpty(gpId_)) {
            name_ = LanguageManager.GetInstance().GetText("system_nickname");
        }
    }

    public long GetID() {
        return id_;
    }

    public string GetName() {
        return name_;
    }

    public string GetContent() {
        return content_;
    }

    public string GetTimeStr() {
        // time_ is scaled by 1000 before conversion, then shown in local time as yyyy-MM-dd HH:mm.
        return HTUtility.ToDataTime(time_ * 1000).ToLocalTime().ToString("yyyy-MM-dd HH:mm");
    }

    public string GetGpID() {
        return gpId_;
    }

    public long GetTime() {
        return time_;
    }

    public bool IsFriendType() {
        return type_ == 4;
    }

    public bool IsSystemType() {
        return type_ == 0;
    }

    public int CompareTo(FriendMsgInfo other) {
        // Sorts by time, descending. Example: with other at 200 and this at 100 the result is 100,
        // so this sorts after the newer message.
        return (int)(other.GetTime() - GetTime());
    }

    public bool Equals(FriendMsgInfo b) {
        return ((GetID() == b.GetID()));
    }

    public int GetNobility() {
        return nobility_;
    }

    public MiniJson.JsonValue ToJsonValue() {
        MiniJson.JsonValue json = MiniJson.JsonValue.Object();
        json.Add("id", id_);
        json.Add("fromName", name_);
        json.Add("fromGpId", gpId_);
        json.Add("time", time_);
        json.Add("msg", MiniJson.JsonUtility.EscapeJavascriptString(content_));
        json.Add("type", type_);
        json.Add("nobility", nobility_);
        // Always written as 1, which marks the saved copy as local when Init reads it back.
        json.Add("isLocal", 1);
        return json;
    }
}
