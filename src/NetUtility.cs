using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class NetUtility
{
	public enum ClientRequstApiCode
	{
		// The same request as FriendRequestController's: its "friends" are the requests to answer.
		CMD_GET_ALL_FRIENDS = 22000,
		CMD_GET_NEW_FRIEND_MESSAGES = 22100,
		CMD_DELETE_FRIEND_MESSAGE = 22102,
		// The same request as FriendTributeController's, sent without a friend.
		CMD_FRIEND_TRIBUTE = 22906,
	}

	// 0 is success; a reply without "sc" counts as one.
	public static int GetStatusCode(JsonValue json)
	{
		return json.Get("sc").GetInt();
	}

	public static string GetGameProfileId(JsonValue json)
	{
		return json.Get("gpId").GetString();
	}

	public static void SendCurrencyMessage(CurrencyPack pack)
	{
		if (GUIHelpManager.GetInstance() != null)
		{
			GUIHelpManager.GetInstance().SendCurrencyMessage(pack);
		}
	}

	public static RewardInfo ProcessCurrency(JsonValue json)
	{
		return ProcessCurrency(json, false);
	}

	// Applies a reply's currency deltas (the add*/cost* fields) to the player, and its items
	// (rewardInfo, costInfo) to the knapsack; with isShow each change is also shown, as a tip and,
	// for coin, diamond and repute, on the base panel. Exp, and the currencies among the items,
	// are left to the caller, which applies them from the returned RewardInfo
	// (PlayerInfo.ReceiveReward...).
	public static RewardInfo ProcessCurrency(JsonValue json, bool isShow)
	{
		RewardInfo reward = new RewardInfo();
		if (json == null || json.IsNull())
		{
			return reward;
		}
		reward.Init(json);

		PlayerInfo player = PlayerInfo.GetInstance();
		// Costs are taken before gains are added, so a gain is capped against the balance that is
		// left.
		int lastCoin = player.GetCoin();
		player.CostCoin(reward.GetCostCoin());
		player.AddCoin(reward.GetCoin());
		int lastMoney = player.GetMoney();
		player.CostMoney(reward.GetCostMoney());
		player.AddMoney(reward.GetMoney());
		int lastRepute = player.GetRepute();
		player.CostRepute(reward.GetCostRepute());
		player.AddRepute(reward.GetRepute());
		player.SetPhysicalPower(Mathf.Max(0, player.GetPhysicalPower() - reward.GetCostPp() + reward.GetPhysicalPower()));
		player.CostPirateCoin(reward.GetCostPirateCoin());
		player.AddPirateCoin(reward.GetPirateCoin());
		player.CostSlotScore(reward.GetCostScore());
		player.AddSlotScore(reward.GetScore());

		List<KnapsackItem> items = new List<KnapsackItem>();
		foreach (KnapsackItem item in reward.GetItems())
		{
			if (IsKnapsackItem(item))
			{
				items.Add(item);
			}
		}
		List<KnapsackItem> costItems = new List<KnapsackItem>();
		foreach (KnapsackItem item in reward.GetCostItems())
		{
			if (IsKnapsackItem(item))
			{
				costItems.Add(item);
			}
		}
		if (KnapsackManager.GetInstance() != null)
		{
			foreach (KnapsackItem item in costItems)
			{
				KnapsackManager.GetInstance().Cost(item);
			}
			foreach (KnapsackItem item in items)
			{
				KnapsackManager.GetInstance().Add(item);
			}
		}

		if (isShow)
		{
			ShowCurrency(reward, items, costItems);
			SendChange(MoneyType.Coin, lastCoin, player.GetCoin());
			SendChange(MoneyType.Diamond, lastMoney, player.GetMoney());
			SendChange(MoneyType.Repute, lastRepute, player.GetRepute());
		}
		return reward;
	}

	// The player's balances (and exp) are not knapsack items.
	private static bool IsKnapsackItem(KnapsackItem item)
	{
		if (item.IsBasicCurrency() || item.IsRatioValue())
		{
			return false;
		}
		KnapsackType type = item.GetItemType();
		return type != KnapsackType.Exp && type != KnapsackType.PirateCoin && type != KnapsackType.SlotScore && type != KnapsackType.Fame;
	}

	private static void ShowCurrency(RewardInfo reward, List<KnapsackItem> items, List<KnapsackItem> costItems)
	{
		WeakTipManager tips = WeakTipManager.GetInstance();
		if (tips == null)
		{
			return;
		}
		if (reward.GetCoin() > 0)
		{
			tips.AddCoin(reward.GetCoin());
		}
		if (reward.GetCostCoin() > 0)
		{
			tips.DecCoin(reward.GetCostCoin());
		}
		if (reward.GetMoney() > 0)
		{
			tips.AddMoney(reward.GetMoney());
		}
		if (reward.GetCostMoney() > 0)
		{
			tips.DecMoney(reward.GetCostMoney());
		}
		if (reward.GetRepute() > 0)
		{
			tips.AddRepute(reward.GetRepute());
		}
		if (reward.GetCostRepute() > 0)
		{
			tips.DecRepute(reward.GetCostRepute());
		}
		if (reward.GetPhysicalPower() > 0)
		{
			tips.AddPhysicalPower(reward.GetPhysicalPower());
		}
		if (reward.GetCostPp() > 0)
		{
			tips.DecPhysicalPower(reward.GetCostPp());
		}
		if (reward.GetPirateCoin() > 0)
		{
			tips.AddPirateCoin(reward.GetPirateCoin());
		}
		if (reward.GetCostPirateCoin() > 0)
		{
			tips.DecPirateCoin(reward.GetCostPirateCoin());
		}
		if (reward.GetScore() > 0)
		{
			tips.AddScore(reward.GetScore());
		}
		if (reward.GetCostScore() > 0)
		{
			tips.DecScore(reward.GetCostScore());
		}
		if (reward.GetFame() > 0)
		{
			tips.AddFame(reward.GetFame());
		}
		if (reward.GetCostFame() > 0)
		{
			tips.DecFame(reward.GetCostFame());
		}
		foreach (KnapsackItem item in items)
		{
			tips.AddKnapsackItem(item);
		}
		foreach (KnapsackItem item in costItems)
		{
			tips.DecKnapsackItem(item);
		}
	}

	private static void SendChange(MoneyType type, int last, int now)
	{
		if (now != last)
		{
			SendCurrencyMessage(new CurrencyPack(type, last, now - last));
		}
	}
}
