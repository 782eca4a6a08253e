/*
 * Holds one VIP item row parsed from JSON. The type code splits into privilege types below 10001
 * and reward types from 10001 up. The reward types can be converted into knapsack items with the
 * row's value as the amount. isDisplay marks which rows appear as text lines in the VIP list.
 */
using UnityEngine;
using MiniJson;

public class VipItemConfig
{
	private enum VipType
    {
        None = 0,
        BuildingCount = 1,					// 可建造主城数量
        BarRefreshCount = 2,				// 居酒屋刷人上线
        SkillResetCount = 3,				// 洗点次数
        BuyEngCount = 4,					// 可购买体力次数         
        MoneyToCoinCount = 5,				// 可兑换喜钱的次数
        CollectAllCoinOnce = 6,				// 可一键收钱
		SkillSlot = 7,						// 技能栏1开启, 不用维护, 自动与vip相关
		PrisonCapacity = 8,					// 监狱容量
		VipDailyMoney = 9,					// vip礼包
		VipSailorTokenSwitch = 10,					// vip改船员兑换
		
		RewardRepute = 10001,
		RewardCoin = 10002,
		RewardSmallBook = 10003,
		RewardMediumBook = 10004,
		RewardLargeBook = 10005,
		RewardSailorToken = 10006,
    }
	
	private int id_;
	private string name_;
	
	private int level_;
	
	private VipType type_;
	
	private int value_;
	
	private string ext_;
	
	private bool isDisplay_;
	
	public void Init(JsonValue jsonData)
	{
		id_ = jsonData.Get("itemId").GetInt();
		name_ = jsonData.Get("name").GetString();
		level_ = jsonData.Get("level").GetInt();
		type_ = (VipType)jsonData.Get("type").GetInt();
		value_ = jsonData.Get("value").GetInt();
		ext_ = jsonData.Get("ext1").GetString();
		// Any positive value counts as displayed; zero or negative does not.
		isDisplay_ = jsonData.Get("isDisplay").GetInt() > 0;
	}
	
	public int GetID()
	{
		return id_;
	}
	
	public string GetLocalName()
	{
		// The name is a language key whose text is used as a format string with value_, e.g. a
		// template of "{0} times" with value 5 gives "5 times".
		return string.Format(LanguageManager.GetInstance().GetText(name_),value_);
	}
	
	public  int GetLevel()
	{
		return level_;
	}
	
	public bool IsBuyEngCount()
	{
		return type_ == VipType.BuyEngCount;
	}
	
	public bool IsMoneyToCoinCount()
	{
		return type_ == VipType.MoneyToCoinCount;
	}
	
	public bool IsBarRefreshCount()
	{
		return type_ == VipType.BarRefreshCount;
	}
	
	public bool IsSkillResetCount()
	{
		return type_ == VipType.SkillResetCount;
	}
	
	public bool IsDisplay()
	{
		return isDisplay_;
	}
	
	public KnapsackItem ToKnapsackItem()
	{
		KnapsackItem item = null;
		// Only repute, coin, small book, large book and sailor token produce an item.
		// RewardMediumBook and all privilege types fall through and return null, and callers skip
		// null.
		switch(type_)
		{
			case VipType.RewardRepute:
			item = KnapsackItem.Create(KnapsackType.Repute,GetNum());
			break;
			case VipType.RewardCoin:
			item = KnapsackItem.Create(KnapsackType.Coin, GetNum());
			break;
			case VipType.RewardSmallBook:
			item = KnapsackItem.Create(KnapsackType.ExpBook1, GetNum());
			break;
			case VipType.RewardLargeBook:
			item = KnapsackItem.Create(KnapsackType.ExpBook3, GetNum());
			break;
			case VipType.RewardSailorToken:
			item = KnapsackItem.Create(KnapsackType.SailorToken, GetNum());
			// The sailor token keeps ext_ as its item data.
			item.SetData(ext_);
			break;
		}
		return item;
	}
	
	public bool IsRewardRepute()
	{
		return type_ == VipType.RewardRepute;
	}
	
	public bool IsRewardCoin()
	{
		return type_ == VipType.RewardCoin;
	}
	
	public bool IsRewardSmallBook()
	{
		return type_ == VipType.RewardSmallBook;
	}
	
	public bool IsRewardLargeBook()
	{
		return type_ == VipType.RewardLargeBook;
	}
	
	public bool IsSailorToken()
	{
		return type_ == VipType.RewardSailorToken;
	}
	
	public int GetNum()
	{
		return value_;
	}
	
	public string GetExt()
	{
		return ext_;
	}
}
