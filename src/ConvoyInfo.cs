/*
 * Holds the client's view of the current convoy: the convoy player, its end time, whether it was
 * robbed, the win streak and the inspire count. FetchPlayer and FetchInfo fill these from a server
 * reply, and ConvoyStart sets the player and end time directly. IsClose, IsStart and IsFinish
 * classify the convoy, and exactly one of them is true at any moment.
 */
using UnityEngine;
using MiniJson;

public class ConvoyInfo
{
	public const string CONVOY_PLAYER_KEY = "convoyInfo";
	// Fetch convoy info
	public const string CONVOY_INFO_KEY = "convoyInfo";
	public const string END_TIME_KEY = "convoyEndTime";
	public const string HAS_ROB_KEY = "result";
	public const string SUCCESS_COUNT_KEY = "successCount";
	public const string INSPIRE_COUNT_KEY = "inspireCount";

	private long endTime_;
	private bool hasRob_;
	private int successCount_;
	private int inspireCount_;
	private ConvoyAbilityInfo convoyPlayer_;

	public void FetchPlayer(JsonValue json)
	{
		// A reply without the convoy object leaves every field as it was.
		if (json.Get(CONVOY_INFO_KEY).IsNull())
		{
			return;
		}
		convoyPlayer_ = new ConvoyAbilityInfo();
		convoyPlayer_.Init(json.Get(CONVOY_INFO_KEY));
		if (!json.Get(END_TIME_KEY).IsNull())
		{
			endTime_ = json.Get(END_TIME_KEY).GetLong();
		}
	}

	public void FetchInfo(JsonValue json)
	{
		if (json.Get(CONVOY_INFO_KEY).IsNull())
		{
			return;
		}
		JsonValue info = json.Get(CONVOY_INFO_KEY);
        // Any result above zero counts as robbed, which makes IsFinish true regardless of the end
        // time.
        hasRob_ = (info.Get(HAS_ROB_KEY).GetInt() > 0) ? true : false;
		successCount_ = info.Get(SUCCESS_COUNT_KEY).GetInt();
		inspireCount_ = info.Get(INSPIRE_COUNT_KEY).GetInt();
	}

	public void ConvoyStart(ConvoyAbilityInfo convoyAbilityInfo, long endTime)
	{
		convoyPlayer_ = convoyAbilityInfo;
		endTime_ = endTime;
	}

	public bool IsClose()
	{
		return convoyPlayer_ == null;
	}

	public bool IsStart()
	{
		if (convoyPlayer_ == null)
		{
			return false;
		}

		if (IsFinish())
		{
			return false;
		}
		return true;
	}

	public bool IsFinish()
	{
		if (convoyPlayer_ == null)
		{
			return false;
		}

		if (hasRob_)
		{
			return true;
		}

		// A convoy whose end time equals the current time is not yet finished.
		if (endTime_ < GameManager.GetInstance().GetCurrentTime())
		{
			return true;
		}
		return false;
	}

	public long GetEndTime()
	{
		return endTime_;
	}

	public ConvoyAbilityInfo GetPlayer()
	{
		return convoyPlayer_;
	}

	public int GetSuccessCount()
	{
		return successCount_;
	}

	public int GetInspireCount()
	{
		return inspireCount_;
	}

	public void SetInspireCount(int inspireCount)
	{
		inspireCount_ = inspireCount;
	}

	public bool hasRob()
	{
		return hasRob_;
	}
}
