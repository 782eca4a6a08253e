/*
 * Holds one arena battle record with attacker and defender ranks, ids and names, the result and an
 * optional battle log, and converts it to and from JSON. Load reads a saved record with its log
 * file name, Init reads one without a log, and InitFromLocal also stores the log through
 * SaveLogToLocal, which saves the whole list through ArenaManager. BaseInit decides whether the
 * current player was the attacker, and most getters use that flag to answer from the player's
 * side. Save writes the same keys that Load reads.
 */
using UnityEngine;
using System;
using MiniJson;

public class ArenaInfo : LogInfo {
	
	public const string INFO_ID_KEY = "id";
	public const string BATTLE_RANK_KEY = "battleRank";
	public const string BATTLE_GPID_KEY = "battleGpId";
	public const string BATTLE_NAME_KEY = "battleName";

	public const string TARGET_RANK_KEY = "targetRank";
	public const string TARGET_GPID_KEY = "targetGpId";
	public const string TARGET_NAME_KEY = "targetName";

	public const string IS_WIN_KEY = "isWin";

	public const string LOG_KEY = "log";
	public const string LOG_FILE_KEY = "battleLog";
	public const string HAS_LOG_KEY = "hasLog";

	public const string CREATED_AT_KEY = "createdAt";
	
	private int battleRank_;
	private string battleName_;
	private string battleId_;

	private string targetId_;
	private string targetName_;
	private int targetRank_;

	/// <summary>
	/// IsWin and IsWinForMe read a value above zero as a win for the attacker.
	/// </summary>
	private int isWin_;
	
	public void Load(JsonValue infoJson){
		BaseInit(infoJson);
		
		// The flag is stored as an integer and only a value above zero counts; a null log entry
		// then gives an empty file name.
		hasLog_ = infoJson.Get(HAS_LOG_KEY).GetInt()>0?true:false;
		
		if(hasLog_){
			if(infoJson.Get(LOG_FILE_KEY).IsNull()){
				battleLog_ = string.Empty;
			}else{
				battleLog_ = infoJson.Get(LOG_FILE_KEY).GetString();
			}
		}
	}

	public void Init(JsonValue infoJson){
		BaseInit(infoJson);

		// Starts with no log, so Save writes hasLog as 0 and no log key.
		hasLog_ = false;
	}

	public void InitFromLocal(JsonValue infoJson){
		BaseInit(infoJson);

		// Unlike Init, the log comes in the same JSON under the log key and is stored at once,
		// which also saves every arena record.
		SaveLogToLocal(infoJson.Get(LOG_KEY));
	}

	private void BaseInit(JsonValue infoJson){

				
		battleRank_ = infoJson.Get(BATTLE_RANK_KEY).GetInt();

		battleId_= infoJson.Get(BATTLE_GPID_KEY).GetString();

		battleName_ = infoJson.Get(BATTLE_NAME_KEY).GetString();

		targetRank_ = infoJson.Get(TARGET_RANK_KEY).GetInt();

		targetId_= infoJson.Get(TARGET_GPID_KEY).GetString();
		
		targetName_ = infoJson.Get(TARGET_NAME_KEY).GetString();

		isWin_ = infoJson.Get(IS_WIN_KEY).GetInt();

		// The id may arrive as a string or as a number; a number such as 12345 is kept as "12345",
		// so id_ holds text in both cases.
		if(infoJson.Get(INFO_ID_KEY).GetValueType()==typeof(string)){
			id_ = infoJson.Get(INFO_ID_KEY).GetString();
		}else{
			id_ = infoJson.Get(INFO_ID_KEY).GetLong().ToString();
		}

		createdAt_ = infoJson.Get(CREATED_AT_KEY).GetLong();

		// The player is the attacker only when the attacker id equals the current user id; every
		// getter that swaps sides depends on this flag.
		isAttack_ = false;
		if(battleId_.Equals(PlayerInfo.GetInstance().GetUserId())){
			isAttack_ = true;
		}
		
	}

	public JsonValue Save(){
		JsonValue json = new JsonValue();
		json.Add(BATTLE_RANK_KEY,battleRank_);
		json.Add(TARGET_RANK_KEY,targetRank_);

		json.Add(BATTLE_GPID_KEY,battleId_);
		json.Add(TARGET_GPID_KEY,targetId_);

		json.Add(TARGET_NAME_KEY,targetName_);
		json.Add(BATTLE_NAME_KEY,battleName_);
		
		json.Add(HAS_LOG_KEY,hasLog_?1:0);

		if(hasLog_){
			json.Add(LOG_FILE_KEY,battleLog_);	
		}

		json.Add(IS_WIN_KEY,isWin_);
		json.Add(INFO_ID_KEY,id_);
		json.Add(CREATED_AT_KEY,createdAt_);
		return json;
	}

	/// <summary>
	/// Marks the record as having a log even when the log is empty; a non-empty log is written to a
	/// local file stamped with the current time, and the returned value is kept as battleLog_.
	/// ArenaManager then rewrites its save file.
	/// </summary>
	public override void SaveLogToLocal(JsonValue logJson){
		hasLog_ = true;
		if(logJson==null||logJson.IsNull()||string.IsNullOrEmpty(logJson.GetString())){
			battleLog_ = string.Empty;
		}else{
			battleLog_ = HTUtility.SaveBattleLogToLocal(logJson,GameManager.GetInstance().GetCurrentTime());
		}

		ArenaManager.GetInstance().Save();
	}

	public override string ToString(){
		string infoStr;
		string resultStr = LanguageManager.GetInstance().GetText(GlobalConfig.GetBasicLocal("success"));
		int srcRank = battleRank_;
		int dstRank = targetRank_;
		string dstName = targetName_;

		// As attacker an isWin_ of 0 reads as fail; as defender any isWin_ above 0 reads as fail,
		// and ranks and name swap so the player's rank comes first and the attacker's name is
		// shown.
		if(isAttack_){
			infoStr = LanguageManager.GetInstance().GetText(GlobalConfig.GetDialogLocalName("arenaAttack"));
			if(isWin_ == 0){
				resultStr = LanguageManager.GetInstance().GetText(GlobalConfig.GetBasicLocal("fail"));
			}
		}else{
			infoStr = LanguageManager.GetInstance().GetText(GlobalConfig.GetDialogLocalName("arenaDefend"));
			if(isWin_ >0){
				resultStr = LanguageManager.GetInstance().GetText(GlobalConfig.GetBasicLocal("fail"));
			}
			srcRank = targetRank_;
			dstRank = battleRank_;
			dstName = battleName_;
		}
		
		// Template arguments are, in order, the opponent's name, the result word, the player's
		// rank field and the opponent's rank field.
		return string.Format(infoStr,dstName,resultStr,srcRank,dstRank);
	}
	
	/// <summary>
	/// Uses the player's own rank field (battleRank_ when attacking, targetRank_ when defending);
	/// zero or below is shown as "10000+".
	/// </summary>
	public string GetLastRankStr(){
		int result = targetRank_;
		if(isAttack_){
			result = battleRank_;
		}
		if(result<=0){
			return "10000+";
		}
		return result.ToString();
	}
	
	/// <summary>
	/// Uses the opponent's rank field instead, with the same "10000+" rule for zero or below.
	/// </summary>
	public string GetFinalRankStr(){
		int result = battleRank_;
		if(isAttack_){
			result = targetRank_;
		}
		
		if(result<=0){
			return "10000+";
		}
		return result.ToString();
	}

	/// <summary>
	/// Same fields as the string versions, but zero or below becomes the number 10002, e.g. a
	/// stored 0 gives 10002 and a stored 37 gives 37.
	/// </summary>
	public int GetLastRank(){
		int result = targetRank_;
		if(isAttack_){
			result = battleRank_;
		}
		if(result<=0){
			return 10002;
		}
		return result;
	}

	public int GetFinalRank(){
		int result = battleRank_;
		if(isAttack_){
			result = targetRank_;
		}
		
		if(result<=0){
			return 10002;
		}
		return result;
	}

	public string GetTargetRank(){
		return targetRank_.ToString();
	}

	public string GetAttackId(){
		return battleId_;
	}

	public string GetDefendId(){
		return targetId_;
	}

	public string GetAttackName(){
		return battleName_;
	}

	public string GetDefendName(){
		return targetName_;
	}

	public override bool IsAttack(){
		return isAttack_;
	}

	/// <summary>
	/// The opponent is the defender when the player attacked, otherwise the attacker; GetEnemyId
	/// follows the same rule.
	/// </summary>
	public string GetEnemyName(){
		if(isAttack_){
			return targetName_;
		}

		return battleName_;
	}

	public string GetEnemyId(){
		if(isAttack_){
			return targetId_;
		}
		
		return battleId_;
	}

	/// <summary>
	/// As attacker the player won when isWin_ is above zero; as defender, when it is zero or below.
	/// </summary>
	public override bool IsWinForMe(){
		if(isAttack_){
			return isWin_>0;
		}

		return isWin_<=0;
	}

	public bool IsWin(){
		return isWin_ > 0;
	}
}
