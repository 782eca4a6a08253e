/// <summary>
/// 服务器配置的内容 和events区分 暂不合并 有需要的时候 可以使用
/// </summary>

public class BudoRewardConfig
{
    private int id_;
    private int type_;
    private MiniJson.JsonValue rewardInfo_;
    private MiniJson.JsonValue costInfo_;
    public  BudoRewardConfig()
    {
    }

    public void Load(MiniJson.JsonValue json)
    {
        // The ID is read from the "operation" field.
        id_ = json.Get("operation").GetInt();
        type_ = json.Get("type").GetInt();

        //奖励
        MiniJson.JsonValue info = MiniJson.JsonUtility.ToObjectFromJS(json.Get("rewardInfo").GetString());
        if (info == null || info.IsNull())
        {
            return;
        }
        rewardInfo_ = info;

		//（可能为null的）代价
		if (json.Get ("costInfo").GetString () == "0") {
			costInfo_ = null;
			return;
		}

        info = MiniJson.JsonUtility.ToObjectFromJS(json.Get("costInfo").GetString());
        // A null or failed cost parse keeps the previous costInfo_.
        if (info == null || info.IsNull())
        {
            return;
        }
        costInfo_ = info;
    }

    public int ID
    {
        get
        {
            return id_;
        }
        set
        {
            id_ = value;
        }
    }

    public int Type
    {
        get
        {
            return type_;
        }
        set
        {
            type_ = value;
        }
    }

    public MiniJson.JsonValue RewardInfo
    {
        get
        {
            return rewardInfo_;
        }
    }

    public MiniJson.JsonValue CostInfo
    {
        get
        {
            return costInfo_;
        }
    }

    //以下为特殊功能用 不应该定义在逻辑层 暂时保留
    public RewardInfo GetRewardInfo()
    {
        MiniJson.JsonValue reward = MiniJson.JsonValue.Object();
        // Wraps the stored reward under a "rewardInfo" key, which is the object shape handed to
        // RewardInfo.Init. If Load never stored a reward, the wrapped value is null.
        reward.Add("rewardInfo", rewardInfo_);

        RewardInfo info = new RewardInfo();
        info.Init(reward);
        return info;
    }

}
