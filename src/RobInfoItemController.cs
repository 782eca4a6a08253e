/*
 * Shows one row of the rob log list and handles its replay, peep and revenge buttons. Create
 * clones the row prefab under a parent and calls Init. Init stores the log and tab type, then
 * fills the shared RobLogView, the result sprite, the star prefab, the time label and the revenge
 * button. Revenge is a chain of callbacks: a shield confirmation leads to OnCheckRevenageRob, then
 * an optional paid speed-up (request 21906), then OnRequestRevenage (request 21902). On success,
 * the log is marked as revenged and saved, and the battle scene loads. Every button handler reads
 * robLogInfo_, so Init must run before any of them.
 */
using UnityEngine;
using System;

public class RobInfoItemController : MonoBehaviour {
	public ImageWordsShift wordsShift;
	public RobLogView robLogView;
	public GameObject resultRobSuccess; 
	public GameObject resultRobFail;
	public GameObject resultDefendSuccess;
	public GameObject resultDefendFail;
	public GameObject resultStarPoint;
	public UILabel replayBtnLabel;
	public GameObject replayBtnObj;
	public UILabel revenageBtnLabel;
	public GameObject revenageBtnObj;
	public UILabel timeLabel;
	public LanguageFriendSocialTextPair peepLabel_;
	
	/// <summary>
	/// Set only by Init. The replay, peep and revenge handlers all use it, and the list scroller
	/// calls Init again when it reuses this row for another log.
	/// </summary>
	private RobLogInfo robLogInfo_;
	/// <summary>
	/// The tab this row was created under. OnPeep passes it to RobInfoStepsPage so that the rebuilt
	/// UI reopens the list on the same tab.
	/// </summary>
	private RobLogType robLogType_;
	
	public static RobInfoItemController Create(
	                    GameObject preItemObj,
	                    RobLogInfo robLogInfo,
						GameObject parent,
						RobLogType defaultType){
		
		// Requires the prefab to carry a RobInfoItemController, because GetComponent below returns
		// null otherwise and the Init call would throw.
		GameObject itemObj = ( GameObject )GameObject.Instantiate(preItemObj);
		NGUIUtility.SetParent (itemObj, parent);
		
		Vector3 pos = itemObj.transform.localPosition;
		// Sets the local z to -1 whatever z the prefab had; x and y keep what SetParent left.
		pos.z = -1;
		itemObj.transform.localPosition = pos;
		
		RobInfoItemController itemController = itemObj.GetComponent<RobInfoItemController>();
		itemController.Init(robLogInfo, defaultType);
		return itemController;
	}
	
	public void Init(RobLogInfo robLogInfo, RobLogType defaultType){
		robLogInfo_ = robLogInfo;
		robLogType_ = defaultType;
		// Content is filled before wordsShift and peepLabel_ refresh, so they work on the texts
		// just set. wordsShift is null-checked and optional; peepLabel_ is required.
		RefreshContent();
		
		if (wordsShift != null) {
			wordsShift.Refresh();
		}
		
		peepLabel_.Refresh();
	}
	
	public void OnReplay(){
		LogReplayHelper logReplayHelper = new LogReplayHelper(robLogInfo_, true);
		logReplayHelper.OnReplay();
	}
	
	public void OnPeep(){
		// add data to check the guide
		if( !GuideManager.GetInstance().IsWorking() ){
			RobInfoStepsPage robStepsPage = new RobInfoStepsPage(robLogType_);
			SessionManager.GetInstance().SetStepsPage( robStepsPage );
		}
		
		// System accounts have no friend data to fetch, so a tip is shown and the handler stops.
		if( robLogInfo_.GetEnemy().IsSysAccount() )
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_log_system_enemy.ToString()));
			return;
		}
		
		// When friend data is not loaded yet, LoadFriends runs first and LoadFriendsSuccess then
		// performs the same fetch as the else branch.
		if( !FriendManager.GetInstance().IsLoadFriendData() ){
			FriendFetchHelper.LoadFriends( this, LoadFriendsSuccess );
		}else{
			FriendManager.GetInstance().FetchFriendData( robLogInfo_.GetEnemy().GetUserId() );
		}
	}
	
	private void LoadFriendsSuccess(){
		FriendManager.GetInstance().FetchFriendData( robLogInfo_.GetEnemy().GetUserId() );
	}
	
	public void OnRevenage(){
		// Taps are ignored while a scene is loading, so no revenge request starts during a load.
		if( HTSceneManager.GetInstance().IsLoadingScene() ){
			return;
		}
		
		// The shield is active while the current time is before the shield time. A successful
		// revenge calls ResetShieldTime, so the player confirms first and the confirm callback
		// continues to OnCheckRevenageRob. Without a shield, the handler passes its own gameObject
		// to fit the callback signature.
		if( GameManager.GetInstance().GetCurrentTime() < PlayerInfo.GetInstance().GetShiledTime() ){
			UIConfirmController.CreateWithText(
					OnCheckRevenageRob,
					null,
					LanguageManager.GetInstance().GetText("dialog_rob_shield_finish")
				);
		}
		else{
			OnCheckRevenageRob( gameObject );
		}
	}
	
	public void OnCheckRevenageRob( GameObject go ){
		// With no rob permitted, the player is offered a diamond speed-up instead. Its price comes
		// from the speed-up count, then goes through GetDiscountResult. If that yields 50, the
		// tip's {0} becomes 50.
		if( !RobManager.GetInstance().IsPermitRob() ){
			string tip = LanguageManager.GetInstance().GetText("dialog_rob_revenage_no_time");
			int diamond = GlobalConfigManager.GetSpeedUpOfPillageDiamond( PlayerInfo.GetInstance().GetSpeedUpOfPillageCount() );
			diamond = SessionManager.GetInstance().GetDiscountResult( 5, diamond );
			tip = string.Format(tip, diamond );
			
			UIConfirmController.CreateWithText(
					OnSpeedUpForRevenage,
					null,
					tip
				);
			
			return;
		}
		
		OnRequestRevenage();
	}
	
	/// <summary>
	/// The confirm callback carries no price, so the same price is computed again here. Money is
	/// checked locally before the request is sent.
	/// </summary>
	public void OnSpeedUpForRevenage( GameObject go ){
		int speedupDiamond = GlobalConfigManager.GetSpeedUpOfPillageDiamond( PlayerInfo.GetInstance().GetSpeedUpOfPillageCount() );
		speedupDiamond = SessionManager.GetInstance().GetDiscountResult( 5, speedupDiamond );
		
		if( !PlayerInfo.GetInstance().IsMoneyEnough( speedupDiamond ) ){
			WeakTipController.Create( LanguageManager.GetInstance().GetText("basic_no_enough_money") );
			return;
		}
		
		SocketNetCommand command = new SocketNetCommand(
					21906,
					OnSpeedupRobSuccess,
					OnSpeedupRobFail);
		
		command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(command);
	}
	
	private void OnSpeedupRobSuccess( MiniJson.JsonValue json ){
		// Currency, available count and recover time are updated from the response before the
		// revenge request starts.
		NetUtility.ProcessCurrency( json, true );
		RobManager.GetInstance().SetAvailableCount( json.Get("availableCount").GetInt() );
		RobManager.GetInstance().SetRecoverTime( json.Get("recoverTime").GetLong() );
		
		OnRequestRevenage();
		
		// The count is raised after the request is sent, so the next speed-up is priced from the
		// next count.
		PlayerInfo.GetInstance().IncSpeedUpOfPillageCount();
	}
	
	private void OnSpeedupRobFail( MiniJson.JsonValue json ){
		// Every failure of the speed-up request shows the same not-enough-money tip.
		WeakTipController.Create( LanguageManager.GetInstance().GetText("basic_no_enough_money") );
	}
	
	public void OnRequestRevenage(){
		SocketNetCommand command = new SocketNetCommand(
					21902,
					OnRevenageSuccess,
					OnRevenageFail);
		command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		// The target is the enemy side of this log. The logId ties the revenge to this log entry.
		command.AddField("targetGpId", robLogInfo_.GetEnemy().GetUserId());
		command.AddField("isRevenge", 1);
		command.AddField("logId", robLogInfo_.GetId());
		SocketManager.GetInstance().Send(command);
	}
	
	private void OnRevenageSuccess( MiniJson.JsonValue json ){
		
		
		// addCoin from the response is copied into lossCoin below, together with createdAt set to
		// the current time. These are keys RobLogInfo reads.
		int lossCoin = json.Get("addCoin").GetInt();
		RobManager.GetInstance().SetAvailableCount( json.Get("availableCount").GetInt() );
		RobManager.GetInstance().SetRecoverTime( json.Get("recoverTime").GetInt() );
		
		json.Add("createdAt", GameManager.GetInstance().GetCurrentTime() );
		json.Add("lossCoin", lossCoin);
		
		MiniJson.JsonValue tokensJson = MiniJson.JsonValue.Array();
		RewardInfo rewardInfo = new RewardInfo();
		rewardInfo.Init( json );
		if( rewardInfo.HasExtraItems() ){
			foreach( KnapsackItem knapsackItem in rewardInfo.GetItems() ){
				KnapsackItemHelper knapsackHelper = KnapsackItemHelper.Create( knapsackItem );
				// Only sailor tokens are kept. Each becomes an object whose id is the sailor icon,
				// which is the object form that RobLogInfo.BaseJsonInit looks up by icon. The
				// array is added only when the reward has extra items.
				if( knapsackHelper.IsSailorToken() ){
					MiniJson.JsonValue newSailorTokenJson = new MiniJson.JsonValue();
					newSailorTokenJson.Add("id", knapsackHelper.GetSailor().GetIcon() );
					tokensJson.Add( newSailorTokenJson );
				}
			}
			
			json.Add("sailorTokens", tokensJson);
		}
		
		// The log is marked and saved before the scene loads. When rows are refreshed again,
		// RefreshContent hides the revenge button for it.
		robLogInfo_.SetIsRevenage( true );
		RobManager.GetInstance().Save();
		
		if( !GuideManager.GetInstance().IsWorking() ){
			SessionManager.GetInstance().SetPage(SessionManager.Page.Rob);
		}
		
		// ProcessCurrency runs after the json has been enriched, and the same json is then handed
		// to BattleParams for the battle scene.
		NetUtility.ProcessCurrency( json );
		
		PlayerInfo.GetInstance().ResetShieldTime();
		
		BattleParams battleParams = new BattleParams(BattleSourceType.rob, json);
		BattlePlayerScene scene = BattlePlayerScene.Create(battleParams);
		HTSceneManager.GetInstance().LoadScene(scene);
	}
	
	private void OnRevenageFail( MiniJson.JsonValue json ){
		// Any status code other than the four handled here shows nothing.
		int statusCode = NetUtility.GetStatusCode( json );
		if( statusCode == 1032 ){ // in shield
			WeakTipController.Create( LanguageManager.GetInstance().GetText("dialog_rob_in_shield") );
		}
		else if( statusCode == 1033 ){ // online
			WeakTipController.Create( LanguageManager.GetInstance().GetText("dialog_rob_online_enemy") );
		}
		else if( statusCode == 1040 ){ // rob count not enough
			WeakTipController.Create( LanguageManager.GetInstance().GetText("dialog_rob_no_enough_count") );
			// The local count is set to 0 to match the server's refusal.
			RobManager.GetInstance().SetAvailableCount( 0 );
		}
		else if(statusCode == 1051)
			{
			WeakTipController.Create( LanguageManager.GetInstance().GetText("rob_has_revenage_tip") );
			// The server reports this log as already revenged, so it is marked, saved and its
			// button hidden at once without a refresh.
			robLogInfo_.SetIsRevenage( true );
			RobManager.GetInstance().Save();
			revenageBtnObj.SetActive(false);
		}
	}
	
	private void RefreshContent(){
		// SetIsRob(false) is called before the view fills itself from the log's enemy.
		robLogView.SetIsRob( false );
		robLogView.RefreshContent( robLogInfo_ );
		
		SetLabelText( "arena_info_btn_replay", replayBtnLabel );
		SetLabelText( "rob_info_revenage_btn_name", revenageBtnLabel );
		
		// Attack rows never offer revenge. Defend rows offer it only until the log is marked as
		// revenged.
		if( robLogInfo_.IsAttack() ){
			
			if( robLogInfo_.IsWinForMe() ){
				ActiveResultSprite( resultRobSuccess );
			}
			else{
				ActiveResultSprite( resultRobFail );
			}
			
			revenageBtnObj.SetActive( false );
		}
		else{
			if( robLogInfo_.IsWinForMe() ){
				ActiveResultSprite( resultDefendSuccess );
			}
			else{
				ActiveResultSprite( resultDefendFail );
			}
			
			if( !robLogInfo_.IsRevenge() ){
				revenageBtnObj.SetActive( true );
			}
			else{
				revenageBtnObj.SetActive( false );
			}
		}
		
		// Rows are reused by the scroller, so a star from the previous log is destroyed before a
		// new one may be added.
		foreach( Transform child in resultStarPoint.transform ){
			GameObject.Destroy( child.gameObject );
		}
		// IsWin is the attacker's raw result, not IsWinForMe. A star prefab appears only when the
		// attacker won with more than zero stars, chosen by that star count.
		if( robLogInfo_.IsWin() && robLogInfo_.GetStar() > 0 ){
			Debug.Log( "the star is " + robLogInfo_.GetStar() );
			
			GameObject starPointObj = ( GameObject )GameObject.Instantiate( ( GameObject )Resources.Load( GlobalConfig.GetRobStarPrefab( robLogInfo_.GetStar() ) ) );
			NGUIUtility.SetParent(starPointObj, resultStarPoint);
		}
		
		string timeInfo = TimeUtility.GetTimeInfoText( robLogInfo_.GetCreatedTime(), 
			GameManager.GetInstance().GetCurrentTime() );
		NGUIUtility.SetLabelText( timeInfo, timeLabel.transform );
	}
	
	private void ActiveResultSprite( GameObject resultObj ){
		// All four result objects are hidden before one is shown, so exactly one stays visible.
		resultDefendFail.SetActive( false );
		resultDefendSuccess.SetActive( false );
		resultRobFail.SetActive( false );
		resultRobSuccess.SetActive( false );
		
		resultObj.SetActive( true );
	}
	
    private void SetLabelText( string key, UILabel label ){
		label.text = LanguageManager.GetInstance().GetText( key );
	}
}
