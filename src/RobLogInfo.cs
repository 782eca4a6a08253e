/*
 * Parses, holds and writes back one rob battle record. Load restores saved data, including the log
 * flag and log file. Init reads server data without a log. InitFromLocal takes both players
 * directly and then stores the log locally. Every path goes through BaseJsonInit, which reads the
 * fields, turns sailor tokens into reward entries and decides the side by comparing the attacker
 * id with the current player's id. Save writes back the keys those readers use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RobLogInfo : LogInfo {
	public const string INFO_ID_KEY = "id";
	public const string IS_WIN_KEY = "isWin";
	public const string STAR_KEY = "star";
	public const string IS_REVENGE_KEY = "isRevenge";
	public const string LOSS_COIN_KEY = "lossCoin";
	public const string WIN_COIN_KEY = "winCoin";
	public const string CREATED_AT_KEY = "createdAt";
	public const string SAILOR_TOKEN_KEY = "sailorTokens";
	public const string BATTLE_PLAYER_KEY = "battlePlayer";
	public const string TARGET_PLAYER_KEY = "targetPlayer";
	public const string IS_CONVOY_KEY = "isConvoy";
	public const string CONVOY_GPID_KEY = "ConvoyGpId";
	public const string LOG_KEY = "log";
	
	public const string LOG_FILE_KEY = "battleLog";
	public const string HAS_LOG_KEY = "hasLog";
	
	private RobPlayerInfo battleRobInfo_;
	private RobPlayerInfo targetRobInfo_;
	private List<SailorTokenInfo> sailorTokens_ = new List<SailorTokenInfo>();
	private int isWin_;
	private int star_;
	private int isRevenge_;
	private int isConvoy_;
	private string convoyGpId_;
	private int lossCoin_;
	private int winCoin_;
	
	protected RewardInfo rewardInfo_;
	protected MiniJson.JsonValue rewardJson_;
	
	public void Load( MiniJson.JsonValue infoJson ) {
		BaseInit( infoJson );
		
		// Any hasLog value above 0 counts as having a log. A null log file becomes an empty
		// string.
		hasLog_ = ( infoJson.Get( HAS_LOG_KEY ).GetInt() > 0 )? true : false;
		if( hasLog_ ){
			if( infoJson.Get( LOG_FILE_KEY ).IsNull() ){
				battleLog_ = string.Empty;
			}
			else{
				battleLog_ = infoJson.Get( LOG_FILE_KEY ).GetString();
			}
		}
	}

	public void Init(MiniJson.JsonValue infoJson) {
		BaseInit( infoJson );
		
		// Server-fed records start without a local log.
		hasLog_ = false;
	}
	
	public void InitFromLocal(
		RobPlayerInfo myPlayerInfo, 
		RobPlayerInfo enemyInfo,
		MiniJson.JsonValue infoJson){
		battleRobInfo_ = myPlayerInfo;
		targetRobInfo_ = enemyInfo;
		
		BaseJsonInit( infoJson );
		// SaveLogToLocal sets hasLog_ and saves all of RobManager, including when the log is
		// empty.
		SaveLogToLocal( infoJson.Get( LOG_KEY ) );
	}

	public MiniJson.JsonValue Save() {
		MiniJson.JsonValue infoJson = new MiniJson.JsonValue();
		
		infoJson.Add( BATTLE_PLAYER_KEY, battleRobInfo_.Save() );
		infoJson.Add( TARGET_PLAYER_KEY, targetRobInfo_.Save() );
		infoJson.Add( IS_WIN_KEY, isWin_ );
		infoJson.Add(STAR_KEY, star_);
		infoJson.Add( INFO_ID_KEY, id_ );
		infoJson.Add( CREATED_AT_KEY, createdAt_ );
		infoJson.Add(IS_REVENGE_KEY, isRevenge_);
		infoJson.Add( LOSS_COIN_KEY, lossCoin_ );
		infoJson.Add( WIN_COIN_KEY, winCoin_ );
		infoJson.Add(IS_CONVOY_KEY, isConvoy_);
		
		// The convoy id is written only for convoy logs, matching BaseJsonInit, which reads it
		// only then.
		if( isConvoy_ > 0 ){
			infoJson.Add( CONVOY_GPID_KEY, convoyGpId_ );
		}
		
		// Writing rewardInfo means a later Load keeps this stored reward list instead of the one
		// built from sailor tokens.
		infoJson.Add( "rewardInfo", rewardJson_ );
		
		infoJson.Add( HAS_LOG_KEY, hasLog_? 1 : 0 );
		if( hasLog_ ){
			infoJson.Add( LOG_FILE_KEY, battleLog_ );
		}
		
		return infoJson;
	}

	private void BaseInit(MiniJson.JsonValue infoJson ){
		battleRobInfo_ = new RobPlayerInfo();
		battleRobInfo_.InitFromLog( infoJson.Get( BATTLE_PLAYER_KEY ) );
		targetRobInfo_ = new RobPlayerInfo();
		targetRobInfo_.InitFromLog( infoJson.Get( TARGET_PLAYER_KEY ) );

		BaseJsonInit(infoJson);
	}
	
	private void BaseJsonInit(MiniJson.JsonValue infoJson){
		// The id may arrive as a string or a number. Numbers are read as long and stored as text.
		if( infoJson.Get( INFO_ID_KEY ).GetValueType() == typeof(string) ){
			id_ = infoJson.Get( INFO_ID_KEY ).GetString();
		}
		else{
			id_ = infoJson.Get( INFO_ID_KEY ).GetLong().ToString();
		}
		
		isWin_ = infoJson.Get( IS_WIN_KEY ).GetInt();
		star_ = infoJson.Get(STAR_KEY).GetInt();
		createdAt_ = infoJson.Get( CREATED_AT_KEY ).GetLong();
		isRevenge_ = infoJson.Get(IS_REVENGE_KEY).GetInt();
		lossCoin_ = infoJson.Get( LOSS_COIN_KEY ).GetInt();

		// A missing winCoin copies lossCoin. For example, lossCoin 300 with no winCoin makes
		// GetLossCoin return 300 on either side.
		if( infoJson.Get( WIN_COIN_KEY ).IsNull() ){
			winCoin_ = lossCoin_;
		}
		else{
			winCoin_ = infoJson.Get( WIN_COIN_KEY ).GetInt();
		}
		
		isConvoy_ = infoJson.Get(IS_CONVOY_KEY).GetInt();
		if( isConvoy_ > 0 ){
			convoyGpId_ = infoJson.Get( CONVOY_GPID_KEY ).GetString();
		}
		
		MiniJson.JsonValue sailorToken = infoJson.Get( SAILOR_TOKEN_KEY );
		
		MiniJson.JsonValue rewardInfoJson = MiniJson.JsonValue.Array();
		for( int i = 0; i < sailorToken.GetLength(); ++i ){
			SailorTokenInfo tokenInfo;
			MiniJson.JsonValue sailorTokenJson = sailorToken.Get(i);
			int tokenId = 0;
			SailorInfo sailorInfo = null;
			// A token is either an object holding an icon id or a plain sailor id. Both branches
			// end with tokenId set to the icon and sailorInfo set to the sailor, and the created
			// token info takes the icon as its ID.
			if (sailorTokenJson.IsObject()) {
				tokenId = sailorTokenJson.Get( INFO_ID_KEY ).GetInt();
				sailorInfo = SailorTokenManager.GetInstance().GetSailorByIcon( tokenId );
			}
			else {
				long sailorId = sailorTokenJson.GetInt();
				sailorInfo = SailorTokenManager.GetInstance().GetSailor(sailorId);
				tokenId = sailorInfo.GetIcon();
			}
			tokenInfo = SailorTokenManager.GetInstance().CreateTokenInfo( sailorInfo.GetID(), 1);
			tokenInfo.SetID(tokenId);

			sailorTokens_.Add( tokenInfo );
			
			// Each token also becomes a reward entry of type 200 with num 1 and the sailor id as
			// text.
			MiniJson.JsonValue reward = MiniJson.JsonValue.Object();
			int rewardIdSailor = 200;
			reward.Add( "type", rewardIdSailor );
			reward.Add("num", 1);
			reward.Add("data", sailorInfo.GetID().ToString());
			
			rewardInfoJson.Add(reward);
		}
		
		// The built list is used only when rewardInfo is absent. It is also added to infoJson so
		// that RewardInfo.Init reads it.
		if( infoJson.Get( "rewardInfo" ).IsNull() ){
			infoJson.Add( "rewardInfo", rewardInfoJson );
			rewardJson_ = rewardInfoJson;
		}
		else{
			rewardJson_ = infoJson.Get( "rewardInfo" );
		}
		
		rewardInfo_ = new RewardInfo();
		rewardInfo_.Init( infoJson );
		
		isAttack_ = false;
		// The record is an attack only when the attacker id equals the current player's id;
		// otherwise the player was the defender.
		if( battleRobInfo_.GetUserId().Equals( PlayerInfo.GetInstance().GetUserId() ) ){
			isAttack_ = true;
		}
	}
	
	public override void SaveLogToLocal( MiniJson.JsonValue logJson ){
		hasLog_ = true;
		
		// A null or empty log still sets hasLog_ true, with an empty battleLog_.
		if( logJson == null || logJson.IsNull() || string.IsNullOrEmpty( logJson.GetString() )){
			battleLog_ = string.Empty;
			RobManager.GetInstance().Save();
			return;
		}
		
		battleLog_ = HTUtility.SaveBattleLogToLocal( logJson, GameManager.GetInstance().GetCurrentTime() );
		RobManager.GetInstance().Save();
	}
	
	/// <summary>
	/// The enemy is always the side that is not the current player.
	/// </summary>
	public RobPlayerInfo GetEnemy(){
		if( isAttack_ ){
			return targetRobInfo_;
		}
		else{
			return battleRobInfo_;
		}
	}
	
	/// <summary>
	/// isWin_ is stored from the attacker's view, so a defender wins when it is 0 or less. For
	/// example, isWin_ 0 on a defend log returns true.
	/// </summary>
	public override bool IsWinForMe(){
		if( isAttack_ ){
			return ( isWin_ > 0 );
		}
		else{
			return ( isWin_ <= 0 );
		}
	}
	
	public bool IsWin(){
		return ( isWin_ > 0 );
	}
	
	/// <summary>
	/// Attackers see winCoin, defenders see lossCoin.
	/// </summary>
	public int GetLossCoin(){
		if( isAttack_ ){
			return winCoin_;
		}
		else{
			return lossCoin_;
		}
	}
	
	public bool IsRevenge() {
		return isRevenge_ > 0;
	}
	
	public void SetIsRevenage( bool isRevenge ){
		isRevenge_ = isRevenge ? 1 : 0;
	}
	
	public override bool IsAttack(){
		return isAttack_;
	}
	
	public int GetStar(){
		return star_;
	}
	
	public RewardInfo GetRewardInfo(){
		return rewardInfo_;
	}
	
	public bool IsConvoyLog(){
		// True only for convoy records on the defending side. IsConvoy ignores the side.
		return ( isConvoy_ > 0 ) && !isAttack_;
	}
	
	public bool IsConvoy(){
		return ( isConvoy_ > 0 );
	}
}
