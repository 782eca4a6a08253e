/*
 * Load reads the GameConfigGlobal JSON into static fields, falls back to the default given with
 * each key, and then broadcasts the root object. Single numbers are read with GetInt. Arrays and
 * lists go through ReadArray and ReadList, which both use GetListValues. The private tables are
 * looked up by count through GetByCount. Before Load runs, every field holds its initial value,
 * and that value matches the fallback Load uses for the same key, so a missing key looks the same
 * before and after a load.
 */
using System.Collections.Generic;
using MiniJson;

// Game constants sent by the server in the synced config GameConfigGlobal. Its "root" is one
// object of key and value; a list is a JSON array or a comma separated string. A key the config
// lacks keeps the default below.
public class GlobalConfigManager
{
	private const string CONFIG_FILE = "GameConfigGlobal";
	/// <summary>
	/// Load reads every constant from under this key of the config.
	/// </summary>
	private const string CONFIG_ROOT = "root";

	public static int AdditionCoinRatioOfStory;
	public static int AdditionExpRatioOfStory;
	public static int AdditionExpWarShipInherit;
	public static int ArmamentPrimaryReinforceMaxLevel;
	public static int ArmamentMediumReinforceMaxLevel;
	public static int ArmamentAdvancedReinforceMaxLevel;
	public static int ArmamentMoveStepReduceLevel;
	public static int BaseCoinCapacity;
	public static int BaseLevelOfArena;
	public static int BaseLevelOfChat;
	public static int BaseLevelOfEnterSociety;
	public static int BaseLevelOfFriendStore;
	public static int BaseLevelOfPillage;
	public static int BaseLevelOfTreasure;
	public static int BeginHourOfDay4OccupyStory;
	public static int EndHourOfDay4OccupyStory;
	public static int BudoSignUpCostCoin;
	public static int ChatContentMaxCount = 100;
	public static int ChatLoadTimeInterval;
	public static int ChatMaxCount;
	public static int ChatterMaxCount;
	public static int CoinNumOfConvoySearch;
	public static int CoinNumOfPillageSearch;
	public static int ConsumeExpOfRefreshSkill;
	public static int ConvoyMaxCount;
	public static int ConvoyWinCoinMaxCount;
	public static int ConvoyWinRewardCoin;
	public static int CostCoinOfCreateSociety;
	public static int CostCoinOfSlotMachine;
	public static int CostOfBuySeaReset;
	public static int CostOfEndlessEncourage;
	public static int CrystalSyntheticConsumeCrystal;
	public static int DefaultSlotScale = 1;
	public static int EliteStoryFetchInterval = 3600;
	public static int EliteStoryStartId;
	public static int EncourageSeaBattleProp;
	public static int EndlessSeaMaxRankCount = 100;
	public static int FirstBookTypeExp;
	public static int FirstBookTypeMoneyNum;
	public static int ThirdBookTypeExp;
	public static int ThirdBookTypeMoneyNum;
	public static int FishRefreshMaxTime;
	public static int FreeSlotCount;
	public static int FriendOnlyStealAvailable;
	public static int FriendReceivePpMul = 1;
	public static int FullCoinDiff;
	public static int FullyOccupyTimeMinSpan;
	public static int LimiFriendSociallogsCount = 20;
	public static int LimitArenaFetchTime;
	public static int LimitArenaRankInfoCount = 20;
	public static int LimitConvoyQueryTime;
	public static int LimitOccupyInfoRefreshTime;
	public static int LimitOccupyTime;
	public static int LimitRobFetchTime;
	public static int LimitRobRankInfoCount = 20;
	public static int MaxCountOfPet;
	public static int MaxNumOfSocietyViceLord;
	public static int MaxPhysicalPower;
	public static int MaxPillageTimesOfArena;
	public static int MaxTimesOfPillage;
	public static int MaxWarshipLevel;
	public static int MaxWarshipStep;
	public static int MsgContentMaxCount = 100;
	public static int MsgMaxCount;
	public static int NormalNumOfEndlessSea;
	public static int OccupyOpenSecondsPerDiamond = 60;
	public static int OccupyPollTimeInterval;
	public static int PerfectDreamValue = 1000;
	public static int PeriodOfConvoyInMinute;
	public static int PeriodOfPillageTime;
	public static int QuickBattleStoryMoneyNum;
	public static int RankNumCount = 20;
	public static int RefreshGameBarMoneyNum;
	public static int RefreshPlayerNameMoneyNum;
	public static int RefreshSailorSkillMoneyNum;
	public static int RefreshTimeOfSailorRank;
	public static int ResetPlayerSkillsMoneyNum;
	public static int RiskSecondsPerDiamond = 60;
	public static int RiskStartCostPp;
	public static int RobRankLimitCount = 1000;
	public static int SailorTrainConsumeTokenNum;
	public static int SecondsPerDiamond = 600;
	public static int SecondsPerDiamondOfPillage = 600;
	public static int SendFriendPpMaxCount;
	public static int ThanEightyNeedStone;
	public static int TokenNumPerSailor;
	public static int TreasureFetchInterval = 3600;
	public static int TreasureFullCoinDiff;
	public static int TurnsOfBattleAtShort;
	public static int TurnsOfBattleSkip;
	public static int WorldGvgSignUpCostCoin;

	/// <summary>
	/// Default arrays that have entries let code read those indexes before Load runs or when the
	/// key is missing; this one has indexes 0 to 2.
	/// </summary>
	public static int[] BattleTreasureTurns = new int[] { 0, 0, 0 };
	public static int[] BuyMazeGameCountMoney = new int[] { 0 };
	public static int[] CabinCrystalSlotUnlockLevels = new int[] { 0, 0, 0, 0 };
	/// <summary>
	/// These three arrays are empty by default, so they have no entry to read until the config
	/// supplies one.
	/// </summary>
	public static int[] ConsumeMoneyOfAddSkill = new int[0];
	public static int[] ConvoyWinRewardCounts = new int[0];
	public static int[] ExpOfPetFood = new int[] { 0, 0, 0 };
	public static int[] NumOfLivingCabin = new int[0];
	public static int[] ScaleOfSlotMachine = new int[] { 1, 1, 1 };
	/// <summary>
	/// Public, unlike the private tables below, and also looked up by count through GetInspireRate.
	/// </summary>
	public static List<int> ConvoyAddRatePerInspires = new List<int>();

	public static string DirectPayUrlEsa = string.Empty;
	public static string DirectPayUrlTw = string.Empty;
	public static string DirectPayUrlTh = string.Empty;

	/// <summary>
	/// Private tables read through the methods below; all of them except appRateLevels_ are looked
	/// up with GetByCount.
	/// </summary>
	private static List<int> buyArenaMoney_ = new List<int>();
	private static List<int> buyPhysicalPowerMoney_ = new List<int>();
	private static List<int> storeRefreshDiamond_ = new List<int>();
	private static List<int> advancedRefreshMoney_ = new List<int>();
	private static List<int> speedUpOfPillageDiamond_ = new List<int>();
	private static List<int> removeCoolCost_ = new List<int>();
	private static List<int> inspireMoney_ = new List<int>();
	private static List<int> convoyBuyMoney_ = new List<int>();
	private static List<int> sailorTokenSwitchCoin_ = new List<int>();
	private static List<int> sailorTokenSwitchDiamond_ = new List<int>();
	private static List<int> crystalSyntheticCostCoin_ = new List<int>();
	private static List<int> pillageShieldTime_ = new List<int>();
	private static List<int> appRateLevels_ = new List<int>();

	// Reads every constant, then hands the whole root to the listeners of the two init events
	// (GamePlatform reads its verify_server_android_* and push_url_* addresses from it).
	public static void Load()
	{
		// A missing config becomes the JsonNull instance rather than null, so the reads below
		// still have an object to call.
		JsonValue config = HTUtility.LoadJsonConfig(CONFIG_FILE);
		JsonValue root = (config == null) ? JsonNull.GetInstance() : config.Get(CONFIG_ROOT);

		AdditionCoinRatioOfStory = root.GetInt("addition_coin_ratio_of_story", 0);
		AdditionExpRatioOfStory = root.GetInt("addition_exp_ratio_of_story", 0);
		AdditionExpWarShipInherit = root.GetInt("addition_exp_war_ship_inherit", 0);
		ArmamentPrimaryReinforceMaxLevel = root.GetInt("armament_primary_reinforce_max_level", 0);
		ArmamentMediumReinforceMaxLevel = root.GetInt("armament_medium_reinforce_max_level", 0);
		ArmamentAdvancedReinforceMaxLevel = root.GetInt("armament_advanced_reinforce_max_level", 0);
		ArmamentMoveStepReduceLevel = root.GetInt("armament_move_step_reduce_level", 0);
		BaseCoinCapacity = root.GetInt("base_coin_capacity", 0);
		BaseLevelOfArena = root.GetInt("base_level_of_arena", 0);
		BaseLevelOfChat = root.GetInt("base_level_of_chat", 0);
		BaseLevelOfEnterSociety = root.GetInt("base_level_of_enter_society", 0);
		BaseLevelOfFriendStore = root.GetInt("base_level_of_friend_store", 0);
		BaseLevelOfPillage = root.GetInt("base_level_of_pillage", 0);
		BaseLevelOfTreasure = root.GetInt("base_level_of_treasure", 0);
		BeginHourOfDay4OccupyStory = root.GetInt("begin_hour_of_day_4_occupy_story", 0);
		EndHourOfDay4OccupyStory = root.GetInt("end_hour_of_day_4_occupy_story", 0);
		BudoSignUpCostCoin = root.GetInt("budo_sign_up_cost_coin", 0);
		ChatContentMaxCount = root.GetInt("chat_content_max_count", 100);
		ChatLoadTimeInterval = root.GetInt("chat_load_time_interval", 0);
		ChatMaxCount = root.GetInt("chat_max_count", 0);
		ChatterMaxCount = root.GetInt("chatter_max_count", 0);
		CoinNumOfConvoySearch = root.GetInt("coin_num_of_convoy_search", 0);
		CoinNumOfPillageSearch = root.GetInt("coin_num_of_pillage_search", 0);
		ConsumeExpOfRefreshSkill = root.GetInt("consume_exp_of_refresh_skill", 0);
		ConvoyMaxCount = root.GetInt("convoy_max_count", 0);
		ConvoyWinCoinMaxCount = root.GetInt("convoy_win_coin_max_count", 0);
		ConvoyWinRewardCoin = root.GetInt("convoy_win_reward_coin", 0);
		CostCoinOfCreateSociety = root.GetInt("cost_coin_of_create_society", 0);
		CostCoinOfSlotMachine = root.GetInt("cost_coin_of_slot_machine", 0);
		CostOfBuySeaReset = root.GetInt("cost_of_buy_sea_reset", 0);
		CostOfEndlessEncourage = root.GetInt("cost_of_endless_encourage", 0);
		CrystalSyntheticConsumeCrystal = root.GetInt("crystal_synthetic_consume_crystal", 0);
		DefaultSlotScale = root.GetInt("default_slot_scale", 1);
		EliteStoryFetchInterval = root.GetInt("elite_story_fetch_interval", 3600);
		EliteStoryStartId = root.GetInt("elite_story_start_id", 0);
		EncourageSeaBattleProp = root.GetInt("encourage_sea_battle_prop", 0);
		EndlessSeaMaxRankCount = root.GetInt("endless_sea_max_rank_count", 100);
		FirstBookTypeExp = root.GetInt("first_book_type_exp", 0);
		FirstBookTypeMoneyNum = root.GetInt("first_book_type_money_num", 0);
		ThirdBookTypeExp = root.GetInt("third_book_type_exp", 0);
		ThirdBookTypeMoneyNum = root.GetInt("third_book_type_money_num", 0);
		FishRefreshMaxTime = root.GetInt("fish_refresh_max_time", 0);
		FreeSlotCount = root.GetInt("free_slot_count", 0);
		FriendOnlyStealAvailable = root.GetInt("friend_only_steal_available", 0);
		FriendReceivePpMul = root.GetInt("friend_receive_pp_mul", 1);
		FullCoinDiff = root.GetInt("full_coin_diff", 0);
		FullyOccupyTimeMinSpan = root.GetInt("fully_occupy_time_min_span", 0);
		// The key is limit_friend_social_logs_count, while the field is named
		// LimiFriendSociallogsCount.
		LimiFriendSociallogsCount = root.GetInt("limit_friend_social_logs_count", 20);
		LimitArenaFetchTime = root.GetInt("limit_arena_fetch_time", 0);
		LimitArenaRankInfoCount = root.GetInt("limit_arena_rank_info_count", 20);
		LimitConvoyQueryTime = root.GetInt("limit_convoy_query_time", 0);
		LimitOccupyInfoRefreshTime = root.GetInt("limit_occupy_info_refresh_time", 0);
		LimitOccupyTime = root.GetInt("limit_occupy_time", 0);
		LimitRobFetchTime = root.GetInt("limit_rob_fetch_time", 0);
		LimitRobRankInfoCount = root.GetInt("limit_rob_rank_info_count", 20);
		MaxCountOfPet = root.GetInt("max_count_of_pet", 0);
		MaxNumOfSocietyViceLord = root.GetInt("max_num_of_society_vice_lord", 0);
		MaxPhysicalPower = root.GetInt("max_physical_power", 0);
		MaxPillageTimesOfArena = root.GetInt("max_pillage_times_of_arena", 0);
		MaxTimesOfPillage = root.GetInt("max_times_of_pillage", 0);
		MaxWarshipLevel = root.GetInt("max_warship_level", 0);
		MaxWarshipStep = root.GetInt("max_warship_step", 0);
		MsgContentMaxCount = root.GetInt("msg_content_max_count", 100);
		MsgMaxCount = root.GetInt("msg_max_count", 0);
		NormalNumOfEndlessSea = root.GetInt("normal_num_of_endless_sea", 0);
		OccupyOpenSecondsPerDiamond = root.GetInt("occupy_open_seconds_per_diamond", 60);
		OccupyPollTimeInterval = root.GetInt("occupy_poll_time_interval", 0);
		PerfectDreamValue = root.GetInt("perfect_dream_value", 1000);
		PeriodOfConvoyInMinute = root.GetInt("period_of_convoy_in_minute", 0);
		PeriodOfPillageTime = root.GetInt("period_of_pillage_time", 0);
		QuickBattleStoryMoneyNum = root.GetInt("quick_battle_story_money_num", 0);
		RankNumCount = root.GetInt("rank_num_count", 20);
		RefreshGameBarMoneyNum = root.GetInt("refresh_game_bar_money_num", 0);
		RefreshPlayerNameMoneyNum = root.GetInt("refresh_player_name_money_num", 0);
		RefreshSailorSkillMoneyNum = root.GetInt("refresh_sailor_skill_money_num", 0);
		RefreshTimeOfSailorRank = root.GetInt("refresh_time_of_sailor_rank", 0);
		ResetPlayerSkillsMoneyNum = root.GetInt("reset_player_skills_money_num", 0);
		RiskSecondsPerDiamond = root.GetInt("risk_seconds_per_diamond", 60);
		RiskStartCostPp = root.GetInt("risk_start_cost_pp", 0);
		RobRankLimitCount = root.GetInt("rob_rank_limit_count", 1000);
		SailorTrainConsumeTokenNum = root.GetInt("sailor_train_consume_token_num", 0);
		SecondsPerDiamond = root.GetInt("seconds_per_diamond", 600);
		SecondsPerDiamondOfPillage = root.GetInt("seconds_per_diamond_of_pillage", 600);
		SendFriendPpMaxCount = root.GetInt("send_friend_pp_max_count", 0);
		ThanEightyNeedStone = root.GetInt("than_eighty_need_stone", 0);
		TokenNumPerSailor = root.GetInt("token_num_per_sailor", 0);
		TreasureFetchInterval = root.GetInt("treasure_fetch_interval", 3600);
		TreasureFullCoinDiff = root.GetInt("treasure_full_coin_diff", 0);
		TurnsOfBattleAtShort = root.GetInt("turns_of_battle_at_short", 0);
		TurnsOfBattleSkip = root.GetInt("turns_of_battle_skip", 0);
		WorldGvgSignUpCostCoin = root.GetInt("world_gvg_sign_up_cost_coin", 0);

		// A key that is present yields a new array of whatever length the config gives, which can
		// be shorter than the default; a value of "5" gives an array of length one.
		BattleTreasureTurns = ReadArray(root, "battle_treasure_turns", new int[] { 0, 0, 0 });
		BuyMazeGameCountMoney = ReadArray(root, "buy_maze_game_count_money", new int[] { 0 });
		CabinCrystalSlotUnlockLevels = ReadArray(root, "cabin_crystal_slot_unlock_levels", new int[] { 0, 0, 0, 0 });
		ConsumeMoneyOfAddSkill = ReadArray(root, "consume_money_of_add_skill", new int[0]);
		ConvoyWinRewardCounts = ReadArray(root, "convoy_win_reward_counts", new int[0]);
		ExpOfPetFood = ReadArray(root, "exp_of_pet_food", new int[] { 0, 0, 0 });
		NumOfLivingCabin = ReadArray(root, "num_of_living_cabin", new int[0]);
		ScaleOfSlotMachine = ReadArray(root, "scale_of_slot_machine", new int[] { 1, 1, 1 });
		ConvoyAddRatePerInspires = ReadList(root, "convoy_add_rate_per_inspires", new List<int>());

		// Each list is replaced rather than appended to, so a second Load starts from fresh
		// tables.
		buyArenaMoney_ = ReadList(root, "buy_arena_money", new List<int>());
		buyPhysicalPowerMoney_ = ReadList(root, "buy_physical_power_money", new List<int>());
		storeRefreshDiamond_ = ReadList(root, "store_refresh_diamond", new List<int>());
		advancedRefreshMoney_ = ReadList(root, "advanced_refresh_money", new List<int>());
		speedUpOfPillageDiamond_ = ReadList(root, "speed_up_of_pillage_diamond", new List<int>());
		removeCoolCost_ = ReadList(root, "remove_cool_cost", new List<int>());
		inspireMoney_ = ReadList(root, "inspire_money", new List<int>());
		convoyBuyMoney_ = ReadList(root, "convoy_buy_money", new List<int>());
		sailorTokenSwitchCoin_ = ReadList(root, "sailor_token_switch_coin", new List<int>());
		sailorTokenSwitchDiamond_ = ReadList(root, "sailor_token_switch_diamond", new List<int>());
		crystalSyntheticCostCoin_ = ReadList(root, "crystal_synthetic_cost_coin", new List<int>());
		pillageShieldTime_ = ReadList(root, "pillage_shield_time", new List<int>());
		appRateLevels_ = ReadList(root, "app_rate_levels", new List<int>());

		DirectPayUrlEsa = ReadString(root, "direct_pay_url_esa", string.Empty);
		DirectPayUrlTw = ReadString(root, "direct_pay_url_tw", string.Empty);
		DirectPayUrlTh = ReadString(root, "direct_pay_url_th", string.Empty);

		// The broadcast runs after every field is set, so listeners can read any of them. The root
		// is the single JsonValue argument, so only Callback<JsonValue> listeners of the event are
		// called.
		EventNotificationCenter.GetInstance().Broadcast<JsonValue>(GlobalConfig.GLOBAL_CONFIG_INIT_EVENT, root);
		// The push event follows the init event and carries the same root.
		EventNotificationCenter.GetInstance().Broadcast<JsonValue>(GlobalConfig.GLOBAL_CONFIG_INIT_PUSH_EVENT, root);
	}

	// Appends the integers of the key's value to the list: the items of a JSON array, or the parts
	// of a comma separated string. Parts that are not integers are skipped.
	public static void GetListValues(JsonValue json, List<int> valueList, string key)
	{
		JsonValue value = json.Get(key);
		// A null value leaves the list as it was.
		if (value.IsNull())
		{
			return;
		}
		// Every array item is added through GetInt; only the string path below skips parts.
		if (value.IsArray())
		{
			for (int i = 0; i < value.GetLength(); ++i)
			{
				valueList.Add(value.Get(i).GetInt());
			}
			return;
		}
		// For "3, 5,x,,8" the parts give 3, 5 and 8: Trim handles the space, and x and the empty
		// part fail TryParse.
		string[] parts = value.GetString().Split(',');
		for (int i = 0; i < parts.Length; ++i)
		{
			int number;
			if (int.TryParse(parts[i].Trim(), out number))
			{
				valueList.Add(number);
			}
		}
	}

	/// <summary>
	/// buyCount indexes the table directly, so 0 reads the first price.
	/// </summary>
	public static int GetBuyArenaMoney(int buyCount)
	{
		return GetByCount(buyArenaMoney_, buyCount);
	}

	// The price follows the purchases already made today: the total allowed minus those left.
	public static int GetBuyPhysicalPowerMoney(int totalTimes, int remainTimes)
	{
		// With 5 purchases allowed and 3 left, 2 have been used, so the price at index 2, the
		// third one, is charged.
		return GetByCount(buyPhysicalPowerMoney_, totalTimes - remainTimes);
	}

	public static int GetStoreRefreshDiamod(int refreshCount)
	{
		return GetByCount(storeRefreshDiamond_, refreshCount);
	}

	public static int GetAdvancedRefreshMoney(int times)
	{
		return GetByCount(advancedRefreshMoney_, times);
	}

	public static int GetSpeedUpOfPillageDiamond(int speedUpCount)
	{
		return GetByCount(speedUpOfPillageDiamond_, speedUpCount);
	}

	public static int GetRemoveCoolCost(int recoverCount)
	{
		return GetByCount(removeCoolCost_, recoverCount);
	}

	public static int GetInspireMoney(int inspireCount)
	{
		return GetByCount(inspireMoney_, inspireCount);
	}

	// The strength bonus, in thousandths, of the inspire that follows inspireCount earlier ones.
	public static int GetInspireRate(int inspireCount)
	{
		return GetByCount(ConvoyAddRatePerInspires, inspireCount);
	}

	public static int GetConvoyBuyMoney(int buyCount)
	{
		return GetByCount(convoyBuyMoney_, buyCount);
	}

	public static int GetSailorTokenSwitchCoin(int switchCount)
	{
		return GetByCount(sailorTokenSwitchCoin_, switchCount);
	}

	public static int GetSailorTokenSwitchDiamod(int switchCount)
	{
		return GetByCount(sailorTokenSwitchDiamond_, switchCount);
	}

	// Indexed by crystal level, the first entry being level 1.
	public static int GetCrystalSyntheticCostCoin(int level)
	{
		// Level 1 reads index 0; a level of 0 or below is clamped to index 0 as well.
		return GetByCount(crystalSyntheticCostCoin_, level - 1);
	}

	// Shield duration in seconds for a shield type (0-based).
	public static int GetPillageShieldTime(int shieldType)
	{
		return GetByCount(pillageShieldTime_, shieldType);
	}

	// The number of crystal slots a cabin of this level has open: the unlock levels it reached.
	public static int GetCrystalSlotUnlockNum(int cabinLevel)
	{
		int openNum = 0;
		// Every entry at or below the level counts, so the unlock levels need not be sorted; with
		// levels 1, 5, 10, 20, a cabin at level 10 has 3 slots open.
		for (int i = 0; i < CabinCrystalSlotUnlockLevels.Length; ++i)
		{
			if (cabinLevel >= CabinCrystalSlotUnlockLevels[i])
			{
				++openNum;
			}
		}
		return openNum;
	}

	// True at the player levels where the game asks for a rating.
	public static bool ShouldAppRate(int level)
	{
		// Only an exact match counts, so level 11 gives false even when 10 is listed.
		return appRateLevels_.Contains(level);
	}

	// Price tables grow with a count; a count past the end uses the last entry, and an empty table
	// costs 0.
	private static int GetByCount(List<int> values, int count)
	{
		if (values.Count == 0)
		{
			return 0;
		}
		if (count < 0)
		{
			count = 0;
		}
		if (count >= values.Count)
		{
			count = values.Count - 1;
		}
		// With the values 5, 10, 20: count 0 gives 5, 2 gives 20, 9 gives 20 and -3 gives 5.
		return values[count];
	}

	private static List<int> ReadList(JsonValue root, string key, List<int> defaultValue)
	{
		// A key that is present but holds no integers, such as an empty string, returns an empty
		// list rather than the default.
		if (root.Get(key).IsNull())
		{
			return defaultValue;
		}
		List<int> values = new List<int>();
		GetListValues(root, values, key);
		return values;
	}

	private static int[] ReadArray(JsonValue root, string key, int[] defaultValue)
	{
		if (root.Get(key).IsNull())
		{
			return defaultValue;
		}
		// The null default is never returned here: the key was just found to be non-null, so
		// ReadList builds a new list.
		return ReadList(root, key, null).ToArray();
	}

	private static string ReadString(JsonValue root, string key, string defaultValue)
	{
		if (root.Get(key).IsNull())
		{
			return defaultValue;
		}
		return root.Get(key).GetString();
	}
}
