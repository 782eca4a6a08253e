/*
 * Drives the convoy tab of the rob panel as a state machine held in state_. SetState shows and
 * hides the widgets for each state and fills their text. FetchLocalInfo picks the state from the
 * ConvoyInfo kept by RobManager. Activating the tab enters fetchNet, which pulls data and calls
 * back into FetchLocalInfo; Update then polls the clock to run the convoy countdown and to expire
 * a queried candidate. Button handlers send socket commands to query a candidate, start a convoy,
 * buy more convoys, inspire and collect the reward, and each callback updates RobManager and moves
 * to a new state.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;
using System;

/// <summary>
/// Tab page built from a prefab by Create; the parent RobTabController supplies the rank and log
/// prefabs and the rob-info bar used below.
/// </summary>
public class ConvoyController : TabItemController
{
	// Up side elements
	[System.Serializable]
	public class UpSide
	{
		public AbilityView enemyView;
		public GameObject[] rewardSlotObjs;
		public GameObject rewardRibbonsObj;
		public UILabel[] rewardRibbonLabels;

		public BJPlayU3dAnim rightBtnAnim;
		public GameObject convoyBtnObj;
		public UILabel convoyBtnLabel;
		public UILabel convoyQueryTimeTxt;
		public GameObject rewardBtnObj;
		public UILabel rewardBtnTxt;
		public GameObject speedUpBtnObj;
		public UILabel speedUpLabel;

		public UILabel rewardCoinTxt;
		public WidgetsSequence rewardCoinSequence;

		public UILabel remainCountTxt;
		public UILabel rewardIntroLabel;
		public UILabel stateIntroTxt;
		public UILabel winCountIntrolTxt;

		public GameObject convoyingObj;
		public UILabel requestQueryLabel;

		public GameObject nullIconObj;
		public GameObject propInfoObj;
		public LanguageBasicTextPair moreInfoTxt_;
	}
	/// <summary>
	/// Upper half: the shown player, the rewards, the state-dependent action buttons and the
	/// countdown texts.
	/// </summary>
	public UpSide upSide;

	// Down side elements
	[System.Serializable]
	public class DownSide
	{
		public RobPlayerView myView;
		public UILabel queryLabel;
		public UILabel queryFeeLabel;
		public UILabel rankListBtnLabel;
		public UILabel introLabel;
		public BJPlayU3dAnim queryBtnAnim;
		public GameObject inspireBtnObj;
		public GameObject[] robInfoSimpleObjects;
	}
	/// <summary>
	/// Lower half: the player's own view, the query button, the rank button and the intro text that
	/// each state rewrites.
	/// </summary>
	public DownSide downSide;

	// Convoy state
	[System.Serializable]
	public enum ConvoyState
	{
		start = 0,
		fetchNet = 1,
		convoying = 2,
		noCandidate = 3,
		hasCandidate = 4,
		convoyFinish = 5,
		noAvailCount = 6,
	}
	/// <summary>
	/// Current state. Update acts only on convoying and hasCandidate, and OnQuery, OnConvoy,
	/// OnInspire and OnRewardNext check it before sending anything.
	/// </summary>
	public ConvoyState state_;

	/// <summary>
	/// Time of the last successful query, compared with LimitConvoyQueryTime in Update and
	/// AssignCountdownTxt; reset to zero once the candidate expires.
	/// </summary>
	private long lastQueryTime_ = 0;

	// Player info for convoy.
	private ConvoyAbilityInfo curConvoyAbilityInfo_;

	// Parent
	private RobTabController robTabPanel_;

	private static string CONVOY_PATH = "GUI/Warfare/Pirate/ConvoyPanel";

	/// <summary>
	/// Instantiates the panel prefab from Resources; the prefab must carry a ConvoyController. Init
	/// runs before the tab is used because it stores the parent that FetchLocalInfo and the rank
	/// and log buttons read.
	/// </summary>
	public static ConvoyController Create(RobTabController robTabPanel)
	{
		GameObject obj = (GameObject) GameObject.Instantiate(Resources.Load(CONVOY_PATH));
		ConvoyController convoyController = obj.GetComponent<ConvoyController>();
		convoyController.Init(robTabPanel);
		return convoyController;
	}

	public void Init(RobTabController robTabPanel)
	{
		robTabPanel_ = robTabPanel;

		// bottom panel.
		downSide.queryLabel.text = LanguageManager.GetInstance().GetText("rob_query_btn_name");
		downSide.queryFeeLabel.text = GlobalConfigManager.CoinNumOfConvoySearch.ToString();
		downSide.rankListBtnLabel.text = LanguageManager.GetInstance().GetText("rob_rank_List_name");
		downSide.inspireBtnObj.SetActive(false);
		RefreshMyBattleInfo();
		downSide.introLabel.text = string.Empty;

		// Action buttons start hidden; only the hasCandidate, noAvailCount and convoyFinish states
		// turn one of them on.
		upSide.convoyBtnObj.SetActive(false);
		upSide.rewardBtnObj.SetActive(false);
		upSide.speedUpBtnObj.SetActive(false);
		
		upSide.convoyBtnLabel.text = LanguageManager.GetInstance().GetText("dialog_convoy_item_btn_name");
		upSide.rewardBtnTxt.text = LanguageManager.GetInstance().GetText("arena_reward_btn");

		upSide.rewardIntroLabel.text = LanguageManager.GetInstance().GetText("dialog_convoy_reward_intro");
		upSide.requestQueryLabel.text = LanguageManager.GetInstance().GetText("dialog_convoy_query_ship_intro");
		upSide.speedUpLabel.text = LanguageManager.GetInstance().GetText("dialog_convoy_buy_btn_intro");

		upSide.requestQueryLabel.gameObject.SetActive(false);

		// Each ribbon label takes the matching entry of ConvoyWinRewardCounts, so that list needs
		// at least as many entries as there are labels.
		for (int i = 0; i < upSide.rewardRibbonLabels.Length; ++i)
		{
			UILabel label = upSide.rewardRibbonLabels[i];
			label.text = string.Format(LanguageManager.GetInstance().GetText("dialog_convoy_streak_tag"), 
				GlobalConfigManager.ConvoyWinRewardCounts[i].ToString());
		}
		upSide.rewardRibbonsObj.SetActive(false);

		upSide.moreInfoTxt_.Refresh();
	}

	/// <summary>
	/// Resets the upper panel to its empty look, then enters fetchNet to ask RobManager for fresh
	/// data; the visible state is chosen only when that request calls back.
	/// </summary>
	public override void ActiveTab()
	{
		gameObject.SetActive(true);

		base.ActiveTab();
		// Enemy view setting.
		upSide.nullIconObj.SetActive(true);
		upSide.propInfoObj.SetActive(false);

		upSide.remainCountTxt.gameObject.SetActive(false);
		
		upSide.rewardIntroLabel.gameObject.SetActive(false);
		
		upSide.convoyingObj.SetActive(false);

		// Btn setting
		upSide.rightBtnAnim.gameObject.SetActive(true);
		downSide.queryBtnAnim.gameObject.SetActive(true);

		SetState(ConvoyState.fetchNet);
		
	}

	/// <summary>
	/// Forgets the players seen by earlier queries and drops to start, so Update stops polling
	/// while the tab is hidden.
	/// </summary>
	public override void InActiveTab()
	{
		base.InActiveTab();
		RobManager.GetInstance().ClearPreConvoyPlayers();
		gameObject.SetActive(false);

		SetState(ConvoyState.start);
		upSide.rightBtnAnim.gameObject.SetActive(false);
		downSide.queryBtnAnim.gameObject.SetActive(false);

	}
	
	/// <summary>
	/// Hides only the two button animations and leaves state_ untouched.
	/// </summary>
	public override void End()
	{
		upSide.rightBtnAnim.gameObject.SetActive(false);
		downSide.queryBtnAnim.gameObject.SetActive(false);
	}
	
	public override void NextFrame()
	{
		base.NextFrame();
	}

	/// <summary>
	/// Stores the state and lays out the widgets for it. start has no case, so it changes state_
	/// and nothing else, and fetchNet only starts a network pull. The win-count text and ConvoyInfo
	/// are read up front for the convoying and convoyFinish cases.
	/// </summary>
	private void SetState(ConvoyState state)
	{
		state_ = state;
		ConvoyInfo info = RobManager.GetInstance().GetConvoyInfo();
		string winCountInfo = LanguageManager.GetInstance().GetText("dialog_win_count_intro");
		switch(state)
		{
			case ConvoyState.fetchNet:
			{
				RequestConvoyInfo();
			}
			break;
			case ConvoyState.convoying:
			{
				upSide.rewardRibbonsObj.SetActive(true);
				upSide.nullIconObj.SetActive(false);
				upSide.propInfoObj.SetActive(true);
				upSide.remainCountTxt.gameObject.SetActive(false);
				upSide.rewardIntroLabel.gameObject.SetActive(false);
				upSide.convoyingObj.SetActive(true);
				downSide.inspireBtnObj.SetActive(true);

				winCountInfo = string.Format(winCountInfo, info.GetSuccessCount());
				upSide.winCountIntrolTxt.text = winCountInfo;

				upSide.rightBtnAnim.PlayAnimation(true);
				downSide.queryBtnAnim.PlayAnimation(true);
				upSide.requestQueryLabel.gameObject.SetActive(false);

				// RefreshEnemyView writes rewardCoinTxt first and RefreshRewardCoin then
				// overwrites it with the base plus streak total, so this order decides the shown
				// text.
				RefreshEnemyView(info.GetPlayer());
				RefreshRewardCoin();
				RefreshConvoyingInfo();
				break;
			}
				

			case ConvoyState.noCandidate:
			{
				upSide.rewardRibbonsObj.SetActive(false);
				upSide.nullIconObj.SetActive(true);
				upSide.propInfoObj.SetActive(false);
				
				upSide.remainCountTxt.gameObject.SetActive(true);
				
				upSide.rewardIntroLabel.gameObject.SetActive(false);
				
				upSide.convoyingObj.SetActive(false);
				downSide.inspireBtnObj.SetActive(false);

				upSide.requestQueryLabel.gameObject.SetActive(true);

				upSide.rightBtnAnim.PlayAnimation(true);
				downSide.queryBtnAnim.PlayAnimation(false);
				string timeTips = LanguageManager.GetInstance().GetText("dialog_convoy_no_candidate_state_intro");
				downSide.introLabel.text = string.Format(timeTips, GlobalConfigManager.PeriodOfConvoyInMinute);
				RefreshConvoyTimeTxt();
				// Dropping the candidate here lets FetchLocalInfo choose noCandidate over
				// hasCandidate next time.
				curConvoyAbilityInfo_ = null;
				break;
			}
				
			case ConvoyState.hasCandidate:
			{
				upSide.rewardRibbonsObj.SetActive(true);
				upSide.nullIconObj.SetActive(false);
				upSide.propInfoObj.SetActive(true);
				upSide.remainCountTxt.gameObject.SetActive(true);
				
				upSide.rewardIntroLabel.gameObject.SetActive(true);
				
				upSide.convoyingObj.SetActive(false);
				downSide.inspireBtnObj.SetActive(false);
				upSide.requestQueryLabel.gameObject.SetActive(false);

				upSide.convoyBtnObj.SetActive(true);
				upSide.rewardBtnObj.SetActive(false);
				upSide.speedUpBtnObj.SetActive(false);

				// Shows the queried candidate, so this state must only be entered while
				// curConvoyAbilityInfo_ is set, as OnQuerySuccess and FetchLocalInfo ensure.
				RefreshEnemyView(curConvoyAbilityInfo_);

				upSide.rightBtnAnim.PlayAnimation(false);
				downSide.queryBtnAnim.PlayAnimation(false);
				downSide.introLabel.text = LanguageManager.GetInstance().GetText("dialog_convoy_has_candidate_state_intro");
				RefreshConvoyTimeTxt();
				break;
			}

			case ConvoyState.noAvailCount:
			{
				upSide.rewardRibbonsObj.SetActive(false);
				upSide.nullIconObj.SetActive(true);
				upSide.propInfoObj.SetActive(false);
				upSide.remainCountTxt.gameObject.SetActive(true);
				upSide.rewardIntroLabel.gameObject.SetActive(false);
				upSide.convoyingObj.SetActive(false);
				downSide.inspireBtnObj.SetActive(false);
				upSide.requestQueryLabel.gameObject.SetActive(false);
				// Only the buy button is offered; OnSpeedUp opens its purchase dialog only while
				// RobManager says no convoy is permitted.
				upSide.speedUpBtnObj.SetActive(true);
				upSide.convoyBtnObj.SetActive(false);
				upSide.rewardBtnObj.SetActive(false);

				upSide.rightBtnAnim.PlayAnimation(false);
				downSide.queryBtnAnim.PlayAnimation(true);
				string timeTips = LanguageManager.GetInstance().GetText("dialog_convoy_no_candidate_state_intro");
				downSide.introLabel.text = string.Format(timeTips, GlobalConfigManager.PeriodOfConvoyInMinute);
				RefreshConvoyTimeTxt();
				break;
			}

			case ConvoyState.convoyFinish:
			{
				upSide.rewardRibbonsObj.SetActive(true);
				upSide.nullIconObj.SetActive(false);
				upSide.propInfoObj.SetActive(true);
					
				upSide.remainCountTxt.gameObject.SetActive(false);
				upSide.rewardIntroLabel.gameObject.SetActive(false);
				upSide.convoyingObj.SetActive(true);
				downSide.inspireBtnObj.SetActive(false);
				upSide.requestQueryLabel.gameObject.SetActive(false);
				upSide.convoyBtnObj.SetActive(false);
				upSide.rewardBtnObj.SetActive(true);
				upSide.speedUpBtnObj.SetActive(false);
				upSide.rightBtnAnim.PlayAnimation(false);
				downSide.queryBtnAnim.PlayAnimation(true);
				downSide.introLabel.text = LanguageManager.GetInstance().GetText("dialog_convoy_reward_desc");
				// Picks the closing text by whether the convoy ended by being robbed or by its end
				// time passing, the two ways ConvoyInfo.IsFinish becomes true.
				if (info.hasRob())
				{
					upSide.stateIntroTxt.text = LanguageManager.GetInstance().GetText("dialog_convoy_finish_robbed_intro");
				}
				else
				{
					upSide.stateIntroTxt.text = LanguageManager.GetInstance().GetText("dialog_convoy_finish_time_intro");
				}


				winCountInfo = string.Format(winCountInfo, info.GetSuccessCount());
				upSide.winCountIntrolTxt.text = winCountInfo;
				
				// Same order as in convoying: the coin text from RefreshEnemyView is replaced by
				// RefreshRewardCoin.
				RefreshEnemyView(info.GetPlayer());
				RefreshRewardCoin();
				break;
			}
		}
	}

	private void RequestConvoyInfo()
	{
		// FetchInfoSuccess is called back once RobManager has pulled the data; the layout waits
		// until then.
		RobManager.GetInstance().PullLocalInfo(this, new CSharpEventCallback(new SystemDelegate.VoidDelegate(FetchInfoSuccess)));
	}

	private void FetchInfoSuccess()
	{
		FetchLocalInfo();
	}

	/// <summary>
	/// Maps the cached ConvoyInfo to a state. A running convoy gives convoying and a finished one
	/// gives convoyFinish. With no convoy player, the result is noAvailCount when no convoy is
	/// permitted; otherwise it is hasCandidate if a queried candidate is still held and noCandidate
	/// if not. Afterwards it always refreshes the player's own view and the parent's rob-log bar.
	/// </summary>
	private void FetchLocalInfo()
	{
		ConvoyInfo info = RobManager.GetInstance().GetConvoyInfo();
		if (info.IsStart())
		{
			SetState(ConvoyState.convoying);
		}
		else if (info.IsClose())
		{
			if (RobManager.GetInstance().IsPermitConvoy())
			{
                if(curConvoyAbilityInfo_ == null)
                {
                    SetState(ConvoyState.noCandidate);
                }
                else
                {
					SetState(ConvoyState.hasCandidate);
                }
			}
			else
			{
				SetState(ConvoyState.noAvailCount);
			}
		}
		else if (info.IsFinish())
		{
			SetState(ConvoyState.convoyFinish);
		}
		RefreshMyBattleInfo();
		robTabPanel_.RefreshRobInfoBar(RobManager.GetInstance().GetConvoyRobLogInfoList(), downSide.robInfoSimpleObjects);
	}

	/// <summary>
	/// Shows a short floating tip at the pressed widget's position, giving the most streak wins
	/// that pay coins.
	/// </summary>
	public void OnConvoyRewardCoin(GameObject obj)
	{
		LightTipController.Create(
			string.Format(
				LanguageManager.GetInstance().GetText("dialog_convoy_tip_win_reward"),
				GlobalConfigManager.ConvoyWinCoinMaxCount),
			20,
			obj.transform.position);
	}

	/// <summary>
	/// Polled every frame; only the convoying and hasCandidate states do work here.
	/// </summary>
	public void Update()
	{
		switch(state_)
		{
			case ConvoyState.convoying:
			{
				// When RobManager flags the data as stale, the tab re-pulls and skips the
				// countdown for this frame.
				if (RobManager.GetInstance().IsRequireFetch())
				{
					SetState(ConvoyState.fetchNet);
					break;
				}
				// Refreshes the countdown first, then switches to convoyFinish as soon as the end
				// time passes or a rob is recorded.
				AssignConvoyCountdown();

				ConvoyInfo convoyInfo = RobManager.GetInstance().GetConvoyInfo();
				if (convoyInfo.IsFinish())
				{
					SetState(ConvoyState.convoyFinish);
				}
				break;
			}
				
			case ConvoyState.hasCandidate:
			{
				// Candidate expiry: with a limit of 60 and a query at time 1000, at 1061 the
				// difference 61 exceeds 60, so the candidate is dropped and noCandidate is shown;
				// at exactly 1060 it is still kept.
				long diffTime = GameManager.GetInstance().GetCurrentTime() - lastQueryTime_;
				if (diffTime > GlobalConfigManager.LimitConvoyQueryTime)
				{
					lastQueryTime_ = 0;
					SetState(ConvoyState.noCandidate);
					return;
				}
				AssignCountdownTxt();
				break;
			}
		}
	}

	/// <summary>
	/// Sets state_ to start directly, without SetState, restarts the button animations and rebuilds
	/// the layout from cached RobManager data without a network pull.
	/// </summary>
	public override void OnResume()
	{			
		base.OnResume();
		state_ = ConvoyState.start;
		upSide.rightBtnAnim.gameObject.SetActive(true);
		upSide.rightBtnAnim.PlayAnimation(true);

		downSide.queryBtnAnim.gameObject.SetActive(true);
		downSide.queryBtnAnim.PlayAnimation(true);
		FetchLocalInfo();
	}

	/// <summary>
	/// Hides the button animations before the rank list opens over the tab.
	/// </summary>
	public void OnRank()
	{
		upSide.rightBtnAnim.gameObject.SetActive(false);
		downSide.queryBtnAnim.gameObject.SetActive(false);
		RobRankListController.CreateRobRankList(robTabPanel_.preRankList);
	}

	// Open log list.
	public void OnMoreInfo()
	{
		// With no log entries, only a tip is shown and no list is opened.
		if (RobManager.GetInstance().GetRobLogInfoCount() == 0)
		{	
			string tips = LanguageManager.GetInstance().GetText("dialog_rob_no_log_info");
			WeakTipController.Create(tips);
			return;
		}
		upSide.rightBtnAnim.gameObject.SetActive(false);
		downSide.queryBtnAnim.gameObject.SetActive(false);
		RobInfoListController.Create(robTabPanel_.preRobInfoItem, RobLogType.convoy);
	}
		
	#region Query
	/// <summary>
	/// Queries are allowed only while resting, in noCandidate or hasCandidate, and need the search
	/// fee in coins; the request carries the ids of players already seen.
	/// </summary>
	public void OnQuery(GameObject btnObject)
	{
		// Convoy request query, must be resting overll state.
		if(state_ != ConvoyState.noCandidate 
			&& state_ != ConvoyState.hasCandidate)
		{
			return;
		}

		if(!PlayerInfo.GetInstance().IsCoinEnough(GlobalConfigManager.CoinNumOfConvoySearch))
		{
			string tips = LanguageManager.GetInstance().GetText("basic_no_coin");
			WeakTipController.Create(tips);
			return;
		}

		SocketNetCommand sendCommand = new SocketNetCommand((short)21907,
			new SystemDelegate.NetDelegate(OnQuerySuccess),
			new SystemDelegate.NetDelegate(OnQueryFail));
		sendCommand.AddField("preGpIds", RobManager.GetInstance().GetPreConvoyPlayersJson());
		SocketManager.GetInstance().Send(sendCommand);
	}

	/// <summary>
	/// Applies the currency change from the reply, keeps the returned player as the candidate and
	/// stamps the query time before SetState, so the countdown starts at the full limit. The player
	/// is then added to the list sent with the next query.
	/// </summary>
	public void OnQuerySuccess(JsonValue json)
	{
		NetUtility.ProcessCurrency(json, true);
		JsonValue playerJson = json.Get("player");

		curConvoyAbilityInfo_ = new ConvoyAbilityInfo();
		curConvoyAbilityInfo_.Init(playerJson);

		lastQueryTime_ = GameManager.GetInstance().GetCurrentTime();
		AssignCountdownTxt();

		SetState(ConvoyState.hasCandidate);
		RobManager.GetInstance().AddConvoyPlayerInfo(curConvoyAbilityInfo_);
	}

	/// <summary>
	/// abilityInfo is dereferenced, so callers must pass a non-null player. The coin text set here
	/// is replaced by RefreshRewardCoin in the convoying and convoyFinish states.
	/// </summary>
	private void RefreshEnemyView(ConvoyAbilityInfo abilityInfo)
	{
		upSide.enemyView.RefreshContent(abilityInfo);
		upSide.rewardCoinTxt.text = string.Format(
			LanguageManager.GetInstance().GetText("dialog_convoy_query_state_reward_coin"),
			abilityInfo.GetRewardCoin());
		upSide.rewardCoinSequence.Refresh();
		GUIHelpManager.GetInstance().CreateRewards(abilityInfo.GetRewardInfo(), upSide.rewardSlotObjs, true);
	}

	/// <summary>
	/// Fills in the base coin of the convoy player and the streak bonus, which caps the success
	/// count at ConvoyWinCoinMaxCount. For example, 5 wins, a cap of 3 and 100 coins per win give a
	/// bonus of 300.
	/// </summary>
	private void RefreshRewardCoin()
	{
		string rewardCoinTips = LanguageManager.GetInstance().GetText("dialog_base_reward_coin");
		ConvoyInfo info = RobManager.GetInstance().GetConvoyInfo();
		rewardCoinTips = string.Format(rewardCoinTips,
			info.GetPlayer().GetRewardCoin(),
			Mathf.Min(info.GetSuccessCount(), GlobalConfigManager.ConvoyWinCoinMaxCount) *
			GlobalConfigManager.ConvoyWinRewardCoin);

		upSide.rewardCoinTxt.text = rewardCoinTips;
		upSide.rewardCoinSequence.Refresh();
	}

	/// <summary>
	/// Does nothing outside convoying. With no inspires it advertises the first inspire's rate
	/// scaled by 100/1000 with integer division, so a configured 250 shows 25. Otherwise it shows
	/// the count and the total added percent from GetAddRateForInspire; a factor of 1.5 shows 50.
	/// </summary>
	private void RefreshConvoyingInfo()
	{
		if (state_ == ConvoyState.convoying)
		{
			ConvoyInfo info = RobManager.GetInstance().GetConvoyInfo();
			string inspireInfo;
			if (info.GetInspireCount() <= 0)
			{
				inspireInfo = LanguageManager.GetInstance().GetText("dialog_convoy_no_inspire_desc");
				inspireInfo = string.Format(inspireInfo, GlobalConfigManager.GetInspireRate(0) * 100 / 1000);
			}
			else
			{
				inspireInfo = LanguageManager.GetInstance().GetText("dialog_convoy_cur_inspire_state_intro");
				inspireInfo = string.Format(inspireInfo,
					info.GetInspireCount(),
					(int)((GetAddRateForInspire(info.GetInspireCount()) - 1f) * 100));
			}
			downSide.introLabel.text = inspireInfo;
		}
	}

	/// <summary>
	/// Status 2500 zeroes the local convoy count and switches to noAvailCount; any other status
	/// leaves the state as it was.
	/// </summary>
	private void OnQueryFail(JsonValue json)
	{
		int code = NetUtility.GetStatusCode(json);
		if (code == 2500)
		{
			string tip = LanguageManager.GetInstance().GetText("dialog_convoy_no_time_tip");
			WeakTipController.Create(tip);
			RobManager.GetInstance().SetConvoyCount(0);
			SetState(ConvoyState.noAvailCount);
		}
		return;
	}
	#endregion
	
	#region Convoy
	/// <summary>
	/// Starts a convoy with the held candidate and is ignored in every other state, so
	/// curConvoyAbilityInfo_ is set whenever this sends.
	/// </summary>
	public void OnConvoy(GameObject btnObject)
	{
		if (state_ == ConvoyState.hasCandidate)
		{
			SocketNetCommand sendCommand = new SocketNetCommand((short)21909,
				new SystemDelegate.NetDelegate(OnConvoySuccess),
				new SystemDelegate.NetDelegate(OnConvoyFail));
			
			sendCommand.AddField("bGpId", curConvoyAbilityInfo_.GetUserId());
			SocketManager.GetInstance().Send(sendCommand);
		}
	}

	/// <summary>
	/// Stores the server's end time and remaining count, then makes the candidate the convoy player
	/// in ConvoyInfo, which IsStart and IsFinish read. The seen-player list is cleared before the
	/// convoying layout is built.
	/// </summary>
	private void OnConvoySuccess(JsonValue json)
	{
		long endTime = json.Get("endTime").GetLong();
		int availCount = json.Get("availCount").GetInt();
		RobManager.GetInstance().SetConvoyCount(availCount);
		RobManager.GetInstance().GetConvoyInfo().ConvoyStart(curConvoyAbilityInfo_, endTime);
		RobManager.GetInstance().ClearPreConvoyPlayers();
		SetState(ConvoyState.convoying);
	}

	/// <summary>
	/// Status 2500 takes the remaining count from the reply and picks noCandidate or noAvailCount
	/// from it. Status 2501 shows its own tip and, like any other failure, falls through to
	/// noCandidate, which also drops the candidate.
	/// </summary>
	private void OnConvoyFail(JsonValue json)
	{
		int code = NetUtility.GetStatusCode(json);
		if (code == 2500)
		{
			int availCount = json.Get("availCount").GetInt();
			RobManager.GetInstance().SetConvoyCount(availCount);
			string tip = LanguageManager.GetInstance().GetText("dialog_convoy_no_time_tip");
			WeakTipController.Create(tip);
			if (RobManager.GetInstance().IsPermitConvoy())
			{
				SetState(ConvoyState.noCandidate);
			}
			else
			{
				SetState(ConvoyState.noAvailCount);
			}
			return;
		}
		else if (code == 2501)
		{
			string tip = LanguageManager.GetInstance().GetText("dialog_protect_by_other");
			WeakTipController.Create(tip);
		}
		SetState(ConvoyState.noCandidate);
	}


	/// <summary>
	/// Offered only when no convoy is permitted. The price depends on how many purchases were
	/// already made and passes through the session discount before the confirm dialog shows it.
	/// </summary>
	public void OnSpeedUp(GameObject btnObject)
	{
		if (!RobManager.GetInstance().IsPermitConvoy())
		{
			int money = GlobalConfigManager.GetConvoyBuyMoney(RobManager.GetInstance().GetConvoyBuyCount());
			money = SessionManager.GetInstance().GetDiscountResult(6, money);
			string infoTips = LanguageManager.GetInstance().GetText("dialog_convoy_buy_btn_confirm");
			infoTips = string.Format(infoTips, money);

			UIConfirmController confirmController = UIConfirmController.CreateWithText(new SystemDelegate.GoDelegate(OnRequestSpeedup), null, infoTips);
			confirmController.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
			confirmController.SetIsHideMaskLayer(false);
		}
	}

	/// <summary>
	/// Sent after the dialog is confirmed; only a success callback is registered.
	/// </summary>
	public void OnRequestSpeedup(GameObject go)
	{
		SocketNetCommand sendCommand = new SocketNetCommand((short)21911,
			new SystemDelegate.NetDelegate(OnSpeedUpSuccess));
		SocketManager.GetInstance().Send(sendCommand);
	}

	/// <summary>
	/// Takes the new remaining and bought counts from the reply, so the next OnSpeedUp price is
	/// computed from the updated buy count.
	/// </summary>
	private void OnSpeedUpSuccess(JsonValue json)
	{
		NetUtility.ProcessCurrency(json, true);
		int remainCount = json.Get("availCount").GetInt();
		int buyCount = json.Get("buyCount").GetInt();
		RobManager.GetInstance().SetConvoyCount(remainCount);
		RobManager.GetInstance().SetConvoyBuyCount(buyCount);
		SetState(ConvoyState.noCandidate);
	}


	/// <summary>
	/// A full coin store blocks collection with a tip, and a store within FullCoinDiff of full asks
	/// for confirmation first; otherwise the reward is requested at once.
	/// </summary>
	private void OnReward(GameObject btnObject)
	{
		if (PlayerInfo.GetInstance().IsCoinFull())
		{
			string tips = LanguageManager.GetInstance().GetText("dialog_coin_full_notify");
			WeakTipController.Create(tips);
			return;
		}
		if (PlayerInfo.GetInstance().IsCoinWillFull(GlobalConfigManager.FullCoinDiff))
		{
			string message = LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull");
			UIConfirmController.CreateWithText(new SystemDelegate.GoDelegate(OnRewardNext), null, message);
			return;
		}
		OnRewardNext(gameObject);
	}

	/// <summary>
	/// Only acts in convoyFinish; the request names the convoy player taken from ConvoyInfo.
	/// </summary>
	public void OnRewardNext(GameObject btnObject)
	{
		if (state_ == ConvoyState.convoyFinish)
		{
			SocketNetCommand sendCommand = new SocketNetCommand((short)21908,
				new SystemDelegate.NetDelegate(OnRewardSuccess),
				new SystemDelegate.NetDelegate(OnRewardFail));

			sendCommand.AddField("bGpId", RobManager.GetInstance().GetConvoyInfo().GetPlayer().GetUserId());
			SocketManager.GetInstance().Send(sendCommand);
		}
	}

	/// <summary>
	/// The dialog shows the cost and rate of the next inspire, both looked up by the current count,
	/// with the rate scaled by 100/1000 as in RefreshConvoyingInfo.
	/// </summary>
	public void OnInspire(GameObject inspireBtn)
	{
		if (state_ == ConvoyState.convoying)
		{
			ConvoyInfo info = RobManager.GetInstance().GetConvoyInfo();
			int currentInspireCount = info.GetInspireCount();
			int nextMoney = GlobalConfigManager.GetInspireMoney(currentInspireCount);
			int rate = GlobalConfigManager.GetInspireRate(currentInspireCount) * 100 / 1000;
			string inspireInfo = LanguageManager.GetInstance().GetText("dialog_convoy_inspire_intro");
			inspireInfo = string.Format(inspireInfo, nextMoney, rate + "%");
			UIConfirmController confirmController = UIConfirmController.CreateWithText(new SystemDelegate.GoDelegate(OnInspireConfirm), null, inspireInfo);
			confirmController.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
			confirmController.SetIsHideMaskLayer(false);
		}
	}

	/// <summary>
	/// Rechecks the money for the next inspire after the dialog is confirmed; a shortfall shows a
	/// tip and sends nothing.
	/// </summary>
	public void OnInspireConfirm(GameObject go)
	{
		ConvoyInfo info = RobManager.GetInstance().GetConvoyInfo();
		int currentInspireCount = info.GetInspireCount();
		int nextMoneyForInspire = GlobalConfigManager.GetInspireMoney(currentInspireCount);
		if (!PlayerInfo.GetInstance().IsMoneyEnough(nextMoneyForInspire))
		{
			string noMoneyTips = LanguageManager.GetInstance().GetText("basic_no_enough_money");
			WeakTipController.Create(noMoneyTips);
			return;
		}

		SocketNetCommand sendCommand = new SocketNetCommand((short)21910,
			new SystemDelegate.NetDelegate(OnInspireSuccess));
		sendCommand.AddField("bGpId", info.GetPlayer().GetUserId());
		SocketManager.GetInstance().Send(sendCommand);
	}

	/// <summary>
	/// The server's inspire count replaces the local one. Both the own-player view, which shows the
	/// inspire factor, and the intro text are then redrawn from it.
	/// </summary>
	private void OnInspireSuccess(JsonValue json)
	{
		ConvoyInfo info = RobManager.GetInstance().GetConvoyInfo();
		NetUtility.ProcessCurrency(json, true);
		info.SetInspireCount(json.Get("inspireCount").GetInt());
		RefreshMyBattleInfo();
		RefreshConvoyingInfo();
	}

	/// <summary>
	/// ResetConvoyInfo clears the finished convoy, and the next state follows from whether another
	/// convoy is permitted.
	/// </summary>
	private void OnRewardSuccess(JsonValue json)
	{
		NetUtility.ProcessCurrency(json, true);
		RobManager.GetInstance().ResetConvoyInfo();
		if (RobManager.GetInstance().IsPermitConvoy())
		{
			SetState(ConvoyState.noCandidate);
		}
		else
		{
			SetState(ConvoyState.noAvailCount);
		}
		RefreshMyBattleInfo();
	}
	
	private void OnRewardFail(JsonValue json)
	{
	}
	#endregion

	/// <summary>
	/// Shows LimitConvoyQueryTime minus the time since the last query: a limit of 60, a query at
	/// 1000 and a current time of 1015 show 45. In hasCandidate, Update switches away before the
	/// value can drop below zero.
	/// </summary>
	private void AssignCountdownTxt()
	{
		string tips = LanguageManager.GetInstance().GetText("dialog_convoy_countdown_info");
		tips = string.Format(tips, 
			(GlobalConfigManager.LimitConvoyQueryTime - (GameManager.GetInstance().GetCurrentTime() - lastQueryTime_)).ToString());
		upSide.convoyQueryTimeTxt.text = tips;
	}

	/// <summary>
	/// Remaining convoy time, clamped at zero and treated as seconds by TimeSpan, so 3725 shows
	/// 01:02:05.
	/// </summary>
	private void AssignConvoyCountdown()
	{
		ConvoyInfo info = RobManager.GetInstance().GetConvoyInfo();
		long timeDiff = info.GetEndTime() - GameManager.GetInstance().GetCurrentTime();

		if (timeDiff < 0)
		{
			timeDiff = 0;
		}
		TimeSpan time = TimeSpan.FromSeconds(timeDiff);
		string tips = LanguageManager.GetInstance().GetText("dialog_convoy_time_intro");
		upSide.stateIntroTxt.text = string.Format(tips, time.ToString());
	}

	/// <summary>
	/// Returns the inspire factor, kept in thousandths and then converted to a float. It starts at
	/// 1000 and adds one entry of ConvoyAddRatePerInspires per inspire. For example, entries 100
	/// and 200 with 3 inspires give 1000+100+200+200=1500, so 1.5, and 0 inspires give 1.0.
	/// </summary>
	private float GetAddRateForInspire(int inspireCount)
	{
		List<int> rateList = GlobalConfigManager.ConvoyAddRatePerInspires;
		int targetRate = 1000;
		for (int i = 0; i < inspireCount; ++i)
		{
			// Past the end of the list the last entry repeats, so the list must be non-empty
			// whenever inspireCount is positive.
			if (i >= rateList.Count)
			{
				targetRate += rateList[rateList.Count - 1];
			}
			else
			{
				targetRate += rateList[i];
			}
		}

		return targetRate * 1.0f / 1000f;
	}

	/// <summary>
	/// Refreshes RobManager's own-player record and shows it with the current inspire factor; runs
	/// on init, after fetches, inspires and reward collection.
	/// </summary>
	private void RefreshMyBattleInfo()
	{
		ConvoyInfo info = RobManager.GetInstance().GetConvoyInfo();
		RobPlayerInfo myRobPlayerInfo = RobManager.GetInstance().GetMyRobPlayerInfo();
		myRobPlayerInfo.RefreshMySelf();
		downSide.myView.SetIsMine(true);
		downSide.myView.SetIsRob(false);
		downSide.myView.RefreshContent(myRobPlayerInfo, GetAddRateForInspire(info.GetInspireCount()));
	}

	/// <summary>
	/// Shows the remaining convoy count from RobManager in the upper panel.
	/// </summary>
	private void RefreshConvoyTimeTxt()
	{
		upSide.remainCountTxt.text = LanguageManager.GetInstance().GetText("dialog_no_convoy_count");
		upSide.remainCountTxt.text = string.Format(LanguageManager.GetInstance().GetText(
			"dialog_convoy_remain_count"), RobManager.GetInstance().GetConvoyCount());
	}
}
