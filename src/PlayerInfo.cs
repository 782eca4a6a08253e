/*
 * Keeps the player's profile as one lazily created shared object. LoadBasic fills most fields from
 * the "gameProfile" object of a JSON reply. The getters, setters and add/cost helpers then keep
 * that copy in step with play. Cabin and sailor data go to the inherited shipInfo_, and
 * PlayerManager recalculates level and VIP level after loading and after each experience gain. The
 * currency helpers differ in their bounds: coin is clamped between zero and coinCapacity_, repute
 * and money are only floored at zero, and pirate coin and slot score have no bounds. Clear drops
 * the shared object, so the next GetInstance starts from an empty one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Extends UserEntity; LoadBasic also writes inherited fields such as userId_, coin_,
/// coinCapacity_, vipLevel_ and shieldTime_, and several methods forward to the inherited
/// shipInfo_.
/// </summary>
public class PlayerInfo : UserEntity
{
	protected int storyId_;

	protected int starId_;

	protected int eliteChapterId_;

	protected bool initSuccess_;

	protected int arenaTime_;

	protected int arenaCount_;

	protected int rewardCount_;

	protected int rewardTime_;

	private string areaId_;

	protected int expandSkillSlot_;

	protected bool isTest_;

	protected int continuitySignInCount_;

	protected int totalSignInCount_;

	protected int continuityLoginCount_;

	protected int totalLoginCount_;

	protected int jailCapacity_;

	protected int arenaWinNum_;

	protected int arenaTodayNum_;

	protected int buyCoinTimes_;

	protected int buyPpTimes_;

	protected int buyCoinTotalTimes_;

	protected int buyPpTotalTimes_;

	protected int refreshBarTimes_;

	protected int refreshBarTotalTimes_;

	protected int refreshSkillTimes_;

	protected int refreshSkillTotalTimes_;

	protected bool isGetDailyMoneyTask_;

	protected bool isGetVipDailyMoneyTask_;

	protected bool isGetArenaTodayTask_;

	protected bool isGetDailyPpTask_;

	protected bool isGetDailyNobilityTask_;

	protected bool isGetDailyNobilityPpTask_;

    protected int advancedRefreshBarTimes_;

    protected int availableSwitchSailorTokenTimes_;

    protected int maxSwitchSailorTokenTimes_;

	protected int buyArenaCount_;

	protected int exchangeDiamondCount_;

	protected int speedUpOfPillageCount_;

    protected int sailorTokenSwitchCount_;

    protected int sailorTokenSwitchAllCount_;

	protected int availableFishTimes_;

	protected int maxFishTimes_;

	protected int maxFriendCount_;

	protected int robAvailableCount_;

	protected long robRecoverTime_;

	protected int dailyTaskTimes_;

	protected int maxDailyTaskTimes_;

	/// <summary>
	/// Replaced as a whole by SetPlayerNetInfo; starts as an empty JsonValue rather than null.
	/// </summary>
	protected MiniJson.JsonValue netJsonInfo_ = new MiniJson.JsonValue();

	/// <summary>
	/// Clock value from GameManager taken at each LoadBasic; IsRequireFetch compares its interval
	/// bucket with the bucket of the current time.
	/// </summary>
	protected long lastFetchTime_;

	protected List<int> skills_ = new List<int> ();

	protected List<int> finishedTasks_ = new List<int> ();

	/// <summary>
	/// A set, so a task type reported twice by the server or added twice by
	/// AddFinishedDailyTaskType is stored once.
	/// </summary>
	protected HashSet<int> finishedDailyTaskTypes_ = new HashSet<int>();

	protected HashSet<int> vipReward_ = new HashSet<int>();

	protected List<int> icons_ = new List<int> ();

	protected List<int> sailLogos_ = new List<int> ();

	protected bool quickEndBattle_;

	protected bool freeQuickBattle_;

	protected bool isAppRate_;

	protected int refreshStoreCount_;

	/// <summary>
	/// No method here writes this map; it changes only through the reference that GetSkillAvailable
	/// hands out.
	/// </summary>
	protected Dictionary<int, int> skillAvailable_ = new Dictionary<int, int>();

	protected int slotScore_;

	protected int sailorRank_; 

	protected int sailorCount_;

	protected bool isFBInvite_;

	protected string societyId_; 

	protected int societyDuty_;

	protected int societyFame_;

	protected long bellRecoverTime_;

	protected int freeSlotTimes_;

	protected int pirateCoin_;

	/// <summary>
	/// Private, so the only way to get an instance is GetInstance.
	/// </summary>
	private PlayerInfo ()
	{

	}

	private static PlayerInfo instance_ = null;
	
	/// <summary>
	/// Creates the instance on first call and returns the same object until Clear runs.
	/// </summary>
	public static PlayerInfo GetInstance ()
	{
		if (null == instance_) {
			instance_ = new PlayerInfo();
		}

		return instance_;
	}

	/// <summary>
	/// After this, the next GetInstance builds a fresh object with all counters at their defaults;
	/// references already held elsewhere still point at the old object.
	/// </summary>
	public static void Clear ()
	{
		instance_ = null;
	}

	public bool IsTest() 
	{
		return this.isTest_;
	}
	
	public void SetTest() 
	{
		this.isTest_ = true;
	}

	public void SetIsInitSuccess(bool ret)
	{
		this.initSuccess_ = ret;
	}

	public bool GetIsInitSuccess()
	{
		return this.initSuccess_;
	}

	private string GetGameProfileId(MiniJson.JsonValue jsonData)
	{
		return jsonData.Get("gpId").GetString();
	}
	
	/// <summary>
	/// Expects the reply to contain a "gameProfile" object. Keys read with plain Get have no
	/// fallback. Keys read through JsonUtility with a default (email, gender, builderNum, starId,
	/// storyId, eliteChapterId) fall back when absent.
	/// </summary>
	public void LoadBasic (MiniJson.JsonValue json)
	{
        MiniJson.JsonValue profile = json.Get("gameProfile");
        this.userId_ = GetGameProfileId(profile);
        this.userName_ = profile.Get("name").GetString();
		// The fallback is the four-letter text "null", not a null reference.
		this.email_ = MiniJson.JsonUtility.GetString(profile, "email", "null");
        this.gender_ = MiniJson.JsonUtility.GetString(profile, "gender", "f");
        this.rank_ = profile.Get("arenaRank").GetInt();
        this.robRank_ = profile.Get("pillageRank").GetInt();
        this.moneyTotal_ = profile.Get("moneyTotal").GetInt();
        this.coin_ = profile.Get("coin").GetInt();
        this.money_ = profile.Get("money").GetInt();
        this.exp_ = profile.Get("exp").GetInt();
        this.repute_ = profile.Get("repute").GetInt();
        this.physicalPower_ = profile.Get("pp").GetInt();
        this.icon_ = profile.Get("icon").GetInt();
        this.builderNum_ = MiniJson.JsonUtility.GetInt(profile, "builderNum", 2);
		this.starId_ = MiniJson.JsonUtility.GetInt(profile, "starId", 0);
		// The default passed above is 0, so an absent key and an explicit 0 both end up as 101.
		if(this.starId_ == 0)
		{
			this.starId_ = 101;
		}
		this.storyId_ = MiniJson.JsonUtility.GetInt(profile, "storyId", 0);
		this.eliteChapterId_ = MiniJson.JsonUtility.GetInt(profile, "eliteChapterId", GlobalConfigManager.EliteStoryStartId);
		// Covers a stored zero or negative value, which the JSON default alone would not catch.
		if(this.eliteChapterId_ <= 0)
		{
			this.eliteChapterId_ = GlobalConfigManager.EliteStoryStartId;
		}

        //Study skill
        this.SetSkills(profile.Get("skills"));
        this.SetSelectedSkills(profile.Get("selectedSkills"));
        this.expandSkillSlot_ = profile.Get("expandSkillSlot").GetInt();

        //Sign in and login
        this.continuitySignInCount_ = profile.Get("continuitySignInCount").GetInt();
        this.totalSignInCount_ = profile.Get("totalSignInCount").GetInt();
        this.continuityLoginCount_ = profile.Get("continuityLoginCount").GetInt();
        this.totalLoginCount_ = profile.Get("totalLoginCount").GetInt();

        //Task
        this.SetFinishedTasks(profile.Get("finishTaskIds"));
        this.SetFinishedDailyTaskTypes(profile.Get("finishDailyTaskTypes"));

        //VIP
        this.vipLevel_ = profile.Get("vipLevel").GetInt();
        this.vipScore_ = profile.Get("vipScore").GetInt();
        this.SetVipReward(profile.Get("vipReward"));

        //Jail capacity
        this.jailCapacity_ = profile.Get("jailCapacity").GetInt();

        //nobilityLevel
        this.nobilityLevel_ = profile.Get("nobilityLevel").GetInt();

		MiniJson.JsonUtility.CopyJsonToIntList(profile.Get("icons"), icons_);
		MiniJson.JsonUtility.CopyJsonToIntList(profile.Get("sailLogos"), sailLogos_);

		//Arena
		this.arenaWinNum_ = profile.Get("arenaWinNum").GetInt();
		this.arenaTodayNum_ = profile.Get("arenaTodayNum").GetInt();

		//Shield
		this.shieldTime_ = profile.Get("shieldTime").GetLong();

		//pillage
		this.robAvailableCount_ = profile.Get("availablePillageCount").GetInt();
		this.robRecoverTime_ = profile.Get("lastRecoveryPillageTime").GetLong();

		this.buyPpTimes_ = profile.Get("buyPpTimes").GetInt();
		this.buyCoinTimes_ = profile.Get("buyCoinTimes").GetInt();
		this.coinCapacity_ = profile.Get("coinCapacity").GetInt();

		this.maxFriendCount_ = profile.Get("maxFriendCount").GetInt();

		this.refreshSkillTimes_ = profile.Get("freeRefreshSailrSkillTimes").GetInt();

        this.advancedRefreshBarTimes_ = profile.Get("advanceRefreshBarCount").GetInt();
        this.availableSwitchSailorTokenTimes_ = profile.Get("availableSwitchSailorTokenTimes").GetInt();
        this.maxSwitchSailorTokenTimes_ = profile.Get("maxSwitchSailorTokenTimes").GetInt();

		this.buyArenaCount_ = profile.Get("arenaBuyCount").GetInt();
		this.exchangeDiamondCount_ = profile.Get("exchangeCoinCount").GetInt();
		this.speedUpOfPillageCount_ = profile.Get("pillageSpeedUpCount").GetInt();
        this.sailorTokenSwitchCount_ = profile.Get("buySailorTokenSwitchCount").GetInt();
        this.sailorTokenSwitchAllCount_ = profile.Get("buySailorTokenSwitchAllCount").GetInt();

		this.availableFishTimes_ = profile.Get("availableFishTimes").GetInt();
		this.maxFishTimes_ = profile.Get("maxFishTimes").GetInt();

		this.dailyTaskTimes_ = profile.Get("availDailyTaskCount").GetInt();
		this.maxDailyTaskTimes_ = profile.Get("dailyTaskCount").GetInt();

		// Restarts the fetch interval tracked by IsRequireFetch from the moment of this load.
		this.lastFetchTime_ = GameManager.GetInstance().GetCurrentTime();
		// These flags arrive as integers; only values above zero count as true, so negatives read
		// as false.
		this.quickEndBattle_ = profile.Get("quickEndBattle").GetInt()>0;
		this.freeQuickBattle_ = profile.Get("freeQuickBattle").GetInt()>0;
		this.isAppRate_ = profile.Get("isAppRate").GetInt()>0;
		this.refreshStoreCount_ = profile.Get("refreshStoreCount").GetInt();
		this.likeCount_ = profile.Get("praiseCount").GetInt();

		this.slotScore_ = profile.Get("slotScore").GetInt();

		this.isFBInvite_ = profile.Get("isFBInvite").GetInt() > 0;

		this.societyId_ = profile.Get("societyId").GetString();

		this.societyDuty_ = profile.Get("societyDuty").GetInt();

		this.societyFame_ = profile.Get("societyFame").GetInt();

		this.bellRecoverTime_ = profile.Get("bellRecoverTime").GetLong();

		this.freeSlotTimes_ = profile.Get("freeSlotTimes").GetInt();

		this.pirateCoin_ = profile.Get("pirateCoin").GetInt();
	}

	public int GetPirateCoin()
	{
		return this.pirateCoin_;
	}

	public void SetPirateCoin(int val)
	{
		this.pirateCoin_ = val;
	}

	public void AddPirateCoin(int val)
	{
		this.pirateCoin_ += val;
	}

	public void CostPirateCoin(int val)
	{
		// No floor, unlike CostCoin, so a cost larger than the balance leaves a negative pirate
		// coin.
		this.pirateCoin_ -= val;
	}

	public bool IsEnoughPirateCoin(int val)
	{
		return (val <= this.pirateCoin_);
	}

	public void LoadCabins(MiniJson.JsonValue cabinsJson)
	{
		// Cabin and sailor parsing is handled by the inherited ship object; PostLoad then runs its
		// post-processing once loading is done.
		shipInfo_.LoadCabins (cabinsJson);
	}

	public void LoadSailors(MiniJson.JsonValue sailorJson)
	{
		shipInfo_.LoadSailors (sailorJson);
	}
	
	/// <summary>
	/// Passes this object to PlayerManager to set up the player level, then the VIP level. Both
	/// steps draw on loaded data, so this belongs after LoadBasic.
	/// </summary>
	public void LoadedPostInit()
	{
		PlayerManager.GetInstance().InitLevel (this);
		PlayerManager.GetInstance().InitVipLevel ();
	}

	public void PostLoad()
	{
		this.shipInfo_.PostLoad (); 
	}

	public CabinInfo GetCabinData(int index)
	{
		return this.shipInfo_.GetCabin (index);
	}

	public void SetRank(int rank)
	{
		this.rank_ = rank;
	}

	public string GetAreaId()
	{
		return this.areaId_;
	}

	public void SetAreaId(string areaId)
	{
		this.areaId_ = areaId;
	}

	public void SetIcon(int icon)
	{
		this.icon_ = icon;
	}

	public void SetPhysicalPower(int val) 
	{
		this.physicalPower_ = val;
	}

	public bool IsPhysicalPowerEnough(int val)
	{
		return (val <= this.physicalPower_);
	}

	public bool IsPhysicalPowerFull()
	{
		// The maximum comes from the inherited GetMaxPhysicalPower; anything at or above it counts
		// as full.
		return (this.physicalPower_ >= this.GetMaxPhysicalPower());
	}

	public void SetCoin(int val)
	{
		this.coin_ = val;
	}

	public int GetCoin()
	{
		return this.coin_;
	}

	/// <summary>
	/// Adds, then clamps to coinCapacity_: with 900 coins, capacity 1000 and an add of 300, the
	/// result is 1000 and 200 are dropped.
	/// </summary>
	public void AddCoin(int val)
	{
		this.coin_ += val;
		this.coin_ = Mathf.Min(this.coin_, this.coinCapacity_);
	}

	/// <summary>
	/// Strictly greater, so reaching exactly the capacity is not reported: 900 coins plus 100 at
	/// capacity 1000 gives false.
	/// </summary>
	public bool IsCoinWillFull (int num)
	{
		return (this.coin_ + num > this.coinCapacity_);
	}
		
	/// <summary>
	/// Floors at zero: 50 coins minus a cost of 80 leaves 0.
	/// </summary>
	public void CostCoin(int val)
	{
		this.coin_ -= val;
		this.coin_ = Mathf.Max(this.coin_, 0);
	}
	
	public bool IsCoinEnough(int cost)
	{
		return (cost <= this.coin_);
	}
	
	/// <summary>
	/// No upper bound, unlike coin.
	/// </summary>
	public void AddRepute(int reputeAdd)
	{
		this.repute_ += reputeAdd;

	}
	
	/// <summary>
	/// Floors at zero, like CostCoin.
	/// </summary>
	public void CostRepute(int reputeAdd)
	{
		this.repute_ -= reputeAdd;
		this.repute_ = Mathf.Max (this.repute_, 0);

	}

	public bool IsReputeEnough(int val)
	{
		return (val <= this.repute_);
	}

	/// <summary>
	/// Uncapped, unlike AddCoin.
	/// </summary>
	public void AddMoney(int moneyEarn)
	{
		this.money_ += moneyEarn;

	}

	public void CostMoney(int moneySpend)
	{
		this.money_ -= moneySpend;
		this.money_ = Mathf.Max (this.money_, 0);

	}

	public bool IsMoneyEnough(int cost)
	{
		return (cost <= this.money_);
	}

	/// <summary>
	/// Raises exp, then asks PlayerManager to recalculate the level. The Transcript and QuickBattle
	/// variants differ only in which PlayerManager recalculation they trigger.
	/// </summary>
	public void AddExp(int exp)
	{
		this.exp_ += exp;
		PlayerManager.GetInstance().CalPlayerExp();

	}

	public void AddExpForTranscript(int exp)
	{
		this.exp_ += exp;
		PlayerManager.GetInstance().CalPlayerExpForTranscript();

	}

	public void AddExpForQuickBattle(int exp)
	{
		this.exp_ += exp;
		PlayerManager.GetInstance().CalPlayerExpForQuickBattle();

	}

	/// <summary>
	/// Overwrites exp without any PlayerManager recalculation, unlike the Add variants.
	/// </summary>
	public void SetExp(int exp)
	{
		this.exp_ = exp;

	}
	
	public void SetPlayerNetInfo(MiniJson.JsonValue info)
	{
		this.netJsonInfo_ = info;
	}

	public void SetUserId(string userId)
	{
		this.userId_ = userId;
	}

	public void SetUserName(string name)
	{
		this.userName_ = name;
	}

	public void SetEmail(string email)
	{
		this.email_ = email;
	}

	public void SetGender(string gender)
	{
		this.gender_ = gender;
	}

	public void SetStoryId(int id)
	{
		this.storyId_ = id;
	}

	public void SetStarId(int id)
	{
		this.starId_ = id;
	}

	public int GetStarId()
	{
		return this.starId_;
	}

	public int GetSignId()
	{
		return GlobalConfig.CalSignId(this.starId_);
	}

	public int GetChapterId()
	{
		return GlobalConfig.CalChapterId(this.storyId_);
	}

	/// <summary>
	/// Caps the progress chapter at the last chapter TranscriptManager knows, so a player past the
	/// end still sees a valid chapter.
	/// </summary>
	public int GetChapterIdForBasePanel()
	{
		return Mathf.Min(GetChapterId(), TranscriptManager.GetInstance().GetEndChapterId());
	}

	public int GetStoryId()
	{
		return this.storyId_;
	}

	public int GetStoryIdForBasePanel()
	{
		// Same cap as the chapter version, applied to the story id.
		return Mathf.Min(this.storyId_, TranscriptManager.GetInstance().GetEndStoryId());
	}

	public void SetEliteChapterId(int id)
	{
		this.eliteChapterId_ = id;
	}

	public int GetEliteChapterId()
	{
		return this.eliteChapterId_;
	}

	public int GetArenaTime()
	{
		return this.arenaTime_;
	}

	public void SetArenaTime(int time)
	{
		this.arenaTime_ = time;
	}

	public int GetArenaCount()
	{
		return this.arenaCount_;
	}

	/// <summary>
	/// Returns the running total after the add.
	/// </summary>
	public int AddArenaCount(int count)
	{
		this.arenaCount_ += count;

		return this.arenaCount_;
	}

	public int GetRewardTime()
	{
		return this.rewardTime_;
	}

	public void SetRewardTime(int time)
	{
		this.rewardTime_ = time;

	}

	public int GetRewardCount()
	{
		return this.rewardCount_;
	}

	public void AddRewardCount(int count)
	{
		this.rewardCount_ += count;

	}

	public void SetRewardCount(int count)
	{
		this.rewardCount_ = count;

	}

	public void SetBuilderNum(int builderNum)
	{
		this.builderNum_ = builderNum;
	}

	/// <summary>
	/// Always true for this type.
	/// </summary>
	public bool IsUserInfo()
	{
		return true;
	}

	public void AddSkill(int skillId)
	{
		this.skills_.Add(skillId);
	}

	public void RemoveSkill(int skillId)
	{
		this.skills_.Remove(skillId);
	}

	/// <summary>
	/// Returns the live list, so callers that change it change the player's skills.
	/// </summary>
	public List<int> GetSkills()
	{
		return this.skills_;
	}

	/// <summary>
	/// A JSON null keeps the current skills. Otherwise the list is cleared and rebuilt in JSON
	/// order, duplicates included.
	/// </summary>
	public void SetSkills(MiniJson.JsonValue jsonData)
	{
        if (jsonData.IsNull()) return;
		this.skills_.Clear();
        if (null != jsonData)
        {
            for (int i = 0; i < jsonData.GetLength(); i++)
            {
                this.AddSkill(jsonData.Get(i).GetInt());
            }
        }
	}

	public void ExpandSkillSlot()
	{
		this.expandSkillSlot_++;
	}

	/// <summary>
	/// True once at least one expansion has been loaded or added.
	/// </summary>
	public bool IsExpandSkillSlot()
	{
		return (this.expandSkillSlot_ > 0);
	}

	/// <summary>
	/// Every selected skill starts at level 1. The current ship's sailor bonus for the same id is
	/// then added, capped at 10. Example: selected skill 7 with sailor skills {7:4, 9:2} gives
	/// {7:5}; skill 9 is ignored because it is not selected. Two selected slots holding the same id
	/// make Dictionary.Add throw.
	/// </summary>
	public Dictionary<int, int> GetSelectedSkillsWithLevel()
	{
		Dictionary<int, int> res = new Dictionary<int, int>();
		foreach(int skill in this.selectedSkills_.Values)
		{
			res.Add(skill, 1);
		}

		Dictionary<int, int> skillArg = PlayerInfo.GetInstance().GetCurShip().GetAllSailorSkills();
		foreach(KeyValuePair<int, int> entry in skillArg)
		{
			if(res.ContainsKey(entry.Key))
			{
				int skillLevel = res[entry.Key];
				skillLevel = Mathf.Min(skillLevel+entry.Value, 10);
				res[entry.Key] = skillLevel;
			}
		}

		return res;
	}

	public List<int> GetIcons()
	{
		return this.icons_;
	}

	public void SetIcons(MiniJson.JsonValue json)
	{
		MiniJson.JsonUtility.CopyJsonToIntList (json, this.icons_);
	}

	/// <summary>
	/// Linear scan over the owned icon list.
	/// </summary>
	public bool IsInIcons(int icon)
	{
		foreach( int i in this.icons_)
		{
			if(i == icon)
				return true;
		}

		return false;
	}

	public List<int> GetSailLogos()
	{
		return this.sailLogos_;
	}

	public void SetSailLogos(MiniJson.JsonValue json)
	{
		MiniJson.JsonUtility.CopyJsonToIntList (json, this.sailLogos_);
	}

	/// <summary>
	/// Linear scan over the owned sail logo list.
	/// </summary>
	public bool IsInSailLogos(int sailLogo)
	{
		foreach( int i in this.sailLogos_)
		{
			if(i == sailLogo)
				return true;
		}
		
		return false;
	}

	public int GetArenaWinNum()
	{
		return this.arenaWinNum_;
	}
	
	public int GetArenaTodayNum()
	{
		return this.arenaTodayNum_;
	}

	public void SetArenaTodayNum(int val)
	{
		this.arenaTodayNum_ = val;
	}

	public void IncContinuitySignInCount()
	{
		this.continuitySignInCount_ += 1;
	}
	
	public int GetContinuitySignInCount()
	{
		return this.continuitySignInCount_;
	}

	public void IncTotalSignInCount()
	{
		this.totalSignInCount_ += 1;
	}
	
	public int GetTotalSignInCount()
	{
		return this.totalSignInCount_;
	}

	public int GetContinuityLoginCount()
	{
		return this.continuityLoginCount_;
	}

	public int GetTotalLoginCount()
	{
		return this.totalLoginCount_;
	}

	public void AddFinishedDailyTaskType(int val)
	{
		this.finishedDailyTaskTypes_.Add(val);
	}

	/// <summary>
	/// Same null handling as SetSkills: null keeps the old set, anything else replaces it.
	/// </summary>
	public void SetFinishedDailyTaskTypes(MiniJson.JsonValue jsonData)
	{
        if (jsonData.IsNull()) return;
		this.finishedDailyTaskTypes_.Clear();
		for(int i = 0; i < jsonData.GetLength(); i++)
		{
			this.finishedDailyTaskTypes_.Add(jsonData.Get(i).GetInt());
		}
	}

	public bool HasDailyTaskType(int val)
	{
		return this.finishedDailyTaskTypes_.Contains(val);
	}

	public void SetVipReward(MiniJson.JsonValue jsonData)
	{
        if (jsonData.IsNull()) return;
		this.vipReward_.Clear();
		for(int i = 0; i < jsonData.GetLength(); i++)
		{
			this.vipReward_.Add(jsonData.Get(i).GetInt());
		}
	}
	
	/// <summary>
	/// True when any VIP level from 1 up to the current VIP level is missing from the claimed set.
	/// The result depends only on GetVipLevel and vipReward_: at VIP 3 with {1, 3} claimed, level 2
	/// is missing, so it returns true.
	/// </summary>
	public bool HasVipReward(int val)
	{
		for( int i = 1; i<=GetVipLevel(); i++)
		{
			if(!this.ContainsVipReward(i))
			{
				return true;
			}
		}
		return false;
	}

	public bool ContainsVipReward(int val)
	{
		return this.vipReward_.Contains(val);
	}
	
	public void AddFinishedTask(int val)
	{
		this.finishedTasks_.Add(val);
	}
	
	/// <summary>
	/// Same null handling as SetSkills; duplicates are kept because this is a list.
	/// </summary>
	public void SetFinishedTasks(MiniJson.JsonValue jsonData)
	{
        if (jsonData.IsNull()) return;
		this.finishedTasks_.Clear();
		for(int i = 0; i < jsonData.GetLength(); i++)
		{
			this.finishedTasks_.Add(jsonData.Get(i).GetInt());
		}
	}

	public List<int> GetFinishedTasks()
	{
		return this.finishedTasks_;
	}

	public bool HasFinishedTask(int val)
	{
		return this.finishedTasks_.Contains(val);
	}

	/// <summary>
	/// Only the experience part of the reward is applied here, and only when it is positive.
	/// </summary>
	public void ReceiveReward(RewardInfo reward)
	{
		if( reward.GetExp() > 0)
			this.AddExp( reward.GetExp() );
	
	}
	
	public void ReceiveRewardForTranscript(RewardInfo reward)
	{
		if( reward.GetExp() > 0)
			this.AddExpForTranscript( reward.GetExp() );
		
	}

	/// <summary>
	/// Applies each currency item by its type: coin through AddCoin, so it is clamped to capacity;
	/// exp through the transcript path; repute and money unbounded. Physical power items change
	/// nothing.
	/// </summary>
	public void ReceiveRewardForTreasure(RewardInfo reward)
	{
		List<KnapsackItem> curr = reward.GetCurrencyItem();

		foreach(KnapsackItem item in curr)
		{
			if(item.GetItemType() == KnapsackType.Coin)
			{
				this.AddCoin(item.GetNum());
			}
			
			if(item.GetItemType() == KnapsackType.Exp)
			{
				this.AddExpForTranscript(item.GetNum());
			}
			
			if(item.GetItemType() == KnapsackType.Repute)
			{
				this.AddRepute(item.GetNum());
			}
			
			if(item.GetItemType() == KnapsackType.Money)
			{
				this.AddMoney(item.GetNum());
			}
			
			if(item.GetItemType() == KnapsackType.PhysicalPower)
			{
			}
		}
	}
	
	public void ReceiveRewardForQuickBattle(RewardInfo reward)
	{
		if( reward.GetExp() > 0)
			this.AddExpForQuickBattle( reward.GetExp() );
		
	}

	public SailorInfo GetSailor(long key)
	{
		return this.shipInfo_.GetSailor (key);
	}

	public void SetJailCapacity(int val)
	{
		this.jailCapacity_ = val;
	}

	public int GetJailCapacity()
	{
		return this.jailCapacity_;
	}

	public int GetBuyCoinTimes()
	{
		return this.buyCoinTimes_;
	}

	public void SetBuyCoinTimes(int val)
	{
		this.buyCoinTimes_ = val;
	}

	public int GetRobAvailableCount()
	{
		return this.robAvailableCount_;
	}

	public void SetRobAvailableCount(int robAvailableCount)
	{
		this.robAvailableCount_ = robAvailableCount;
	}

	public void AddRobAvailableCount(int val)
	{
		// The cap is checked before adding, so one add can pass it: with a cap of 5, a count of 4
		// and an add of 3, the count becomes 7.
		if (GetInstance().GetRobAvailableCount() >= GlobalConfigManager.MaxTimesOfPillage)
		{
			return;
		}

		this.robAvailableCount_ += val;
	}

	public void DecRobAvailableCount(int val)
	{
		// Stops only when the count is already negative; a count of 0 still drops to -val.
		if (this.robAvailableCount_ < 0)
		{
			return;
		}

		this.robAvailableCount_ -= val;
	}

	public long GetRobRecoverTime()
	{
		return this.robRecoverTime_;
	}

	public void SetRobRecoverTime(long val)
	{
		this.robRecoverTime_ = val;
	}

	public int GetBuyPpTimes()
	{
		return this.buyPpTimes_;
	}
	
	public void SetBuyPpTimes(int val)
	{
		this.buyPpTimes_ = val;
	}

	public int GetBuyCoinTotalTimes()
	{
		return this.buyCoinTotalTimes_;
	}
	
	public void SetBuyCoinTotalTimes(int val)
	{
		this.buyCoinTotalTimes_ = val;
	}
	
	public int GetBuyPpTotalTimes()
	{
		return this.buyPpTotalTimes_;
	}
	
	public void SetBuyPpTotalTimes(int val)
	{
		this.buyPpTotalTimes_ = val;
	}
	
	public int GetRefreshBarTimes()
	{
		return this.refreshBarTimes_;
	}
	
	public void SetRefreshBarTimes(int val)
	{
		this.refreshBarTimes_ = val;
	}

	public int GetRefreshBarTotalTimes()
	{
		return this.refreshBarTotalTimes_;
	}

	public void SetRefreshBarTotalTimes(int val)
	{
		this.refreshBarTotalTimes_ = val;
	}

	public int GetRefreshSkillTimes()
	{
		return this.refreshSkillTimes_;
	}
	
	public void SetRefreshSkillTimes(int val)
	{
		this.refreshSkillTimes_ = val;
	}
	
	public int GetRefreshSkillTotalTimes ()
	{
		return this.refreshSkillTotalTimes_;
	}
	
	public void SetRefreshSkillTotalTimes (int val)
	{
		this.refreshSkillTotalTimes_ = val;
	}

	public bool IsGetDailyMoneyTask()
	{
		return this.isGetDailyMoneyTask_;
	}

	public void SetGetDailyMoneyTask(bool val)
	{
		this.isGetDailyMoneyTask_ = val;
	}

	public bool IsGetVipDailyMoneyTask()
	{
		return this.isGetVipDailyMoneyTask_;
	}	

	public void SetGetVipDailyMoneyTask(bool val)
	{
		this.isGetVipDailyMoneyTask_ = val;
	}

	public bool IsGetArenaTodayTask()
	{
		return this.isGetArenaTodayTask_;
	}
	
	public void SetGetArenaTodayTask(bool val)
	{
		this.isGetArenaTodayTask_ = val;
	}

	public bool IsGetDailyPpTask()
	{
		return this.isGetDailyPpTask_;
	}

	public void SetGetDailyPpTask(bool val)
	{
		this.isGetDailyPpTask_ = val;
	}

	public bool IsGetDailyNobilityTask()
	{
		return this.isGetDailyNobilityTask_;
	}
	
	public void SetGetDailyNobilityTask(bool val)
	{
		this.isGetDailyNobilityTask_ = val;
	}

	public bool IsGetDailyNobilityPpTask()
	{
		return this.isGetDailyNobilityPpTask_;
	}
	
	public void SetGetDailyNobilityPpTask(bool val)
	{
		this.isGetDailyNobilityPpTask_ = val;
	}
	
	public int GetAdvancedRefreshBarTimes()
	{
		return this.advancedRefreshBarTimes_;
	}

    public void SetAdvancedRefreshBarTimes(int val)
	{
        this.advancedRefreshBarTimes_ = val;
	}

	public void SetAvailableSwitchSailorTokenTimes(int val)
	{
		this.availableSwitchSailorTokenTimes_ = val;
	}

    public int GetAvailableSwitchSailorTokenTimes()
    {
        return this.availableSwitchSailorTokenTimes_;
    }

    public int GetMaxSwitchSailorTokenTimes()
    {
        return this.maxSwitchSailorTokenTimes_;
    }


	public int GetMaxFishTimes()
	{
		return this.maxFishTimes_;
	}

	public int GetAvailableFishTimes()
	{
		return this.availableFishTimes_;
	}

	public void SetAvailableFishTimes(int availCount)
	{
		this.availableFishTimes_ = availCount;
	}

	public int GetMaxFriendCount()
	{
		return this.maxFriendCount_;
	}

	public bool IsRequireFetch()
	{
		// Divides both times by the interval and compares the bucket numbers, so a boundary
		// crossing counts, not elapsed time. With interval 3600, a last fetch at 7100 and now
		// 7300, the buckets are 1 and 2, so it returns true after only 200 units.
		int oldFetch = (int)(this.lastFetchTime_ / GlobalConfigManager.EliteStoryFetchInterval);
		int newFetch = (int)(GameManager.GetInstance().GetCurrentTime() / GlobalConfigManager.EliteStoryFetchInterval);
		return (oldFetch != newFetch);
	}

	public int GetBuyArenaCount()
	{
		return this.buyArenaCount_;
	}

	public int GetDeltaExchangeDiamondCount()
	{
		return this.exchangeDiamondCount_;
	}

	public int GetSpeedUpOfPillageCount()
	{
		return this.speedUpOfPillageCount_;
	}

	public int GetSailorTokenSwitchCount()
	{
		return this.sailorTokenSwitchCount_;
	}

	public int GetSailorTokenSwitchAllCount()
	{
		return this.sailorTokenSwitchAllCount_;
	}

	/// <summary>
	/// The Inc methods return the count after the increment.
	/// </summary>
	public int IncBuyArenaCount()
	{
		return this.buyArenaCount_ += 1;
	}

	public int IncDeltaExchangeDiamondCount()
	{
		return this.exchangeDiamondCount_ += 1;
	}

	public int IncSpeedUpOfPillageCount()
	{
		return this.speedUpOfPillageCount_ += 1;
	}

	public int IncSailorTokenSwitcCount()
	{
		return this.sailorTokenSwitchCount_ += 1;
	}

	public int IncSailorTokenSwitcAllCount()
	{
		return this.sailorTokenSwitchAllCount_ += 1;
	}

	public Dictionary<int, int> GetSkillAvailable()
	{
		return this.skillAvailable_;
	}

	public void SetDailyTaskTimes(int val)
	{
		this.dailyTaskTimes_ = val;
	}

	public int GetDailyTaskTimes()
	{
		return this.dailyTaskTimes_;
	}

	public int GetMaxDailyTaskTimes()
	{
		return this.maxDailyTaskTimes_;
	}

	public bool GetQuickEndBattle()
	{
		return this.quickEndBattle_;
	}

	public bool GetFreeQuickBattle()
	{
		return this.freeQuickBattle_;
	}

	public bool IsAppRate()
	{
		return this.isAppRate_;
	}

	public void SetAppRate(bool val)
	{
		this.isAppRate_ = val;
	}

	public void SetRefreshStoreCount(int val)
	{
		this.refreshStoreCount_ = val;
	}

	public int GetRefreshStoreCount()
	{
		return this.refreshStoreCount_;
	}

	public int GetSlotScore()
	{
		return this.slotScore_;
	}

	public void AddSlotScore (int score)
	{
		this.slotScore_ += score;
	}
	
	public void CostSlotScore (int score)
	{
		// No floor; callers are expected to check IsSlotScoreEnough first.
		this.slotScore_ -= score;
	}

	public bool IsSlotScoreEnough(int score)
	{
		return (this.slotScore_ >= score);
	}

	public void SetSlotScore(int score)
	{
		this.slotScore_ = score;
	}

	public void SetFBInvite(bool val)
	{
		this.isFBInvite_ = val;
	}

	public bool IsFBInvite()
	{
		return isFBInvite_;
	}

	public void SetSocietyId(string id)
	{
		this.societyId_ = id;
	}

	public void SetSocietyDuty(int duty)
	{
		this.societyDuty_ = duty;
	}

	public void SetSocietyFame(int fame)
	{
		this.societyFame_ = fame;
	}

	public void SetBellRecoverTime(long time)
	{
		this.bellRecoverTime_ = time;
	}

	public long GetBellRecoverTime()
	{
		return this.bellRecoverTime_;
	}

	public int GetFreeSlotTimes()
	{
		return this.freeSlotTimes_;
	}

	public void SetFreeSlotTime(int times)
	{
		this.freeSlotTimes_ = times;
	}

	public void SetShieldTime(long time)
	{
		this.shieldTime_ = time;
	}
}
