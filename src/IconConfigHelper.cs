/// <summary>
/// Buying and using also require, for an IconConfig with needSailor_ set, a sailor with its icon on
/// the current ship; any other config passes this extra check.
/// </summary>
public class IconConfigHelper : RequireConfigHelper
{
	public override bool IsPermitBuy(RequireConfig config)
	{
		return base.IsPermitBuy(config) && CheckNeedSailor(config as IconConfig);
	}

	public override bool IsPermitUse(RequireConfig config)
	{
		return base.IsPermitUse(config) && CheckNeedSailor(config as IconConfig);
	}

	public bool CheckNeedSailor(IconConfig config)
	{
		if (config == null || !config.needSailor_)
		{
			return true;
		}

		return PlayerInfo.GetInstance().GetCurShip().HasSailorWithIcon(config.id_);
	}
}
