/*
 * Keeps the client-side state of the player's society (guild) and exchanges it with the server
 * over socket commands. Each Pull method builds a SocketNetCommand with a numeric command id,
 * request fields, and success and optional fail callbacks, then hands it to SocketManager. Success
 * handlers refresh a cache field and then raise a named event through TrigerEvent to callbacks
 * registered by event name and listener ID. Logo configs are loaded once from a JSON config into
 * logoMap_, and the society log is saved per user to a file and restored by LoginPostInit. Clear
 * and ClearCacheOnQuit reset the cached state, and GetInstance returns null until Awake has run.
 */
using UnityEngine;

using MiniJson;

using System;


using System.Collections.Generic;



/// <summary>
/// Singleton component: Awake records the instance and every other class reaches it through
/// GetInstance.
/// </summary>
public class SocietyManager : MonoBehaviour {



	//Constant

	public const int SOCIETYOWNER					= 0;//会长

	public const int SOCIETYVICEOWNER				= 1;//副会长

	public const int SOCIETYMEMBER					= 2;//成员

	/// <summary>
	/// Color value sent as logoColor with every create request, because PullSocietyCreateInfo has
	/// no color parameter.
	/// </summary>
	public const int SOCIETYLOGODEFAULTCOLOR		= 1;

	

	//Event

	public const string SOCIETY_OPEN_CREATE_PANEL_EVENT = "SOCIETY_OPEN_CREATE_PANEL_EVENT";

	/// <summary>
	/// Event names are passed to TrigerEvent and used as keys in eventCache_. Each string equals
	/// its constant's name, so a listener must register with the same string, spelling included.
	/// </summary>
	public const string SOCIETY_CREATE_SUCCESS_EVENT = "SOCIETY_CREATE_SUCCESS_EVENT";

	public const string SOCIETY_OPEN_OR_INFO_EVENT = "SOCIETY_OPEN_OR_INFO_EVENT";

	public const string SCOEITY_VIEW_INFO_EVENT = "SCOEITY_VIEW_INFO_EVENT";

	public const string SOCIETY_OPEN_RANK_INFO_EVENT = "SOCIETY_OPEN_RANK_INFO_EVENT";

	public const string SOCIETY_OPEN_SEARCH_INFO_EVENT = "SOCIETY_OPEN_SEARCH_INFO_EVENT";

	public const string SOCIETY_JOIN_SUCCESS_EVENT = "SOCIETY_JOIN_SUCCESS_EVENT";

	public const string SOCIETY_AGREE_SUCCESS_EVENT = "SOCIETY_AGREE_SUCCESS_EVENT";

	public const string SOCIETY_REFUSE_SUCCESS_EVENT = "SOCIETY_REFUSE_SUCCESS_EVENT";

	public const string SOCIETY_FETCH_LOG_SUCCESS_EVENT = "SOCIETY_FETCH_LOG_SUCCESS_EVENT";

	public const string SOCIETY_UPDATE_LOG_SUCCESS_EVENT = "SOCIETY_UPDATE_LOG_SUCCESS_EVENT";

	public const string SOCIETY_QUIT_SUCCESS_EVENT = "SOCIETY_QUIT_SUCCESS_EVENT";

	public const string SOCIETY_KICK_SUCCESS_EVENT = "SOCIETY_KICK_SUCCESS_EVENT";

	public const string SOCIETY_UPGRADE_SUCCESS_EVENT = "SOCIETY_UPGRADE_SUCCESS_EVENT";

	public const string SOCIETY_DEMOTION_SUCCESS_EVENT = "SOCIETY_DEMOTION_SUCCESS_EVENT";

	public const string SOCIETY_TRANSFER_SUCCESS_EVENT = "SOCIETY_TRANSFER_SUCCESS_EVENT";

	public const string SOCIETY_GET_LOG_SUCCESS_EVENT = "SOCIETY_GET_LOG_SUCCESS_EVENT";

	public const string SOCIETY_ACTIVITY_SUCCESS_EVENT = "SOCIETY_ACTIVITY_SUCCESS_EVENT";

	public const string SOCIETY_INFO_EDIT_EVENT = "SOCIETY_INFO_EDIT_EVENT";

	public const string SOCIETY_OPEN_SIGNIN = "SOCIETY_OPEN_SIGNIN";

	public const string SOCIETY_GET_LOGO = "SOCIETY_GET_LOGO";

	public const string SOCIETY_BUY_LOGO = "SOCIETY_BUY_LOGO";

	public const string SOCIETY_APPLY_LOGO = "SOCIETY_APPLY_LOGO";

	public const string GVG_STATUE_SUCCESS_EVENT = "GVG_STATUE_SUCCESS_EVENT";



	//Members

	private static SocietyManager instance_ = null;

	public static bool hasSociety = false;

	/// <summary>
	/// True only after FlushSocietyInfoCache finds a non-empty society ID in the cached info;
	/// quitting, Clear and ClearCacheOnQuit set it back to false.
	/// </summary>
	private bool isJoinSociety_ = false;

	/// <summary>
	/// Own society, filled by FlushSocietyInfoCache. The quit and clear paths replace it with a new
	/// empty object rather than setting it to null.
	/// </summary>
	private SocietyInfo societyInfoCache_ = new SocietyInfo();

	/// <summary>
	/// Society being viewed through PullOtherSocietyInfo, kept apart so viewing another society
	/// never overwrites the player's own info.
	/// </summary>
	private SocietyInfo otherSocietyInfoCache_ = new SocietyInfo();

	/// <summary>
	/// Rank and search lists are cleared and refilled in place. Their getters return these same
	/// list objects, so a list a caller holds changes on the next refill.
	/// </summary>
	private List<SocietyRankInfo> societyRankCache_ = new List<SocietyRankInfo>();

	private List<SocietyRankInfo> societySearchCache_ = new List<SocietyRankInfo>();

	/// <summary>
	/// Society log, restored from the per-user file at login and saved again after every log fetch.
	/// </summary>
	private SocietyLogInfo societyLogCache_ = new SocietyLogInfo();

	private SocietyLogoInfo societyLogoCache_ = new SocietyLogoInfo();

	private string notice_ = string.Empty;

	private string sign_ = string.Empty;

	/// <summary>
	/// Notice text waiting for the server to confirm an update; it is copied into notice_ only by
	/// the update success handler.
	/// </summary>
	private string tempNotice_ = string.Empty;

	/// <summary>
	/// Maps an event name to a second map from listener ID to callback, so one listener ID can
	/// register once per event.
	/// </summary>
	private Dictionary<string, Dictionary<string, EventCallback>> eventCache_ = new Dictionary<string, Dictionary<string, EventCallback>>();

	/// <summary>
	/// Logo configs keyed by logo id; when the config repeats an id, the later entry replaces the
	/// earlier one.
	/// </summary>
	private Dictionary<int, SocietyLogoConfig> logoMap_ = new Dictionary<int, SocietyLogoConfig>();

	/// <summary>
	/// Comes from the saved file's timestamp at login, or from GameManager's current time after a
	/// log fetch; it is 0 after any reset.
	/// </summary>
	private long lastGetLogTime_ = 0;

	/// <summary>
	/// Server time from the rank reply's "tc" field; 0 until the first rank reply arrives.
	/// </summary>
	private long lastGetRankTime_ = 0;

	/// <summary>
	/// GVG status from the server; -1 means no status has been received since the last reset.
	/// </summary>
	private int gvgStatue_ = -1;

	/// <summary>
	/// The logo and color chosen in PullLogoReset, held until the reset succeeds and applied to the
	/// society info then.
	/// </summary>
	private int selectLogo_ = -1;

	private int selectLogoColor_ = -1;

	/// <summary>
	/// Member id of the last kick, upgrade, demotion or transfer request. It is set before sending
	/// so success listeners can read it through GetCurTargetId.
	/// </summary>
	private string curTargetID_ = string.Empty;

	private int mySocietyDuty_ = -1;

	private int mySocietyFame_ = 0;

	/// <summary>
	/// Written only through SetOccupyChapterId; neither Clear nor ClearCacheOnQuit resets it.
	/// </summary>
	protected int occupyChapterId_ = 0;

	/// <summary>
	/// Badge id from the last apply request, written into the society info when the apply succeeds.
	/// </summary>
	private int curLogoId_ = -1;

	/// <summary>
	/// File name pattern with the user id in place of {0}; for user id "42" the file name is
	/// "SocietyLog42".
	/// </summary>
	private static string SAVE_FILE_FORMAT = "SocietyLog{0}";

	/// <summary>
	/// Key under which SaveLogs stores lastGetLogTime_ next to the log data and LoginPostInit reads
	/// it back.
	/// </summary>
	private static string TIMESTAMP_KEY = "timestamp";



	//Constructor

	public SocietyManager() {

	}



	/// <summary>
	/// A second Awake logs an error but still takes over instance_, so the most recent component
	/// becomes the singleton.
	/// </summary>
	public void Awake() {

		if(instance_) {

			Debug.LogError("Constructor twice!!!");

		}



		instance_ = this;

	}

	

	//Close

	public static SocietyManager GetInstance() {

		return instance_;

	}

	

    private static string configPath = "GameConfigSocietyBadge";

	//Public

	public void Init() {

		// Reads the "root" array of the badge config and builds one SocietyLogoConfig per element.
		// The map is not cleared first, so calling Init again overwrites entries with matching
		// ids.
		MiniJson.JsonValue jsonData = HTUtility.LoadJsonConfig(SocietyManager.configPath).Get("root");

		for (int index = 0; index < jsonData.GetLength(); index++)

		{

			SocietyLogoConfig logoConfig = new SocietyLogoConfig();

			logoConfig.Init(jsonData.Get(index));

			logoMap_[logoConfig.GetLogoId()] = logoConfig;

		}

	}



	/// <summary>
	/// Runs Init and, in develop mode, logs how long it took. The value in the string named ms is
	/// TotalSeconds, so 0.25 means a quarter of a second.
	/// </summary>
	public void InitConfig() {

		TimeSpan startTime = new TimeSpan(DateTime.Now.Ticks);



		Init();



		TimeSpan stopTime = new TimeSpan(DateTime.Now.Ticks);

		// Duration() makes the span non-negative even if the system clock moved backwards during
		// loading.
		TimeSpan during = stopTime.Subtract(startTime).Duration();

		string ms = during.TotalSeconds.ToString();



		if (SystemConstant.DEVELOP_MODE)

		{

			Debug.Log(GetType().Name + " : " + ms);

		}

	}



	/// <summary>
	/// Returns null when no config has this logo id.
	/// </summary>
	public SocietyLogoConfig GetLogoConfig(int logoId) {

		SocietyLogoConfig _logoConfig = null;

		logoMap_.TryGetValue(logoId, out _logoConfig);

		return _logoConfig;

	}



	/// <summary>
	/// Copies the configs into a new array in the dictionary's enumeration order; changing the
	/// array leaves logoMap_ unchanged.
	/// </summary>
	public SocietyLogoConfig[] GetLogoConfigArray() {

		SocietyLogoConfig[] _logoConfigArray = new SocietyLogoConfig[logoMap_.Count];

		logoMap_.Values.CopyTo(_logoConfigArray, 0);

		return _logoConfigArray;

	}



	/// <summary>
	/// Needs PlayerInfo to hold the logged-in user id, because the file name is built from it. Any
	/// exception while reading is logged and handled like a missing file.
	/// </summary>
	public void LoginPostInit() {

		JsonValue sl = null;

		try

		{

			sl = HTUtility.ReadJsonFromFile(string.Format(SAVE_FILE_FORMAT, PlayerInfo.GetInstance().GetUserId()));

		}

		catch(Exception ex)

		{

			Debug.Log("Exception" + ex.ToString());

		}

		
		// Without a file the existing log cache and timestamp stay as they are.
		if (sl == null)

			return;



		societyLogCache_ = new SocietyLogInfo();



		// The saved timestamp replaces lastGetLogTime_, so the next log request can continue from
		// the time stored at the last save.
		lastGetLogTime_ = sl.Get(TIMESTAMP_KEY).GetLong();

		societyLogCache_.Load(sl);

	}



	/// <summary>
	/// Full reset, for example when the session ends. Besides the quit reset it also drops the rank
	/// list, logo cache, every event listener, duty and fame. It leaves logoMap_, occupyChapterId_
	/// and the pending logo selections as they are.
	/// </summary>
	public void Clear()

	{

		societyRankCache_.Clear();

		societySearchCache_.Clear();

		eventCache_.Clear();

		societyInfoCache_ = new SocietyInfo();

		otherSocietyInfoCache_ = new SocietyInfo();

		societyLogCache_ = new SocietyLogInfo();

		societyLogoCache_ = new SocietyLogoInfo();

		isJoinSociety_ = false;

		lastGetLogTime_ = 0L;

		lastGetRankTime_ = 0L;

		mySocietyDuty_ = -1;

		mySocietyFame_ = 0;

		curTargetID_ = string.Empty;

		notice_ = string.Empty;

		gvgStatue_ = -1;

	}



	/// <summary>
	/// Writes the log cache plus lastGetLogTime_ to the current user's file, overwriting the
	/// previous save.
	/// </summary>
	public void SaveLogs() {
		JsonValue config = null;

		if (societyLogCache_ != null) {

			config = societyLogCache_.SaveLogs();

			// Stored with the logs so LoginPostInit can restore the time of the last fetch.
			config.Add(TIMESTAMP_KEY, lastGetLogTime_);

		}

		

		HTUtility.WriteJsonToFile(config, string.Format(SAVE_FILE_FORMAT, PlayerInfo.GetInstance().GetUserId()));

	}







	//Event

	//Created

	public void PullSocietyCreateInfo(int logId, string societyName, string remark) {

		// Sends the new society's name, logo and description, with the logo color fixed to the
		// default.
		SocketNetCommand socketCmd = new SocketNetCommand(this, 23300, OnPullSocietyCreateSuccess, OnPullSocietyCreateFail);

		socketCmd.AddField("name", societyName);

		socketCmd.AddField("logo", logId);

		socketCmd.AddField("logoColor", SOCIETYLOGODEFAULTCOLOR);

		socketCmd.AddField("des", remark);

		SocketManager.GetInstance().Send(socketCmd);

	}



	/// <summary>
	/// FlushSocietyInfoCache recomputes isJoinSociety_ from the returned society ID, so the flag
	/// ends up true only if the reply carries a non-empty ID. Skills are refreshed before the
	/// create event fires, and the currency change in the reply is processed after it.
	/// </summary>
	private void OnPullSocietyCreateSuccess(JsonValue jsonData) {

		isJoinSociety_ = true;

		FlushSocietyInfoCache(jsonData);

		Debug.Log("出发成功创建事件");

		SocietySkillManager.GetInstance().OnRequset(jsonData);



		TrigerEvent(SOCIETY_CREATE_SUCCESS_EVENT);



		NetUtility.ProcessCurrency(jsonData, true);

	}



	/// <summary>
	/// Maps known status codes to their own tip text key. Every other code, including an unreadable
	/// reply, shows the generic create error.
	/// </summary>
	private void OnPullSocietyCreateFail(JsonValue jsonData) {

		int statusCode = NetUtility.GetStatusCode(jsonData);

		if (statusCode == 3001) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_create_name_sensitive"));

		} else if (statusCode == 3002) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_create_desc_sensitive"));

		} else if (statusCode == 3007) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_create_has_used"));

		} else if (statusCode == 3008) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_create_name_too_long"));

		} else if (statusCode == 2003) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_create_msg_sensitive"));

		}  else {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_create_known_error"));

		}

	}



	/// <summary>
	/// Clears the join flag first, so a null payload leaves the player marked as not joined. For
	/// example, a reply whose society ID is empty loads duty, fame and info but still leaves
	/// isJoinSociety_ false.
	/// </summary>
	public void FlushSocietyInfoCache(JsonValue jsonData) {

		isJoinSociety_ = false;

		if (jsonData.IsNull()) {

			return;

		}



		mySocietyDuty_ = jsonData.Get("societyDuty").GetInt();

		mySocietyFame_ = jsonData.Get("societyFame").GetInt();



		if (societyInfoCache_ != null) {

			Debug.Log("load infos");

			societyInfoCache_.Init(jsonData);

		}



		string societyId = societyInfoCache_.GetSocietyID();

		if (!String.IsNullOrEmpty(societyId)) {

			isJoinSociety_ = true;

		}

	}



	//Search

	public void PullSocietySearchInfo(string name) {

		SocketNetCommand socketCmd = new SocketNetCommand(this, 23302, OnPullSocietySearchSuccess, OnPullSocietySearchFail);

		socketCmd.AddField("name", name);

		SocketManager.GetInstance().Send(socketCmd);

	}



	private void OnPullSocietySearchSuccess(JsonValue jsonData) {

		FlushSerachInfoCache(jsonData);

		TrigerEvent(SOCIETY_OPEN_SEARCH_INFO_EVENT);

	}



	private void OnPullSocietySearchFail(JsonValue jsonData) {

		int statusCode = NetUtility.GetStatusCode(jsonData);

	}



	/// <summary>
	/// A null payload keeps the previous results. Otherwise the list is emptied and rebuilt from
	/// "societys", skipping null entries.
	/// </summary>
	public void FlushSerachInfoCache(JsonValue jsonData) {
        Debug.Log(JsonUtility.ToString(jsonData));


		if (jsonData.IsNull()) {

			return;

		}



		societySearchCache_.Clear();



		JsonValue societys = jsonData.Get("societys");

		for (int index = 0; index < societys.GetLength(); index++) {

			SocietyRankInfo rankInfo = new SocietyRankInfo();

			JsonValue node = societys.Get(index);

			if (node == null)

				continue;



			rankInfo.Init(node);

			societySearchCache_.Add(rankInfo);

		}

	}



	/// <summary>
	/// num is sent as the requested number of rank entries.
	/// </summary>
	public void PullSocietyRankInfo(int num) {

		SocketNetCommand socketCmd = new SocketNetCommand(this, 23301, OnPullSocietyRankSuccess, OnPullSocietyRankFail);

		socketCmd.AddField("num", num);

		SocketManager.GetInstance().Send(socketCmd);

	}



	/// <summary>
	/// The list is refilled before the event fires, so listeners read the new ranks.
	/// lastGetRankTime_ is updated after the event, so during the event listeners still see the
	/// previous time.
	/// </summary>
	private void OnPullSocietyRankSuccess(JsonValue jsonData) {

		FlushRankInfoCache(jsonData.Get("societys"));

		TrigerEvent(SOCIETY_OPEN_RANK_INFO_EVENT);

		lastGetRankTime_ = jsonData.Get("tc").GetLong();

	}



	private void OnPullSocietyRankFail(JsonValue jsonData) {



	}



	public void FlushRankInfoCache(JsonValue jsonData) {

		if (jsonData.IsNull()) {

			return;

		}



		societyRankCache_.Clear();

		// Same bounds as index < GetLength(); a length of 0 runs no iterations and leaves the list
		// empty.
		for (int index = 0;index <= jsonData.GetLength() - 1; index++) {

			SocietyRankInfo societyRankInfo = new SocietyRankInfo();

			JsonValue node = jsonData.Get(index);

			if (node == null)

				continue;



			societyRankInfo.Init(node);

			societyRankCache_.Add(societyRankInfo);

		}

	}



	//Info

	public void PullMySocietyInfo() {

		// Uses the same command id as PullOtherSocietyInfo but sends no societyId. Separate
		// handlers send the reply to the player's own cache.
		SocketNetCommand socketCmd = new SocketNetCommand(this, 23303, OnPullMySocietyInfoSuccess, OnPullMySocietyInfoFail);

		SocketManager.GetInstance().Send(socketCmd);

	}



	/// <summary>
	/// A null payload returns before any event fires. Otherwise the join state decides between the
	/// info panel event, which also refreshes skills, and the create panel event, and the sign-in
	/// event fires in both cases.
	/// </summary>
	private void OnPullMySocietyInfoSuccess(JsonValue jsonData) {

		if (jsonData.IsNull()) {

			return;

		}



		FlushSocietyInfoCache(jsonData);



		if (isJoinSociety_) {

			TrigerEvent(SOCIETY_OPEN_OR_INFO_EVENT);

			SocietySkillManager.GetInstance().OnRequset(jsonData);

		} else {

			TrigerEvent(SOCIETY_OPEN_CREATE_PANEL_EVENT);

		}

		TrigerEvent(SOCIETY_OPEN_SIGNIN);

	}



	private void OnPullMySocietyInfoFail(JsonValue jsonData) {

	}



	/// <summary>
	/// The reply fills otherSocietyInfoCache_ only, so the player's own society cache, duty and
	/// join state are left untouched.
	/// </summary>
	public void PullOtherSocietyInfo(string societyId) {

		SocketNetCommand socketCmd = new SocketNetCommand(this, 23303, OnPullOtherSocietyInfoSucess, OnPullOtherSocietyInfoFail);

		socketCmd.AddField("societyId", societyId);

		SocketManager.GetInstance().Send(socketCmd);

	}



	private void OnPullOtherSocietyInfoSucess(JsonValue jsonData) {

		Debug.Log(JsonUtility.ToString(jsonData));

		if (jsonData.IsNull()) {

			return;

		}

		

		if (otherSocietyInfoCache_ != null) {

			otherSocietyInfoCache_.Init(jsonData);

		}

		TrigerEvent(SCOEITY_VIEW_INFO_EVENT);

	}



	private void OnPullOtherSocietyInfoFail(JsonValue jsonData) {

	}



	//Join

	public void PullSocietyJoinInfo(string societyID) {

		SocketNetCommand socketCmd = new SocketNetCommand(this, 23304, OnSocietyJoinEventHandler, OnSocietyJoinFailEventHandler);

		socketCmd.AddField("societyId", societyID);

		SocketManager.GetInstance().Send(socketCmd);

	}



	/// <summary>
	/// Success here only means the application was sent; no society state is cached.
	/// </summary>
	private void OnSocietyJoinEventHandler(JsonValue jsonData) {

		WeakTipController.Create(LanguageManager.GetInstance().GetText("society_request_success_tip"));

		TrigerEvent(SOCIETY_JOIN_SUCCESS_EVENT);

	}



	/// <summary>
	/// Status 3003 and 3004 each have their own tip; any other failure shows the generic network
	/// error.
	/// </summary>
	private void OnSocietyJoinFailEventHandler(JsonValue jsonData) {

		int statusCode = NetUtility.GetStatusCode(jsonData);

		if (statusCode == 3003) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_has_society_tip"));

		} else if (statusCode == 3004) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_full_member_tip"));

		} else {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("net_unknow_error"));

		}

	}



	public void PullSocietyJoinAgree(string societyID, string applyGpId) {

		SocketNetCommand socketCmd = new SocketNetCommand(this, 23305, OnSocietyAgreeEventHandler, OnSocietyAgreeFailEventHandler);

		socketCmd.AddField("societyId", societyID);

		socketCmd.AddField("applyGpId", applyGpId);

		SocketManager.GetInstance().Send(socketCmd);

	}



	private void OnSocietyAgreeEventHandler(JsonValue jsonData) {

		WeakTipController.Create(LanguageManager.GetInstance().GetText("society_join_pass_success_tip"));

		TrigerEvent(SOCIETY_AGREE_SUCCESS_EVENT);

	}



	private void OnSocietyAgreeFailEventHandler(JsonValue jsonData) {

		int statusCode = NetUtility.GetStatusCode(jsonData);

		if (statusCode == 3003) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_has_society_tip"));

		} else if (statusCode == 3004) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_full_member_tip"));

		} else {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("net_unknow_error"));

		}

	}



	/// <summary>
	/// Registers no fail handler, so a failed refusal shows no society-specific tip.
	/// </summary>
	public void PullSocietyJoinRefuse(string societyID, string applyGpId) {

		SocketNetCommand socketCmd = new SocketNetCommand(this, 23306, OnSocietyRefuseEventHandler);

		socketCmd.AddField("societyId", societyID);

		socketCmd.AddField("applyGpId", applyGpId);

		SocketManager.GetInstance().Send(socketCmd);

	}



	private void OnSocietyRefuseEventHandler(JsonValue jsonData) {

		WeakTipController.Create(LanguageManager.GetInstance().GetText("society_refuse_success_tip"));

		TrigerEvent(SOCIETY_REFUSE_SUCCESS_EVENT);

	}



	/// <summary>
	/// The reply carries the notice and sign values that OnSocietyFecthEventHandler caches.
	/// </summary>
	public void PullSocietyFecthLog(string societyID) {

		SocketNetCommand socketCmd = new SocketNetCommand(this, 23307, OnSocietyFecthEventHandler);

		socketCmd.AddField("societyId", societyID);

		socketCmd.UseSign();

		SocketManager.GetInstance().Send(socketCmd);

	}



	private void OnSocietyFecthEventHandler(JsonValue jsonData) {

		// Both values are overwritten on every fetch and are not merged with earlier ones.
		notice_ = jsonData.Get("notice").GetString();

		sign_ = jsonData.Get("sign").GetString();

		TrigerEvent(SOCIETY_FETCH_LOG_SUCCESS_EVENT);

	}



	public void PullSocietyUpdateLog(string notice) {

		SocketNetCommand socketCmd = new SocketNetCommand(this, 23308, OnSocietyUpdateLogEventHandler, OnSocietyUpdateLogFailEventHandler);

		socketCmd.AddField("notice", notice);

		// Stored before sending because the success handler reads the notice from this field, not
		// from the reply. If a second update is sent before the first reply arrives, that reply
		// commits the newer text.
		tempNotice_ = notice;

		SocketManager.GetInstance().Send(socketCmd);

	}



	private void OnSocietyUpdateLogEventHandler(JsonValue jsonData) {

		WeakTipController.Create(LanguageManager.GetInstance().GetText("society_update_notice_success_tip"));

		notice_ = tempNotice_;

		sign_ = jsonData.Get("sign").GetString();

		TrigerEvent(SOCIETY_UPDATE_LOG_SUCCESS_EVENT);

	}



	/// <summary>
	/// Only status 2003 shows a tip; every other failure is silent.
	/// </summary>
	private void OnSocietyUpdateLogFailEventHandler(JsonValue jsonData) {

		int statusCode = NetUtility.GetStatusCode(jsonData);

		if (statusCode == 2003) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_sensitive_notify"));

		}

	}



	/// <summary>
	/// Does nothing except log when the player is not marked as joined; the request carries the
	/// cached own society ID.
	/// </summary>
	public void PullSocietyQuit() {

		if (isJoinSociety_) {

			SocketNetCommand socketCmd = new SocketNetCommand(this, 23309, OnSocietyQuitEventHandler);

			socketCmd.AddField("societyId", GetMySocietyId());

			SocketManager.GetInstance().Send(socketCmd);

		} else {

			Debug.Log("无法退出");

		}

	}



	/// <summary>
	/// Listeners of the quit event still see the old society info, because ClearCacheOnQuit runs
	/// last, after the GVG logs and their file have been cleared.
	/// </summary>
	private void OnSocietyQuitEventHandler(JsonValue jsonData) {

		WeakTipController.Create(LanguageManager.GetInstance().GetText("society_quit_success_tip"));

		isJoinSociety_ = false;

		SocietySkillManager.GetInstance().ClearInfo();

		TrigerEvent(SOCIETY_QUIT_SUCCESS_EVENT);

		GVGManager.GetInstance().ClearMySocietyGameLogs();

		GVGSocietyLogs.RemoveFile();

		ClearCacheOnQuit();

	}



	/// <summary>
	/// The target is recorded before sending so the kick success listeners can read who was
	/// removed.
	/// </summary>
	public void pullSocietyKick(string sGpId) {

		SocketNetCommand socketCmd = new SocketNetCommand(this, 23310, OnSocietyKickEventHandler);

		curTargetID_ = sGpId;

		socketCmd.AddField("sGpId", sGpId);

		SocketManager.GetInstance().Send(socketCmd);

	}



	private void OnSocietyKickEventHandler(JsonValue jsonData) {

		WeakTipController.Create(LanguageManager.GetInstance().GetText("society_kick_success_tip"));

		TrigerEvent(SOCIETY_KICK_SUCCESS_EVENT);

	}



	public void PullSocietyUpgrade(string sGpId) {
		SocketNetCommand socketCmd = new SocketNetCommand(this, 23311, OnSocietyUpgradeEventHandler, PullSocietyUpgradeFailHandler);

		curTargetID_ = sGpId;

		socketCmd.AddField("sGpId", sGpId);

		SocketManager.GetInstance().Send(socketCmd);

	}



	/// <summary>
	/// Status 0 returns silently, 3006 shows the vice-owner limit tip, and every other code is
	/// silent.
	/// </summary>
	private void PullSocietyUpgradeFailHandler(JsonValue jsonData) {

		int statusCode = NetUtility.GetStatusCode(jsonData);

		if (statusCode == 0) {

			return;

		}

		else if(statusCode == 3006) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_max_vice_owner"));

		}

		return;

	}



	private void OnSocietyUpgradeEventHandler(JsonValue jsonData) {

		WeakTipController.Create(LanguageManager.GetInstance().GetText("society_upgrade_success_tip"));

		TrigerEvent(SOCIETY_UPGRADE_SUCCESS_EVENT);

	}



	public void PullSocietyDemotion(string sGpId) {

		SocketNetCommand socketCmd = new SocketNetCommand(this, 23312, OnSocietyDemotionEventHandler);

		curTargetID_ = sGpId;

		socketCmd.AddField("sGpId", sGpId);

		SocketManager.GetInstance().Send(socketCmd);

	}



	private void OnSocietyDemotionEventHandler(JsonValue jsonData) {

		WeakTipController.Create(LanguageManager.GetInstance().GetText("society_demotion_success_tip"));

		TrigerEvent(SOCIETY_DEMOTION_SUCCESS_EVENT);

	}



	/// <summary>
	/// The target is set before the command is even built, matching the other member actions.
	/// </summary>
	public void PullSocietyTransfer(string sGpId) {
		curTargetID_ = sGpId;

		SocketNetCommand socketCmd = new SocketNetCommand(this, 23324, OnSocietyTransferEventHandler);

		socketCmd.AddField("sGpId", sGpId);

		SocketManager.GetInstance().Send(socketCmd);

	}



	private void OnSocietyTransferEventHandler(JsonValue jsonData) {
		Debug.Log("转让");

		WeakTipController.Create(LanguageManager.GetInstance().GetText("society_transfer_success_tip"));

		TrigerEvent(SOCIETY_TRANSFER_SUCCESS_EVENT);

	}



	public void PullSocietyActivity() {

		// Sends no fields; on success it shows a tip and raises the activity event without
		// changing any cache.
		SocketNetCommand socketCmd = new SocketNetCommand(this, 23304, OnSocietyActivityEventHandler);

		SocketManager.GetInstance().Send(socketCmd);

	}



	private void OnSocietyActivityEventHandler(JsonValue jsonData) {

		WeakTipController.Create(LanguageManager.GetInstance().GetText("society_activity_success_tip"));

		TrigerEvent(SOCIETY_ACTIVITY_SUCCESS_EVENT);

	}



	public void PullSocietyLog(long lastLogTime, int count) {

		SocketNetCommand socketCmd = new SocketNetCommand(this, 23313, OnSocietyLogEventHandler);

		// Only lastLogTime goes into the request, so the server decides how many entries to
		// return.
		socketCmd.AddField("lastLogTime", lastLogTime);

		SocketManager.GetInstance().Send(socketCmd);

	}



	/// <summary>
	/// Loads the reply into the existing log cache, fires the event, then stamps the fetch time and
	/// saves. Listeners therefore see the previous lastGetLogTime_ during the event.
	/// </summary>
	private void OnSocietyLogEventHandler(JsonValue jsonData) {

		societyLogCache_.Load(jsonData);

		TrigerEvent(SOCIETY_GET_LOG_SUCCESS_EVENT);

		lastGetLogTime_ = GameManager.GetInstance().GetCurrentTime();

		SaveLogs();

	}

	

	/// <summary>
	/// The chosen pair is stored because the success handler applies these fields, not values from
	/// the reply.
	/// </summary>
	public void PullLogoReset(int logo, int logoColor) {

		SocketNetCommand socketCmd = new SocketNetCommand(this, 23315, OnPullLogoResetSuccess);

		selectLogo_ = logo;

		socketCmd.AddField("logo", logo);

		selectLogoColor_ = logoColor;

		socketCmd.AddField("logoColor", selectLogoColor_);

		SocketManager.GetInstance().Send(socketCmd);

	}



	private void OnPullLogoResetSuccess(JsonValue json) {
		societyInfoCache_.SetLogo(selectLogo_, selectLogoColor_);

		TrigerEvent(SOCIETY_INFO_EDIT_EVENT);

	}



	/// <summary>
	/// Local-only edits with no server request; they update the cached info and raise the edit
	/// event so open views redraw.
	/// </summary>
	public void FlushDescReset(string desc) {

		societyInfoCache_.SetDesc(desc);

		TrigerEvent(SOCIETY_INFO_EDIT_EVENT);

	}



	public void FlushNameReset(string name) {

		societyInfoCache_.SetSocietyName(name);

		TrigerEvent(SOCIETY_INFO_EDIT_EVENT);

	}





	public void PullSocietyLogo () {

		SocketNetCommand socketCmd = new SocketNetCommand(this, 23321, OnPullSocietyLogoSuccess);

		SocketManager.GetInstance().Send(socketCmd);

	}



	/// <summary>
	/// Replaces the logo cache contents with the server's logo data, then notifies listeners.
	/// </summary>
	private void OnPullSocietyLogoSuccess(JsonValue jsonData) {

		societyLogoCache_.Init(jsonData);

		TrigerEvent(SOCIETY_GET_LOGO);

	}



	public void PullSocietyBuyLogo(int logoId) {

		SocketNetCommand socketCmd = new SocketNetCommand(this, 23322, OnPullSocietyBuyLogoSuccess, OnPullSocietyBuyLogoFail);

		socketCmd.AddField("badgeId", logoId);

		SocketManager.GetInstance().Send(socketCmd);

	}



	/// <summary>
	/// Currency is processed before the null check, and the bought logo is recorded only when the
	/// reply contains badgeId.
	/// </summary>
	private void OnPullSocietyBuyLogoSuccess(JsonValue jsonData) {

		NetUtility.ProcessCurrency(jsonData, true);

		if (jsonData.IsNull()) {

			return;

		}



		if (!jsonData.Get("badgeId").IsNull()) {

			societyLogoCache_.AddBoughtLogoInfo(jsonData.Get("badgeId").GetInt());

			TrigerEvent(SOCIETY_BUY_LOGO);

		}

	}



	/// <summary>
	/// Status 3013, 3014 and 3015 each have their own logo tip; anything else shows the generic
	/// network error.
	/// </summary>
	private void OnPullSocietyBuyLogoFail(JsonValue jsonData) {

		int statusCode = NetUtility.GetStatusCode(jsonData);

		if (statusCode == 3013) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_logo_empty"));

		} else if (statusCode == 3014) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_logo_has_buy"));

		} else if (statusCode == 3015) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_logo_no_buy"));

		} else {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("net_unknow_error"));

		}

	}



	public void PullSocietyApplyLogo(int logoId) {

		SocketNetCommand socketCmd = new SocketNetCommand(this, 23323, PullSocietyApplyLogoSuccess, PullSocietyApplyLogoFail);

		socketCmd.AddField("badgeId", logoId);

		curLogoId_ = logoId;

		SocketManager.GetInstance().Send(socketCmd);

	}



	/// <summary>
	/// Applies the id stored by PullSocietyApplyLogo, so only the most recent apply request is
	/// reflected.
	/// </summary>
	private void PullSocietyApplyLogoSuccess(JsonValue jsonData) {

		GetSocietyInfo().SetSocietyLogoID(curLogoId_);

		TrigerEvent(SOCIETY_APPLY_LOGO);

	}



	/// <summary>
	/// Same status mapping as the buy failure handler.
	/// </summary>
	private void PullSocietyApplyLogoFail(JsonValue jsonData) {

		int statusCode = NetUtility.GetStatusCode(jsonData);

		if (statusCode == 3013) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_logo_empty"));

		} else if (statusCode == 3014) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_logo_has_buy"));

		} else if (statusCode == 3015) {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("society_logo_no_buy"));

		} else {

			WeakTipController.Create(LanguageManager.GetInstance().GetText("net_unknow_error"));

		}

	}



	//公会争霸

	public void PullGVGStatue() {

		SocketNetCommand socketCmd = new SocketNetCommand(this, 25009, OnGVGStatueEventHandler);

		SocketManager.GetInstance().Send(socketCmd);

	}



	/// <summary>
	/// Stores the integer "status" from the reply and notifies listeners.
	/// </summary>
	public void OnGVGStatueEventHandler(JsonValue jsonData) {

		gvgStatue_ = jsonData.Get("status").GetInt();

		TrigerEvent(GVG_STATUE_SUCCESS_EVENT);

	}



	//GET.SET

	public bool IsJoinSociety() {

		return isJoinSociety_;

	}



	public string GetMySocietyId() {

		return societyInfoCache_.GetSocietyID();

	}



	/// <summary>
	/// Negative amounts are ignored, and there is no upper bound on fame.
	/// </summary>
	public void AddSocietyFame(int value) {

		if (value < 0)

			return;



		mySocietyFame_ += value;

	}



	/// <summary>
	/// Negative amounts are ignored and the result is clamped at zero; for example fame 30 minus 50
	/// gives 0, not -20.
	/// </summary>
	public void CostSocietyFame(int value)

	{

		if (value < 0)

			return;



		mySocietyFame_ -= value;

		if (mySocietyFame_ < 0)

				mySocietyFame_ = 0;

	}



	public SocietyInfo GetSocietyInfo() {

		return societyInfoCache_;

	}



	public SocietyInfo GetOtherSocietyInfo() {

		return otherSocietyInfoCache_;

	}



	public void SetOtherSocietyInfo(SocietyInfo societyInfo) {

	}



	/// <summary>
	/// Returns the live list, which the next rank reply clears and refills.
	/// </summary>
	public List<SocietyRankInfo> GetSocietyRankInfo() {

		return societyRankCache_;

	}



	public List<SocietyRankInfo> GetSocietySearchInfo() {

		return societySearchCache_;

	}



	public SocietyLogInfo GetSocietyLogInfo() {

		return societyLogCache_;

	}



	public int GetMySocietyDuty() {

		return mySocietyDuty_;

	}



	public int GetMySocietyFame() {

		return mySocietyFame_;

	}



	public string GetCurSign() {

		return sign_;

	}



	public int GetOccupyChapterId() {

		return occupyChapterId_;

	}



	public string GetCurTargetId() {

		return curTargetID_;

	}



	public string GetCurNotice() {

		return notice_;

	}



	public long GetLastLogTime() {

		return lastGetLogTime_;

	}



	public long GetLastRankTime() {

		return lastGetRankTime_;

	}



	public int GetCurGVGStatus() {

		return gvgStatue_;

	}

	

	/// <summary>
	/// Reads the donate count from the player's own member entry in the cached society info.
	/// </summary>
	public int GetMyDevote()

	{

		return GetSocietyInfo().GetMyInfo().GetSocietyUserDonateCount();

	}



	/// <summary>
	/// Negative values are ignored, so this method can only raise the count.
	/// </summary>
	public void AddMyDevote(int value)

	{

		if (value < 0)

			return;

		

		Debug.Log("AddMyDevote AddMyDevote " + value);

		GetSocietyInfo().GetMyInfo().AddSocietyUserDonateCount(value);

	}



	/// <summary>
	/// Negative values are ignored; any lower bound is left to CostSocietyUserDonateCount.
	/// </summary>
	public void CostMyDevote(int value)

	{

		if (value < 0)

			return;

		

		GetSocietyInfo().GetMyInfo().CostSocietyUserDonateCount(value);

	}



	public void SetOccupyChapterId(int occupyChapterId) {

		occupyChapterId_ = occupyChapterId;

	}



	public SocietyLogoInfo GetSocietyLogoCache() {

		return societyLogoCache_;

	}



	//Common

	public void AddEventListener(string eventName, SystemDelegate.VoidDelegate func, string ID) {

		// Wraps the plain delegate so it can be stored beside other EventCallback implementations.
		EventCallback eventCallback = new CSharpEventCallback(func);

		AddEventListener(eventName, eventCallback, ID);

	}



	/// <summary>
	/// An empty event name is ignored. If the ID is already registered for this event, the first
	/// callback stays and the new one is dropped. A null ID makes the dictionary throw.
	/// </summary>
	public void AddEventListener(string eventName, EventCallback eventCallback, string ID) {

		if (string.IsNullOrEmpty(eventName))

			return;



		if (!eventCache_.ContainsKey(eventName)) {

			eventCache_.Add(eventName, new Dictionary<string, EventCallback>());

		}



		if (eventCache_[eventName].ContainsKey(ID)) {

			return;

		}



		eventCache_[eventName].Add(ID, eventCallback);

	}



	/// <summary>
	/// Removing an unknown event or ID does nothing.
	/// </summary>
	public void RemoveEventListener(string eventName, string ID) {

		if (string.IsNullOrEmpty(eventName))

			return;



		if (eventCache_.ContainsKey(eventName)) {

			if (eventCache_[eventName].ContainsKey(ID)) {

				eventCache_[eventName].Remove(ID);

			}

		}

	}



	/// <summary>
	/// Callbacks are copied to an array before any are called, so a listener may add or remove
	/// listeners during dispatch without breaking the loop. Call order follows the dictionary's
	/// enumeration, and an event with no listeners does nothing.
	/// </summary>
	public void TrigerEvent(string eventName) {

		if (eventCache_.ContainsKey(eventName)) {

			Dictionary<string, EventCallback> callbackDic = eventCache_[eventName];



			if (callbackDic != null) {

				EventCallback[] callbacks = new EventCallback[callbackDic.Values.Count];

				callbackDic.Values.CopyTo(callbacks, 0);

				foreach (EventCallback item in callbacks) {

					item.Call();

				}

			}

		}

	}



	/// <summary>
	/// Reset after leaving a society. Unlike Clear it keeps the rank list, logo cache, event
	/// listeners, duty and fame, so open views stay subscribed.
	/// </summary>
	private void ClearCacheOnQuit() {

		societySearchCache_.Clear();

		societyInfoCache_ = new SocietyInfo();

		otherSocietyInfoCache_ = new SocietyInfo();

		societyLogCache_ = new SocietyLogInfo();

		isJoinSociety_ = false;

		lastGetLogTime_ = 0L;

		lastGetRankTime_ = 0L;

		curTargetID_ = string.Empty;

		notice_ = string.Empty;

		gvgStatue_ = -1;

	}

}
