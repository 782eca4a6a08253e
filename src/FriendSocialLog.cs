/*
 * Holds one social-log entry and converts between JSON and fields both ways. Load reads the type,
 * then a type-specific payload, then the common fields; Save writes the same keys back. The type
 * decides which payload exists: helpTA and buy carry an item under "info", steal carries a coin
 * amount under "costCoin", and other types carry neither.
 */
using MiniJson;

public class FriendSocialLog
{
    private FriendSocialLogType logType_;
    private KnapsackItem item_;
    private int coin_;
    private long createAt_;
    private string name_;
    private string gpid_;

    public void Load(JsonValue json)
    {
        // The integer is cast to the enum with no range check; types outside the switch set no
        // payload.
        logType_ = (FriendSocialLogType)json.Get("type").GetInt();
        switch (logType_)
        {
            case FriendSocialLogType.helpTA:
            case FriendSocialLogType.buy:
                item_ = new KnapsackItem();
                item_.Init(json.Get("info"));
                break;
            case FriendSocialLogType.steal:
                coin_ = json.Get("costCoin").GetInt();
                break;
        }

        name_ = json.Get("fName").GetString();
        gpid_ = json.Get("fGpId").GetString();
        createAt_ = json.Get("createAt").GetLong();
    }

    public MiniJson.JsonValue Save()
    {
        JsonValue json = JsonValue.Object();

        json.Add("type", (int)logType_);
        switch (logType_)
        {
            case FriendSocialLogType.helpTA:
            case FriendSocialLogType.buy:
                // Calls item_.Save, so a helpTA or buy entry needs item_ set, normally by Load
                // with the same type.
                json.Add("info", item_.Save());
                break;
            case FriendSocialLogType.steal:
                json.Add("costCoin", coin_);
                break;
        }

        json.Add("createAt", createAt_);
        json.Add("fName", name_);
        json.Add("fGpId", gpid_);

        return json;
    }

    public FriendSocialLogType GetLogType()
    {
        return logType_;
    }

    public KnapsackItem GetKnapsackInfo()
    {
        return item_;
    }

    public int GetCoin()
    {
        return coin_;
    }

    /// <summary>
    /// Adds to the stored amount regardless of type; for example, 50 plus 20 gives 70. Save writes
    /// it only for steal entries.
    /// </summary>
    public void AddCoin(int coin)
    {
        coin_ += coin;
    }

    public long GetCreateAt()
    {
        return createAt_;
    }

    public string GetName()
    {
        return name_;
    }

    public string GetFriendId()
    {
        return gpid_;
    }
}
