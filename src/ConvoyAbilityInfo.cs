/*
 * Adds convoy data to AbilityInfo from one JSON object: user id from "gpId", reward coin from
 * "addCoin", a nobility value and a RewardInfo built from the same JSON. GetStar returns the
 * nobility.
 */
using UnityEngine;

public class ConvoyAbilityInfo : AbilityInfo 
{
	protected string userId_;
	protected int rewardCoin_;
	protected int nobility_;

	protected RewardInfo rewardInfo_;

	public override void Init(MiniJson.JsonValue json)
	{
		base.Init(json);
		userId_ = json.Get("gpId").GetString();
		rewardCoin_ = json.Get("addCoin").GetInt();
        // Uses "nobilityLevel" when "nobility" is null.
        if (json.Get("nobility").IsNull())
        {
            nobility_ = json.Get("nobilityLevel").GetInt();
        }
        else
        {
            nobility_ = json.Get("nobility").GetInt();
        }

		rewardInfo_ = new RewardInfo();
		rewardInfo_.Init(json);
	}

	public override string GetUserId()
	{
		return userId_;
	}

	/// <summary>
	/// The star value is the nobility read in Init.
	/// </summary>
	public override int GetStar()
	{
		return nobility_;
	}

	public RewardInfo GetRewardInfo()
	{
		return rewardInfo_;
	}

	public int GetRewardCoin()
	{
		return rewardCoin_;
	}

	public int GetNobility()
	{
		return nobility_;
	}
}
