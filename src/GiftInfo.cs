/*
 * Holds one gift parsed from server JSON: its title, description, id, and a RewardInfo built from
 * the same JSON object. Its numeric type decides whether GiftManager files it as an energy gift or
 * a bag gift.
 */
using UnityEngine;
using MiniJson;

public class GiftInfo
{
    /// <summary>
    /// Values as sent in the JSON "type" field. A number outside these still casts without error,
    /// and then IsEng and IsBag both return false.
    /// </summary>
    private enum GiftType
    {
        None = 0,
        Bag = 1,
        Eng = 2,
    }

    private string title_;
    private string desc_;
    private long id_ = 0;
    private RewardInfo reward_ = null;
    private GiftType giftType_ = GiftType.None;

    public void Init(JsonValue jsonData)
    {
        title_ = jsonData.Get("title").GetString();
        desc_ = jsonData.Get("desc").GetString();
        id_ = jsonData.Get("giftId").GetLong();
        reward_ = new RewardInfo();
        reward_.Init(jsonData);
        giftType_ = (GiftType)jsonData.Get("type").GetInt();
    }

	public string GetTitle()
	{
		return title_;
	}

	public string GetDesc()
	{
		return desc_;
	}
        
    public long GetID()
	{
		return id_;
	} 
	
	/// <summary>
	/// The reward accessors delegate to reward_, so Init must have run first.
	/// </summary>
	public int GetCoin()
	{
		return reward_.GetCoin();
	}

	public int GetMoney()
	{
		return reward_.GetMoney();
	}
	
	public int GetRepute()
	{
		return reward_.GetRepute();
	}
	
	public int GetPhysicalPower()
	{
		return reward_.GetPhysicalPower();
	}

    public RewardInfo GetReward()
    {
        return reward_;
    }

	public bool IsEng()
	{
		return giftType_ == GiftType.Eng;
	}

	public bool IsBag()
	{
		return giftType_ == GiftType.Bag;
	}
}
