/// <summary>
/// Checks a RequireConfig against PlayerInfo's level, VIP level and story id; buying and using then
/// split on the currency.
/// </summary>
public class RequireConfigHelper
{
	public virtual bool IsPermitBuy(RequireConfig config)
	{
		if (!IsRequireReached(config))
		{
			return false;
		}

		return (int)config.moneyType_ > 0;
	}

	public virtual bool IsPermitUse(RequireConfig config)
	{
		if (!IsRequireReached(config))
		{
			return false;
		}

		return (int)config.moneyType_ <= 0 || config.moneyCount_ <= 0;
	}

	protected bool IsRequireReached(RequireConfig config)
	{
		PlayerInfo player = PlayerInfo.GetInstance();

		if (config.limitLevel_ > player.GetLevel())
		{
			return false;
		}

		if (config.vipLevel_ > player.GetVipLevel())
		{
			return false;
		}

		// A story id of 0 means no story requirement; otherwise the player's story id must exceed
		// it, e.g. storyId_ 5 needs 6.
		if (config.storyId_ != 0 && config.storyId_ >= player.GetStoryId())
		{
			return false;
		}

		return true;
	}
}
