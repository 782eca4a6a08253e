/*
 * A lazily created singleton that holds the latest trade message list and refresh time from store
 * replies. StoreListItemController feeds it each successful buy reply.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class StoreManager {
    private List<StoreTradeInfo> msg_ = new List<StoreTradeInfo>();
    private long refreshTime_;

    private static StoreManager instance;

    public static StoreManager GetInstance() {
        if (instance == null) {
            instance = new StoreManager();
        }
        return instance;
    }

    public void Load(JsonValue jsonData) {
        int index;
        JsonValue infoData = jsonData.Get("info");
        // A missing or empty info array keeps the previous messages, and a missing refreshTime
        // keeps the previous time.
        if (!infoData.IsNull() && infoData.GetLength() > 0) {
            msg_.Clear();
            for (index = 0; index < infoData.GetLength(); index++) {
                StoreTradeInfo info = new StoreTradeInfo();
                info.Init(infoData.Get(index));
                msg_.Add(info);
            }
        }
        if (!jsonData.Get("refreshTime").IsNull()) {
            refreshTime_ = jsonData.Get("refreshTime").GetLong();
        }
    }

    public List<StoreTradeInfo> GetMsgs() {
        // Returns the live list, which the next non-empty Load clears and refills.
        return msg_;
    }

    public long GetRefreshTime() {
        return refreshTime_;
    }
}
