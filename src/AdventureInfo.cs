/*
 * Holds one adventure log entry read from a JSON object: the name, sailor name, star count and
 * reward. The reward is parsed by RewardInfo from the same object. The getters return null or 0
 * until Init has run.
 */
using MiniJson;

public class AdventureInfo
{
	private string name_;
	private string sailorName_;
	private int star_;
	private RewardInfo rewardInfo_;

	public AdventureInfo()
	{

	}

	public void Init(JsonValue jsonData)
	{
		name_ = jsonData.Get("name").GetString();
		sailorName_ = jsonData.Get("sailorName").GetString();
		star_ = jsonData.Get("star").GetInt();
		rewardInfo_ = new RewardInfo();
		rewardInfo_.Init(jsonData);
	}

	public string GetName()
	{
		return name_;
	}

	public string GetSailorName()
	{
		return sailorName_;
	}

	public int GetStar()
	{
		return star_;
	}

	public RewardInfo GetRewardInfo()
	{
		return rewardInfo_;
	}
}
