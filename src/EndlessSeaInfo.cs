/*
 * Holds one sea floor's config record: Init copies the id, skip cost, added coin and pp cost out
 * of a JSON entry and builds its reward from that same entry, and the getters return those stored
 * values.
 */
using UnityEngine;

public class EndlessSeaInfo
{
	private int id_;
	private int costMoney_;
	private int addCoin_;
	private int costPp_;
	private RewardInfo reward_;

	public EndlessSeaInfo()
	{
	}

	public void Init(MiniJson.JsonValue json)
	{
		id_ = json.Get ("seaId").GetInt ();
		costMoney_ = json.Get ("skipCostCoin").GetInt ();
		addCoin_ = json.Get ("addCoin").GetInt ();
		costPp_ = json.Get ("costPp").GetInt ();

		reward_ = new RewardInfo();
		reward_.InitWithConfig (json);
	}

	public int GetID()
	{
		return id_;
	}

	public int GetCostMoney()
	{
		return costMoney_;
	}

	public int GetAddCoin()
	{
		return addCoin_;
	}

	public int GetCostPp()
	{
		return costPp_;
	}

	public RewardInfo GetRewardInfo()
	{
		return reward_;
	}
}
