/*
 * Keeps the player's friend list, friend messages and friend social logs in memory, plus the
 * friend whose ship is being viewed. After login, LoginPostInit loads the message and social log
 * caches from files keyed by the user id. SaveMsgData and SaveSocialLogData write those same
 * files. AddMsgs and AddSocialLogs merge server data into the collections and write them back.
 * PostLoadScene sends three non-blocking requests whose replies only set the new-message,
 * new-request and tribute indicators. FetchFriendData enters peep mode by creating a
 * FriendPlayerInfo, and SetNullFriendPlayerInfo leaves it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class FriendManager : RootManager {

    private static string CONFIG_ROOT = "root";
    private static string CONFIG_TIMESTAMP = "timestamp";
    private static string SAVE_FILE_FORMAT = "FriendMsgData{0}";
    private static string SOCIAL_LOG_FILE_FORMAT = "FriendSocial{0}";
    /// <summary>
    /// Created by the first GetInstance call and reused after that; Clear empties its data but
    /// keeps the object.
    /// </summary>
    private static FriendManager instance;

    //friend list need save to memory
    private List<FriendInfo> data_ = new List<FriendInfo>();
    /// <summary>
    /// Sorted newest first after every AddMsgs call. Holds at most GlobalConfigManager.MsgMaxCount
    /// entries when that value is positive, and no two entries share an id.
    /// </summary>
    private List<FriendMsgInfo> msgData_ = new List<FriendMsgInfo>();
    /// <summary>
    /// The front holds the oldest kept log; AddSocialLogs drops from the front once the count
    /// passes GlobalConfigManager.LimiFriendSociallogsCount.
    /// </summary>
    private Queue<FriendSocialLog> socialLogData_ = new Queue<FriendSocialLog>();
    private long socialLastTime_ = 0;
    /// <summary>
    /// Time of the newest message seen. It is saved with the message cache and sent as lastTime
    /// when asking the server for new messages.
    /// </summary>
    private long lastTime_ = 0;
    /// <summary>
    /// Non-null while a friend is being viewed; IsFriendPeepMode, GetFriendSocialId and IsFriend
    /// all key off it.
    /// </summary>
    private FriendPlayerInfo friendPlayerInfo_ = null;
    private bool isLoadFriendData_ = false;
    private bool hasNewMsg_;
    private bool hasNewRequest_;
    private int newTributeCount_;

    public static FriendManager GetInstance() {
        if (instance == null) {
            instance = new FriendManager();
        }
        return instance;
    }

    /// <summary>
    /// Resets only the three flags; unlike Clear, the cached lists and timestamps are kept.
    /// </summary>
    public override void Init() {
        isLoadFriendData_ = false;
        hasNewRequest_ = false;
        hasNewMsg_ = false;
    }

    public void LoginPostInit() {
        // A second call only logs the error and carries on. AddMsgs skips ids that are already
        // present, so loading again does not duplicate messages.
        if (msgData_.Count > 0) {
            Debug.LogError("[FriendManager] Don't invoke this method again");
        }
        MiniJson.JsonValue jsonData = null;
        // Any exception from reading or parsing the cache is swallowed. jsonData then stays null,
        // so no cached messages load and lastTime_ keeps its value.
        try {
            jsonData = HTUtility.ReadJsonFromFile(string.Format(SAVE_FILE_FORMAT, PlayerInfo.GetInstance().GetUserId()));
        } catch (System.Exception) {
            
        }
        if (jsonData != null) {
            lastTime_ = jsonData.Get(CONFIG_TIMESTAMP).GetLong();
            //do not save when read from cache file
            AddMsgs(jsonData.Get(CONFIG_ROOT), false);
        }
        //social log
        socialLogData_.Clear();
        // This read is outside the try block, so an exception thrown here is not caught in this
        // method. The queue was cleared just above, so only the file's logs remain.
        MiniJson.JsonValue logJsonData = HTUtility.ReadJsonFromFile(string.Format(SOCIAL_LOG_FILE_FORMAT, PlayerInfo.GetInstance().GetUserId()));
        if (logJsonData != null) {
            socialLastTime_ = logJsonData.Get(CONFIG_TIMESTAMP).GetLong();
            MiniJson.JsonValue jsonValue = logJsonData.Get(CONFIG_ROOT);
            if (!jsonValue.IsNull()) {
                for (int i = 0; i < jsonValue.GetLength(); i++) {
                    FriendSocialLog log = new FriendSocialLog();
                    log.Load(jsonValue.Get(i));
                    socialLogData_.Enqueue(log);
                }
            }
        }
        
    }

    public void SaveMsgData() {
        MiniJson.JsonValue jsonData = MiniJson.JsonValue.Object();
        MiniJson.JsonValue msgListJson = MiniJson.JsonValue.Array();
        foreach (FriendMsgInfo msg in msgData_) {
            msgListJson.Add(msg.ToJsonValue());
        }
        jsonData.Add(CONFIG_ROOT, msgListJson);
        jsonData.Add(CONFIG_TIMESTAMP, lastTime_);
        HTUtility.WriteJsonToFile(jsonData, string.Format(SAVE_FILE_FORMAT, PlayerInfo.GetInstance().GetUserId()));
    }

    public void SaveSocialLogData() {
        MiniJson.JsonValue jsonData = MiniJson.JsonValue.Object();
        MiniJson.JsonValue msgListJson = MiniJson.JsonValue.Array();
        foreach (FriendSocialLog log in socialLogData_) {
            msgListJson.Add(log.Save());
        }
        jsonData.Add(CONFIG_ROOT, msgListJson);
        jsonData.Add(CONFIG_TIMESTAMP, socialLastTime_);
        HTUtility.WriteJsonToFile(jsonData, string.Format(SOCIAL_LOG_FILE_FORMAT, PlayerInfo.GetInstance().GetUserId()));
    }
    
    /// <summary>
    /// Unlike Init, this also drops the in-memory lists and both timestamps. friendPlayerInfo_ and
    /// the tribute count are not reset.
    /// </summary>
    public override void Clear() {
        data_.Clear();
        msgData_.Clear();
        socialLogData_.Clear();
        socialLastTime_ = 0;
        lastTime_ = 0;
        isLoadFriendData_ = false;
        hasNewRequest_ = false;
        hasNewMsg_ = false;
    }

    /// <summary>
    /// A null value leaves the list and isLoadFriendData_ untouched. Otherwise the friend list is
    /// replaced, not merged, and sorted by FriendInfo's own ordering.
    /// </summary>
    public void SetData(MiniJson.JsonValue jsonData) {
        if (jsonData.IsNull()) {
            return;
        }
        isLoadFriendData_ = true;
        data_.Clear();
        for (int i = 0; i < jsonData.GetLength(); i++) {
            FriendInfo friendInfo = new FriendInfo();
            friendInfo.Init(jsonData.Get(i));
            data_.Add(friendInfo);
        }
        data_.Sort();
    }

    /// <summary>
    /// Returns the live list, so changes made through Add, Remove or by callers show up here
    /// without a new SetData.
    /// </summary>
    public List<FriendInfo> GetData() {
        return data_;
    }

    public void Remove(FriendInfo friend) {
        data_.Remove(friend);
    }

    /// <summary>
    /// Appends without re-sorting, so the list can leave the order that SetData produced.
    /// </summary>
    public void Add(FriendInfo friend) {
        data_.Add(friend);
    }

    /// <summary>
    /// Merges a JSON array of messages into msgData_, skipping known ids, trimming to the cap,
    /// sorting newest first and raising lastTime_. Pass false for isSave when the data came from
    /// the cache file.
    /// </summary>
    public void AddMsgs(MiniJson.JsonValue jsonData, bool isSave) {
        if (jsonData.IsNull()) {
            return;
        }
        for (int i = 0; i < jsonData.GetLength(); i++) {
            FriendMsgInfo friendMsgInfo = new FriendMsgInfo();
            friendMsgInfo.Init(jsonData.Get(i));
            // Contains uses FriendMsgInfo's IEquatable Equals, which compares ids only. A resent
            // message with the same id is ignored even if its other fields differ.
            if (msgData_.Contains(friendMsgInfo)) {
                continue;
            } else {
                msgData_.Insert(0, friendMsgInfo);
                // Each new message goes to the front, and the last element is dropped once the cap
                // is passed. Example: with a cap of 3 and times [30, 20, 10], inserting 40 gives
                // four items and 10 is removed. A cap of zero or less disables trimming.
                if (msgData_.Count > GlobalConfigManager.MsgMaxCount && GlobalConfigManager.MsgMaxCount > 0) {
                    msgData_.RemoveAt(msgData_.Count - 1);
                }
            }
        }
        msgData_.Sort();
        // After the descending sort, index 0 holds the newest time, so lastTime_ only moves
        // forward.
        if (msgData_.Count > 0 && lastTime_ < msgData_[0].GetTime()) {
            lastTime_ = msgData_[0].GetTime();
        }
        if (isSave) {
            SaveMsgData();
        }
    }


    /// <summary>
    /// Appends server social logs to the queue, merging steal logs from the same friend that fall
    /// in one time window. It then saves and returns true if anything was queued; a null array
    /// returns false without saving.
    /// </summary>
    public bool AddSocialLogs(MiniJson.JsonValue jsonData) {
        if (jsonData.IsNull()) {
            return false;
        }
        bool hasAdd = false;
        Dictionary<string,FriendSocialLog> lopDic = new Dictionary<string,FriendSocialLog>();
        long curTime = GameManager.GetInstance().GetCurrentTime();
        //reverse , add dividing long time and diff type
        for (int i = jsonData.GetLength()-1; i >= 0; i-- ) {
            FriendSocialLog msgInfo = new FriendSocialLog();
            msgInfo.Load(jsonData.Get(i));
            // Each window is anchored at the first log of its group. Example: with curTime at
            // 1000, a log at 950 stays in the window (difference 50). A log at 800 (difference
            // 200) empties lopDic and becomes the new anchor.
            if (Math.Abs(curTime - msgInfo.GetCreateAt()) > 100) {
                //when long time, clear
                lopDic.Clear();
                curTime = msgInfo.GetCreateAt();
            }
            // The first steal log from a friend in a window is queued and remembered. Later ones
            // from that friend in the same window add their coins to the remembered log and are
            // not queued.
            if (msgInfo.GetLogType() == FriendSocialLogType.steal) {
                if (lopDic.ContainsKey(msgInfo.GetFriendId())) {
                    lopDic[msgInfo.GetFriendId()].AddCoin(msgInfo.GetCoin());
                    continue;
                } else {
                    lopDic[msgInfo.GetFriendId()] = msgInfo;
                }
            }
            socialLogData_.Enqueue(msgInfo);
            hasAdd = true;
            // Dropping one entry after each enqueue holds the queue at the limit by discarding the
            // oldest log.
            if (socialLogData_.Count > GlobalConfigManager.LimiFriendSociallogsCount) {
                socialLogData_.Dequeue();
            }
        }
        if (hasAdd) {
            // Records the local current time, not the newest log's creation time.
            socialLastTime_ = GameManager.GetInstance().GetCurrentTime();
            SaveSocialLogData();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Requires a fetched friend, because friendPlayerInfo_ is dereferenced without a null check.
    /// </summary>
    public FriendHeadRobInfo GetFriendHeadRobInfo() {
        return friendPlayerInfo_.GetFriendHeadRobInfo();
    }

    /// <summary>
    /// Returns a copy in queue order, oldest first, so callers cannot change the queue through it.
    /// </summary>
    public FriendSocialLog[] GetFriendSocialLogs() {
        FriendSocialLog[] retArray = new FriendSocialLog[socialLogData_.Count];
        socialLogData_.CopyTo(retArray, 0);
        return retArray;
    }


    public long GetSocialLastTime() {
        return socialLastTime_;
    }

    public List<FriendMsgInfo> GetMsgData() {
        return msgData_;
    }

    public void RemoveMsg(FriendMsgInfo msg) {
        msgData_.Remove(msg);
    }

    public long GetLastTime() {
        return lastTime_;
    }

    /// <summary>
    /// Replaces any previous friend and enters peep mode as soon as the new object exists, whatever
    /// the fetch result.
    /// </summary>
    public void FetchFriendData(string friendId) {
        friendPlayerInfo_ = new FriendPlayerInfo();
        FriendInfoFetchHelper helper = new FriendInfoFetchHelper(friendPlayerInfo_,friendId);
        helper.FetchFriendData();
    }


    public bool IsFriendPeepMode() {
        return friendPlayerInfo_ != null;
    }

    public FriendPlayerInfo GetFriendPlayerInfo() {
        return friendPlayerInfo_;
    }

    public void SetNullFriendPlayerInfo() {
        friendPlayerInfo_ = null;
    }

    public void OnReturnPlayMode() {
        GameManager.GetInstance().SceneToShipOutSide();
    }

    public string GetFriendSocialId() {
        if (friendPlayerInfo_ == null) {
            return string.Empty;
        }
        return friendPlayerInfo_.GetUserId();
    }

    /// <summary>
    /// Searches the friend list linearly by GpID and returns -1 when the id is absent.
    /// </summary>
    public int GetIndex(string friendId) {
        int index = 0;
        foreach (FriendInfo friendInfo in data_) {
            if (friendInfo.GetGpID() == friendId) {
                return index;
            }
            index++;
        }
        return -1;
    }

    public FriendInfo GetFriendInfo(string friendId) {
        foreach (FriendInfo friendInfo in data_) {
            if (friendInfo.GetGpID() == friendId) {
                return friendInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// index must be within 0..GetFriendsCount()-1, or the list indexer throws.
    /// </summary>
    public string GetFriendInfoId(int index) {
        return data_[index].GetGpID();
    }

    public int GetFriendsCount() {
        return data_.Count;
    }

    public bool IsLoadFriendData() {
        return isLoadFriendData_;
    }

    /// <summary>
    /// True only when a friend is being viewed and that friend's user id matches a GpID in the
    /// friend list.
    /// </summary>
    public bool IsFriend() {
        if (friendPlayerInfo_ == null) {
            return false;
        }
        return GetIndex(friendPlayerInfo_.GetUserId()) != -1;
    }

    public bool HasNewMsg() {
        return hasNewMsg_;
    }

    public bool HasNewRequest() {
        return hasNewRequest_;
    }

    public void SetHasNewMsg(bool val) {
        hasNewMsg_ = val;
    }

    public void SetHasNewRequest(bool val) {
        hasNewRequest_ = val;
    }

    /// <summary>
    /// Sends three requests without blocking or global handling. Their replies only update
    /// indicators and store no messages.
    /// </summary>
    public void PostLoadScene() {
        RequestNewMsg();
        RequestNewRequest();
        RequestTributeInfo();
    }

    private void RequestNewMsg() {
        SocketNetCommand cmd = new SocketNetCommand((short)NetUtility.ClientRequstApiCode.CMD_GET_NEW_FRIEND_MESSAGES, RequestNewMsgSuccess);
        cmd.AddField("lastTime", GetInstance().GetLastTime());
        cmd.SetIsBlock(false);
        cmd.SetDoGlobalHandle(false);
        SocketManager.GetInstance().Send(cmd);
    }
    private void RequestNewMsgSuccess(MiniJson.JsonValue jsonData) {
        MiniJson.JsonValue json = jsonData.Get("msgList");
        if (json.IsNull() || json.GetLength() <= 0) {
            SetHasNewMsg(false);
        } else {
            SetHasNewMsg(true);
        }
    }
    private void RequestNewRequest() {
        SocketNetCommand cmd = new SocketNetCommand((short)NetUtility.ClientRequstApiCode.CMD_GET_ALL_FRIENDS, RequestNewRequestSuccess);
        cmd.SetIsBlock(false);
        cmd.SetDoGlobalHandle(false);
        SocketManager.GetInstance().Send(cmd);
    }
    private void RequestNewRequestSuccess(MiniJson.JsonValue jsonData) {

        MiniJson.JsonValue json = jsonData.Get("friends");
        if (json.IsNull() || json.GetLength() <= 0) {
            SetHasNewRequest(false);
        } else {
            SetHasNewRequest(true);
        }
    }


    private void RequestTributeInfo() {
        SocketNetCommand cmd = new SocketNetCommand((short)NetUtility.ClientRequstApiCode.CMD_FRIEND_TRIBUTE, RequestTributeInfoSuccess);
        cmd.SetIsBlock(false);
        cmd.SetDoGlobalHandle(false);
        SocketManager.GetInstance().Send(cmd);
    }

    
    /// <summary>
    /// Recounts from zero on each reply, counting only the entries whose IsHelped is true.
    /// </summary>
    private void RequestTributeInfoSuccess(MiniJson.JsonValue jsonData) {
        newTributeCount_ = 0;
        MiniJson.JsonValue json = jsonData.Get("data");
        if (!json.IsNull()) {
            if (json.GetLength() > 0) {
                for (int i = 0; i < json.GetLength(); ++i) {
                    TributeInfo data = new TributeInfo();
                    data.Init(json.Get(i));
                    if (data.IsHelped()) {
                        ++newTributeCount_;
                    }
                }
            }
        }
    }

    public void SetTributeCount(int newTributeCount) {
        newTributeCount_ = newTributeCount;
    }

    public int GetTributeCount() {
        return newTributeCount_;
    }

    /// <summary>
    /// Has no lower bound, so calling it at zero makes the count negative.
    /// </summary>
    public void DecTributeCount() {
        newTributeCount_--;
    }
}
