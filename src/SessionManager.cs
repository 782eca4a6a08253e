/*
 * Lazily created singleton holding the client's session: account, server list and current server,
 * version numbers, sound and battle settings, money notify times, pages to reopen, discounts and
 * activity flags. Init reads the sixteen persisted values from PlayerPrefs and Save writes the
 * same sixteen back and flushes; the notice, servers, pages, discounts, activity and cabin fields
 * live only in memory. Setters change memory only, so a change survives a restart only if Save
 * runs after it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class SessionManager
{
	/// <summary>
	/// The page to reopen; None means nothing. SetStepsPage sets CustomSteps itself, while the
	/// story and star setters leave this value alone.
	/// </summary>
	public enum Page
	{
		None,
		Arena,
		Budo,
		CustomSteps,
		EndSea,
		Fame,
		Fish,
		Friend,
		Like,
		Occupy,
		Rob
	}

	public enum SessionDiscountType
	{
		upgrade_ship = 13
	}

	/// <summary>
	/// Hours between money notifications; IsMoneyNotify turns it into seconds, 24 × 3600 = 86400.
	/// </summary>
	public const int LIMIT_MONEY_NOTIFY_HOUR = 24;

	/// <summary>
	/// Discounts are the percent paid: 100 is full price and is what any type out of range reads
	/// as.
	/// </summary>
	private const int NO_DISCOUNT = 100;

	private const string KEY_GAME_VERSION = "session_game_version";
	private const string KEY_LOGIN_ID = "session_login_id";
	private const string KEY_LOGIN_NAME = "session_login_name";
	private const string KEY_ACCOUNT_TYPE = "session_account_type";
	private const string KEY_THIRD_UIN_ID = "session_third_uin_id";
	private const string KEY_LAST_AREA_ID = "session_last_area_id";
	private const string KEY_CUT_VERSION = "session_cut_version";
	private const string KEY_OPEN_SOCIAL = "session_open_social";
	private const string KEY_FIXED_LANGUAGE = "session_fixed_language";
	private const string KEY_CREATE_TIME = "session_create_time";
	private const string KEY_MUSIC_ON = "session_music_on";
	private const string KEY_SOUND_ON = "session_sound_on";
	private const string KEY_FAST_BATTLE = "session_fast_battle";
	private const string KEY_ATTACK_INFO_OPEN = "session_attack_info_open";
	private const string KEY_DEFEND_INFO_OPEN = "session_defend_info_open";
	private const string KEY_MONEY_NOTIFY = "session_money_notify";

	private static SessionManager instance_;

	private int gameVersion_;
	private string loginId_ = string.Empty;
	private string loginName_ = string.Empty;
	private int accountType_;
	private string thirdUinId_ = string.Empty;
	private int lastAreaId_;
	private int cutVersion_;
	private bool isOpenSocial_;
	private bool isFixedLanguage_ = true;
	private long createTime_;
	private bool isMusicOn_ = true;
	private bool isSoundOn_ = true;
	private bool isFastBattle_;
	private bool isAttackInfoOpen_ = true;
	private bool isDefendInfoOpen_ = true;
	/// <summary>
	/// Maps a notify key to the time it was last notified, in the units of GameManager's current
	/// time.
	/// </summary>
	private JsonValue moneyNotifyTimes_ = JsonValue.Object();

	private string notice_ = string.Empty;
	private List<AreaServerInfo> servers_ = new List<AreaServerInfo>();
	private AreaServerInfo currentServer_;
	private bool isShouldLoadServer_ = true;

	private Page page_ = Page.None;
	private BaseCustomPage customPage_;
	private StepsPage stepsPage_;
	private bool isFightTranscript_;
	private bool isStarPage_;

	/// <summary>
	/// Empty until SetDiscounts, so every type reads as 100 until then.
	/// </summary>
	private int[] discounts_ = new int[0];
	private bool isOpenActivity_;
	private bool hasNewActivity_;
	private bool isShopDoubleMoney_;
	/// <summary>
	/// Fixed at 2; nothing in this class changes it.
	/// </summary>
	private int rateOf1stPay_ = 2;

	private bool isLivingCabinRecruit_;
	private int livingCabinId_;
	private bool isOpenNode_;

	/// <summary>
	/// Made on first call; Init must still be called to load the stored values.
	/// </summary>
	public static SessionManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new SessionManager();
		}
		return instance_;
	}

	public void Init()
	{
		gameVersion_ = PlayerPrefs.GetInt(KEY_GAME_VERSION, 0);
		loginId_ = PlayerPrefs.GetString(KEY_LOGIN_ID, string.Empty);
		loginName_ = PlayerPrefs.GetString(KEY_LOGIN_NAME, string.Empty);
		accountType_ = PlayerPrefs.GetInt(KEY_ACCOUNT_TYPE, AccountType.None);
		thirdUinId_ = PlayerPrefs.GetString(KEY_THIRD_UIN_ID, string.Empty);
		lastAreaId_ = PlayerPrefs.GetInt(KEY_LAST_AREA_ID, 0);
		cutVersion_ = PlayerPrefs.GetInt(KEY_CUT_VERSION, 0);
		isOpenSocial_ = PlayerPrefs.GetInt(KEY_OPEN_SOCIAL, 0) > 0;
		isFixedLanguage_ = PlayerPrefs.GetInt(KEY_FIXED_LANGUAGE, 1) > 0;
		// Kept as a string because PlayerPrefs stores no long; a string that does not parse leaves
		// 0, as TryParse sets its output to 0 on failure.
		long.TryParse(PlayerPrefs.GetString(KEY_CREATE_TIME, "0"), out createTime_);
		isMusicOn_ = PlayerPrefs.GetInt(KEY_MUSIC_ON, 1) > 0;
		isSoundOn_ = PlayerPrefs.GetInt(KEY_SOUND_ON, 1) > 0;
		isFastBattle_ = PlayerPrefs.GetInt(KEY_FAST_BATTLE, 0) > 0;
		isAttackInfoOpen_ = PlayerPrefs.GetInt(KEY_ATTACK_INFO_OPEN, 1) > 0;
		isDefendInfoOpen_ = PlayerPrefs.GetInt(KEY_DEFEND_INFO_OPEN, 1) > 0;
		moneyNotifyTimes_ = JsonUtility.ToObject(PlayerPrefs.GetString(KEY_MONEY_NOTIFY, "{}"));
		// A stored value that is not a JSON object is replaced by an empty object, so the Get and
		// Add calls on it later act on an object.
		if (!moneyNotifyTimes_.IsObject())
		{
			moneyNotifyTimes_ = JsonValue.Object();
		}
	}

	public void Save()
	{
		PlayerPrefs.SetInt(KEY_GAME_VERSION, gameVersion_);
		PlayerPrefs.SetString(KEY_LOGIN_ID, loginId_);
		PlayerPrefs.SetString(KEY_LOGIN_NAME, loginName_);
		PlayerPrefs.SetInt(KEY_ACCOUNT_TYPE, accountType_);
		PlayerPrefs.SetString(KEY_THIRD_UIN_ID, thirdUinId_);
		PlayerPrefs.SetInt(KEY_LAST_AREA_ID, lastAreaId_);
		PlayerPrefs.SetInt(KEY_CUT_VERSION, cutVersion_);
		PlayerPrefs.SetInt(KEY_OPEN_SOCIAL, isOpenSocial_ ? 1 : 0);
		PlayerPrefs.SetInt(KEY_FIXED_LANGUAGE, isFixedLanguage_ ? 1 : 0);
		PlayerPrefs.SetString(KEY_CREATE_TIME, createTime_.ToString());
		PlayerPrefs.SetInt(KEY_MUSIC_ON, isMusicOn_ ? 1 : 0);
		PlayerPrefs.SetInt(KEY_SOUND_ON, isSoundOn_ ? 1 : 0);
		PlayerPrefs.SetInt(KEY_FAST_BATTLE, isFastBattle_ ? 1 : 0);
		PlayerPrefs.SetInt(KEY_ATTACK_INFO_OPEN, isAttackInfoOpen_ ? 1 : 0);
		PlayerPrefs.SetInt(KEY_DEFEND_INFO_OPEN, isDefendInfoOpen_ ? 1 : 0);
		PlayerPrefs.SetString(KEY_MONEY_NOTIFY, JsonUtility.ToString(moneyNotifyTimes_));
		// Flushes every key set above to storage in one step.
		PlayerPrefs.Save();
	}

	// account

	public string GetLoginId()
	{
		return loginId_;
	}

	public void SetLoginId(string loginId)
	{
		// Null becomes empty so HasLoginId and Save always see a string.
		loginId_ = loginId ?? string.Empty;
	}

	public bool HasLoginId()
	{
		return !string.IsNullOrEmpty(loginId_);
	}

	public void SetLoginName(string loginName)
	{
		loginName_ = loginName ?? string.Empty;
	}

	public int GetAccountType()
	{
		return accountType_;
	}

	public void SetAccountType(int accountType)
	{
		accountType_ = accountType;
	}

	public void SetThirdUinId(string thirdUinId)
	{
		thirdUinId_ = thirdUinId ?? string.Empty;
	}

	public bool HasThirdUinId()
	{
		return !string.IsNullOrEmpty(thirdUinId_);
	}

	public void SetCreateTime(long createTime)
	{
		createTime_ = createTime;
	}

	// versions

	public int GetGameVersion()
	{
		return gameVersion_;
	}

	public void SetGameVersion(int gameVersion)
	{
		gameVersion_ = gameVersion;
	}

	public int GetCutVersion()
	{
		return cutVersion_;
	}

	public void SetCutVersion(int cutVersion)
	{
		cutVersion_ = cutVersion;
	}

	// servers

	public string GetNotice()
	{
		return notice_;
	}

	public void SetNotice(string notice)
	{
		notice_ = notice ?? string.Empty;
	}

	/// <summary>
	/// Rebuilds the list from the reply. A current server is swapped for the new entry with the
	/// same id so it carries the fresh data; if that id is gone the old object stays current.
	/// </summary>
	public void SetServers(JsonValue areaList)
	{
		servers_.Clear();
		for (int i = 0; i < areaList.GetLength(); ++i)
		{
			AreaServerInfo server = new AreaServerInfo();
			server.Init(areaList.Get(i));
			servers_.Add(server);
		}
		if (currentServer_ != null)
		{
			AreaServerInfo server = FindServer(currentServer_.GetID());
			if (server != null)
			{
				currentServer_ = server;
			}
		}
	}

	public AreaServerInfo GetFirstServer()
	{
		// Null when the list is empty.
		return servers_.Count > 0 ? servers_[0] : null;
	}

	public AreaServerInfo GetLastLoginServer()
	{
		// Null when the last area id is not in the list, e.g. before SetServers has run.
		return FindServer(lastAreaId_);
	}

	public AreaServerInfo GetCurrentServer()
	{
		return currentServer_;
	}

	public bool HasCurrentServer()
	{
		return currentServer_ != null;
	}

	public int GetCurrentServerId()
	{
		// Before a server is chosen it falls back to the stored id: with no current server and
		// lastAreaId_ 7 it returns 7.
		return currentServer_ != null ? currentServer_.GetID() : lastAreaId_;
	}

	public void SetCurrentServer(AreaServerInfo server)
	{
		currentServer_ = server;
	}

	public void SetShouldLoadServer(bool isShouldLoadServer)
	{
		isShouldLoadServer_ = isShouldLoadServer;
	}

	public int GetLastAreaId()
	{
		return lastAreaId_;
	}

	public void SetLastAreaId(int lastAreaId)
	{
		lastAreaId_ = lastAreaId;
	}

	private AreaServerInfo FindServer(int areaId)
	{
		// Returns the first entry with the id; a later entry with the same id is never reached.
		foreach (AreaServerInfo server in servers_)
		{
			if (server.GetID() == areaId)
			{
				return server;
			}
		}
		return null;
	}

	// flags

	public bool IsOpenSocial()
	{
		return isOpenSocial_;
	}

	public void SetOpenSocial(bool isOpenSocial)
	{
		isOpenSocial_ = isOpenSocial;
	}

	public void SetIsFixedLanguage(bool isFixedLanguage)
	{
		isFixedLanguage_ = isFixedLanguage;
	}

	public void SetMusicOn(bool isOn)
	{
		isMusicOn_ = isOn;
	}

	public void SetSoundOn(bool isOn)
	{
		isSoundOn_ = isOn;
	}

	public bool IsMusicOn()
	{
		return isMusicOn_;
	}

	public bool IsSoundOn()
	{
		return isSoundOn_;
	}

	public bool IsFastBattle()
	{
		return isFastBattle_;
	}

	public void SetFastBattle(bool isFastBattle)
	{
		isFastBattle_ = isFastBattle;
	}

	public bool IsBattleInfoOpen(bool isAttacker)
	{
		// Attacker and defender each keep their own flag, both on by default.
		return isAttacker ? isAttackInfoOpen_ : isDefendInfoOpen_;
	}

	public void SetBattleInfoOpen(bool isAttacker, bool isOpen)
	{
		if (isAttacker)
		{
			isAttackInfoOpen_ = isOpen;
		}
		else
		{
			isDefendInfoOpen_ = isOpen;
		}
	}

	public bool IsLivingCabinRecruit()
	{
		return isLivingCabinRecruit_;
	}

	public void SetLivingCabinRecruit(bool isLivingCabinRecruit)
	{
		isLivingCabinRecruit_ = isLivingCabinRecruit;
	}

	public void SetLivingCabinId(int livingCabinId)
	{
		livingCabinId_ = livingCabinId;
	}

	public bool IsOpenNode()
	{
		return isOpenNode_;
	}

	public void SetOpenNode(bool isOpenNode)
	{
		isOpenNode_ = isOpenNode;
	}

	// money notify

	public bool IsMoneyNotify(string key)
	{
		// A key never notified returns true; otherwise true once 86400 has passed, e.g. stored
		// 1000 and now 87400 gives 86400, so true.
		JsonValue time = moneyNotifyTimes_.Get(key);
		if (time.IsNull())
		{
			return true;
		}
		return GameManager.GetInstance().GetCurrentTime() - time.GetLong() >= LIMIT_MONEY_NOTIFY_HOUR * 3600L;
	}

	public void SetMoneyNotifyTime(string key, long time)
	{
		// Memory only until Save writes the whole object as JSON.
		moneyNotifyTimes_.Add(key, time);
	}

	// pages to reopen

	public Page GetPage()
	{
		return page_;
	}

	public void SetPage(Page page)
	{
		page_ = page;
	}

	/// <summary>
	/// Clears every page field at once, including the stored custom and steps pages.
	/// </summary>
	public void ResetPage()
	{
		page_ = Page.None;
		customPage_ = null;
		stepsPage_ = null;
		isFightTranscript_ = false;
		isStarPage_ = false;
	}

	public BaseCustomPage GetCustomPage()
	{
		return customPage_;
	}

	/// <summary>
	/// Marks the custom page as a fight transcript and clears the star flag; SetStarPage does the
	/// reverse, so at most one of the two flags is ever true.
	/// </summary>
	public void SetStoryPage(BaseCustomPage page)
	{
		customPage_ = page;
		isFightTranscript_ = true;
		isStarPage_ = false;
	}

	public bool IsFightTranscript()
	{
		return isFightTranscript_;
	}

	public void SetStarPage(StarPage page)
	{
		customPage_ = page;
		isStarPage_ = true;
		isFightTranscript_ = false;
	}

	public bool IsStarPage()
	{
		return isStarPage_;
	}

	public void SetStepsPage(StepsPage page)
	{
		stepsPage_ = page;
		page_ = Page.CustomSteps;
	}

	public StepsPage GetCustomStepsPage()
	{
		return stepsPage_;
	}

	// discounts and activities

	public int GetDiscount(int type)
	{
		// Out-of-range types, negative ones included, read as 100.
		if (type < 0 || type >= discounts_.Length)
		{
			return NO_DISCOUNT;
		}
		return discounts_[type];
	}

	public int GetDiscountLength()
	{
		return discounts_.Length;
	}

	/// <summary>
	/// True if any entry is below 100, so some price is reduced.
	/// </summary>
	public bool HasDiscount()
	{
		foreach (int discount in discounts_)
		{
			if (discount < NO_DISCOUNT)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rounds up: cost 25 at discount 90 gives 2250 / 100 = 22.5, charged as 23.
	/// </summary>
	public int GetDiscountResult(int type, int cost)
	{
		return (int)Math.Ceiling(cost * GetDiscount(type) / (double)NO_DISCOUNT);
	}

	public void SetDiscounts(int[] discounts)
	{
		// Stores the array reference itself, not a copy.
		discounts_ = discounts;
	}

	public bool IsOpenActivity()
	{
		return isOpenActivity_;
	}

	public void SetOpenActivity(bool isOpenActivity)
	{
		isOpenActivity_ = isOpenActivity;
	}

	public bool HasNewActivity()
	{
		return hasNewActivity_;
	}

	public void SetHasNewAcitvity(bool hasNewActivity)
	{
		hasNewActivity_ = hasNewActivity;
	}

	public bool IsShopDoubleMoney()
	{
		return isShopDoubleMoney_;
	}

	public int GetRateOf1stPay()
	{
		return rateOf1stPay_;
	}
}
