using MiniJson;

// One row of the occupation reward config: the reward of holding a story chapter. The row itself
// is the reward (addCoin, addExp..., rewardInfo as a JS string) that RewardInfo.InitWithConfig
// reads.
public class OccupyRewardConfig
{
	private int chapterId_;
	private JsonValue rewardInfoJson_;

	public void Init(JsonValue json)
	{
		chapterId_ = json.Get("chapterId").GetInt();
		rewardInfoJson_ = json;
	}

	public int GetChapterId()
	{
		return chapterId_;
	}

	public JsonValue GetRewardInfoJson()
	{
		return rewardInfoJson_;
	}
}
