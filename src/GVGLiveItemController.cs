/*
 * Shows one match row in the live list. Init reads a match's JSON into fields and the two side
 * views: session, stage, group, attack and defend society ids, and result. It also loads the
 * stage's GVGRewardConfig. The row's buttons send requests through SocketManager: 25004 fetches a
 * replay log not yet cached in GVGManager, 25002 places a bet on one side, and 25007 claims that
 * side's reward. Costs or reward amounts from config_ are checked before sending. Successful bets
 * and claims switch the buttons and write back to GVGManager's cached list at jsonIndex_; bets
 * also call the owner's callback. The owning list calls the three Refresh*Bet methods to toggle
 * bet buttons on unfinished matches.
 */
using UnityEngine;
using MiniJson;
using System;

public class GVGLiveItemController : MonoBehaviour {

	public LanguageGVGTextPair resultLabel;
	public ImageWordsShift wordsShift;
	public LanguageGVGTextPair videoTxt;
	public GameObject videoBtnObj;
	public GameObject noSeeVideoObj;
	public GVGLiveItemView leftView;
	public GVGLiveItemView rightView;
	public LanguageGVGTextPair leftTitle;
	public LanguageGVGTextPair rightTitle;
	public GameObject resultObj;
	
	private string attackId_;
	private string defendId_;
	private bool isOver_;
	private bool isHasBet_;
	private int stage_;
	private int session_;
	/// <summary>
	/// Key for both the locally cached replay and the 25004 request.
	/// </summary>
	private long logId_;
	private GVGRewardConfig config_;
	private bool attackIsWin_;
	/// <summary>
	/// Owner's callback, called with the tapped bet button after a successful bet.
	/// </summary>
	private UIEventListener.VoidDelegate betFun_; 
	/// <summary>
	/// Position of this match in GVGManager's cached list, used when writing bet and reward state
	/// back.
	/// </summary>
	private int jsonIndex_;
	/// <summary>
	/// Prefab path passed to Resources.Load in Create.
	/// </summary>
	private static String GUI_PATH = "Society/GVGLiveItemPanel";
	/// <summary>
	/// Subtracted from cost type ids to get a MoneyType, so 100003 becomes 3.
	/// </summary>
	private static int Dec_Knapsack_Num = 100000;
	
	public void Awake() {
		// Handlers read fields that Init sets, so Init must run before any click.
		UIEventListener.Get (videoBtnObj).onClick = OnView;
		UIEventListener.Get (leftView.betBtnObj).onClick = OnAttackBet;
		UIEventListener.Get (leftView.rewarBtnObj).onClick = OnGetAttackReward;
		UIEventListener.Get (rightView.betBtnObj).onClick = OnDefendBet;
		UIEventListener.Get (rightView.rewarBtnObj).onClick = OnGetDefendReward;
	}

	/// <summary>
	/// 创建数据
	/// </summary>
	public static GVGLiveItemController Create(MiniJson.JsonValue json, GameObject parent, UIEventListener.VoidDelegate betFun, int index) {
		// Builds a row from the prefab, parents it under parent and initialises it from json.
		GameObject obj = (GameObject)GameObject.Instantiate (Resources.Load (GUI_PATH));
		NGUIUtility.SetParent (obj, parent);
		GVGLiveItemController contain = obj.GetComponent<GVGLiveItemController>();
		contain.Init (json, betFun, index);
		return contain;
	}

	/// <summary>
	/// 初始化数据
	/// @param json: 直播数据
	/// </summary>
	public void Init (MiniJson.JsonValue json, UIEventListener.VoidDelegate betFun, int index) {
		videoTxt.Refresh ();
		betFun_ = betFun;
		jsonIndex_ = index;
		session_ = json.Get ("session").GetInt ();
		leftTitle.Refresh (session_.ToString());
		// Builds an enum member name from worldGvgType; "3" gives Stage_3. Enum.Parse throws if no
		// such member exists.
		stage_ = (int)Enum.Parse(typeof(BudoStage), "Stage_" + json.Get ("worldGvgType").GetString ());
		// The stage number is formatted into a template, and the result is looked up again as a
		// text key.
		string name = LanguageManager.GetInstance ().GetText (String.Format (LanguageManager.GetInstance ().GetText (LanguageBudoKey.budu_stage.ToString ()), stage_));
		rightTitle.Refresh (name, json.Get ("groupNum").GetInt ().ToString ());
		isOver_ = json.Get ("isOver").GetBoolean ();
		// Finished matches show the result and replay button; unfinished ones show the no-video
		// placeholder instead.
		if (isOver_) {
			resultObj.SetActive(true);
			videoBtnObj.SetActive(true);
			noSeeVideoObj.SetActive(false);
		} else {
			resultObj.SetActive(false);
			noSeeVideoObj.SetActive(true);
			videoBtnObj.SetActive(false);
		}
		resultLabel.Refresh ();
		MiniJson.JsonUtility.GetBoolean (json, "hasBet", isHasBet_);
		logId_ = json.Get ("logId").GetLong ();
		MiniJson.JsonValue attackData = json.Get ("attack");
		attackId_ = attackData.Get ("societyId").GetString ();
		// True when isWin is above zero; it is passed to the battle scene as isWin_.
		attackIsWin_ = attackData.Get ("isWin").GetInt () > 0 ? true : false;
		MiniJson.JsonValue defendData = json.Get ("defend");
		defendId_ = defendData.Get ("societyId").GetString ();
		leftView.Refresh (json, "attack");
		rightView.Refresh (json, "defend");
		// Source of the bet cost list and the reward list used by the handlers below.
		config_ = GVGManager.GetInstance ().GetConfig (stage_);
		if (wordsShift != null) {
			wordsShift.Refresh ();
		}
	}

	/// <summary>
	/// 回放点击事件
	/// </summary>
	public void OnView(GameObject go) {
		// With no cached log, request it; success saves it and replays, and failure shows the
		// replay-failed tip.
		if (GVGManager.GetInstance ().LoadGVGLog (logId_.ToString ()) == null) {
			SocketNetCommand cmd = new SocketNetCommand (this, (short)25004,
			                                             new CSharpCallbackFun (new SystemDelegate.NetDelegate (OnRequestSuccess)),
			                                             new CSharpCallbackFun (new SystemDelegate.NetDelegate (OnRequestFail)));
			cmd.AddField ("logId", logId_);
			SocketManager.GetInstance ().Send (cmd);
			return;
		}
		ReplayImpl ();
	}
	
	private void OnRequestSuccess(MiniJson.JsonValue json) {
		SaveLogToLocal(json);
		ReplayImpl ();
	}
	
	
	private void SaveLogToLocal(MiniJson.JsonValue logJson) {
		// Null or JSON-null replies are not saved, so ReplayImpl finds no log and shows the
		// failure tip.
		if (logJson == null || logJson.IsNull()) {
			return;
		}
		
		GVGManager.GetInstance ().SaveGVGLog (logId_.ToString(), logJson);
	}
	
	private void ReplayImpl() {
		// 提示回放界面
		if (!GuideManager.GetInstance().IsWorking()) {
			// The replay steps page is set only when no guide is running.
			SessionManager.GetInstance().SetStepsPage(new GVGLivePage(1));
		}
		MiniJson.JsonValue gvgLogData = null;
		try
		{
			// A load exception is logged and handled like a missing log.
			gvgLogData = GVGManager.GetInstance ().LoadGVGLog (logId_.ToString ());
		}
		catch (Exception e)
		{
			//保留以下写法(json解析)
			Debug.Log("Exception"+e.ToString());
		}
		
		if (gvgLogData == null || gvgLogData.IsNull())
		{
			// 显示无法回放信息
			WeakTipController.Create (LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
			return;
		}

		
		MiniJson.JsonValue jsonObject = null;
		try{
			// The log field holds a string that is parsed into an object, then wrapped again under
			// "log" for BattleParams.
			jsonObject = MiniJson.JsonUtility.ToObjectFromJS(gvgLogData.Get("log").GetString());
		}
		catch (Exception e)
		{
			//保留以下写法(json解析)
			Debug.Log("Exception"+e.ToString());
		}
		
		if (jsonObject == null || jsonObject.IsNull())
		{
			// 显示无法回放信息
			WeakTipController.Create (LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
			return;
		}
		
		// 播放战报
		MiniJson.JsonValue jsonValue = MiniJson.JsonValue.Object ();
		jsonValue.Add ("log", jsonObject);
		BattleParams param = new BattleParams(BattleSourceType.gvgLog, jsonValue);
		param.isVideo_ = true;
		param.isWin_ = attackIsWin_;
		BattlePlayerScene battleScene = BattlePlayerScene.Create (param);
		HTSceneManager.GetInstance ().LoadScene (battleScene);
	}
	
	private void OnRequestFail(MiniJson.JsonValue json) {
		WeakTipController.Create (LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
	}

	public void OnAttackBet(GameObject go) {
		MiniJson.JsonValue costJLB = config_.GetCostInfo ();
		// When a cost exists, a confirm dialog shows the formatted cost and calls OnConfirmAttack
		// on confirm; otherwise the bet is confirmed at once.
		if (costJLB != null && !costJLB.IsNull ()) {
			string buyHtmlStr = ShowCostBetInfo(costJLB);
			ConfirmDlg dlg = ConfirmDlg.CreateHtmlConfirm (OnConfirmAttack, null, buyHtmlStr, true);
			dlg.SetIsHideMaskLayer (false);
		} else {
			OnConfirmAttack(gameObject);
		}
	}

	private void OnConfirmAttack(GameObject go) {
		// Cost is read again at confirm time. Both currency checks pass when there is no cost.
		MiniJson.JsonValue confirmJLB = config_.GetCostInfo ();
		if (!IsEnoughCoin (confirmJLB)) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText("basic_no_coin"));
			return;
		}
		if (!IsEnoughPirateCoin (confirmJLB)) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_exchange_no_enough_pirate_coin.ToString()));
			return;			
		}
		SocketNetCommand cmd = new SocketNetCommand (this, (short)25002,
		                                             new CSharpCallbackFun (new SystemDelegate.NetDelegate (AttackBetSuccess)),
		                                             new CSharpCallbackFun (new SystemDelegate.NetDelegate (BetRequestFailed)));
		// The request carries the user id, stage_ and the chosen society id; the defend path
		// differs only in the id and success callback.
		cmd.AddField ("gpId", PlayerInfo.GetInstance ().GetUserId ());
		cmd.AddField ("worldGvgCount", stage_);
		cmd.AddField ("betSocietyId", attackId_);
		
		SocketManager.GetInstance ().Send (cmd);
	}

	public void OnDefendBet(GameObject go) {
		MiniJson.JsonValue costJLB = config_.GetCostInfo ();
		if (costJLB != null && !costJLB.IsNull ()) {
			string buyHtmlStr = ShowCostBetInfo(costJLB);
			ConfirmDlg dlg = ConfirmDlg.CreateHtmlConfirm (OnConfirmDefend, null, buyHtmlStr, true);
			dlg.SetIsHideMaskLayer (false);
		} else {
			OnConfirmDefend(gameObject);
		}
	}

	private void OnConfirmDefend(GameObject go) {
		MiniJson.JsonValue confirmJLB = config_.GetCostInfo ();
		if (!IsEnoughCoin (confirmJLB)) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText("basic_no_coin"));
			return;
		}
		if (!IsEnoughPirateCoin (confirmJLB)) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_no_enough_pirate_coin.ToString()));
			return;			
		}
		
		SocketNetCommand cmd = new SocketNetCommand (this, (short)25002,
		                                             new CSharpCallbackFun (new SystemDelegate.NetDelegate (DefendBetSuccess)),
		                                             new CSharpCallbackFun (new SystemDelegate.NetDelegate (BetRequestFailed)));
		cmd.AddField ("gpId", PlayerInfo.GetInstance ().GetUserId ());
		cmd.AddField ("worldGvgCount", stage_);
		cmd.AddField ("betSocietyId", defendId_);
		
		SocketManager.GetInstance ().Send (cmd);
	}

	private void AttackBetSuccess(MiniJson.JsonValue jsonData) {
		//refresh 调refresh方法
		if (betFun_ != null) {
			betFun_(leftView.betBtnObj);
		}
		//弹出获得的奖励
		NetUtility.ProcessCurrency (jsonData, true);
		leftView.betBtnObj.SetActive (false);
		rightView.betBtnObj.SetActive (false);
		leftView.hasBetBtnObj.SetActive (true);
		// Writes 1 for attack (2 for defend) into the cached entry, so a rebuilt list keeps the
		// bet state.
		GVGManager.GetInstance ().ChangeBetLiveJson (jsonIndex_, 1);
	}
	
	private void DefendBetSuccess(MiniJson.JsonValue jsonData) {
		//refresh 调refresh方法
		if (betFun_ != null) {
			betFun_(rightView.betBtnObj);
		}
		//弹出获得的奖励
		NetUtility.ProcessCurrency (jsonData, true);
		rightView.betBtnObj.SetActive (false);
		leftView.betBtnObj.SetActive (false);
		rightView.hasBetBtnObj.SetActive (true);
		GVGManager.GetInstance ().ChangeBetLiveJson (jsonIndex_, 2);
	}

	private void BetRequestFailed(MiniJson.JsonValue jsonData) {
		// Each listed status shows its own tip; other codes show nothing.
		int statusCode = NetUtility.GetStatusCode (jsonData);
		if (statusCode == 3906) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_no_rank_not_bet.ToString()));
		}
		if (statusCode == 3907) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_no_time_not_bet.ToString()));
		}
		if (statusCode == 3908) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_no_in_rank_not_bet.ToString()));
		}
		if (statusCode == 3708) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_no_enough_pirate_coin.ToString()));
		}
		if (statusCode == 3909) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_has_bet.ToString()));
		}
	}

	public void OnGetAttackReward(GameObject go) {
		MiniJson.JsonValue itemJLB = config_.GetJsonRewardInfo ();
		// A reward that would fill coins is blocked outright if coins are already full, otherwise
		// confirmed through a dialog first.
		bool isFull = IsFullCoin (itemJLB);
		if (isFull && PlayerInfo.GetInstance ().IsCoinFull ()) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
			return;
		}
		
		if (isFull) {
			ConfirmDlg dlg = ConfirmDlg.CreateConfirm (RequestGetAttackReward, null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"), true);
			dlg.SetIsHideMaskLayer (false);
			return;
		}
		// A different session shows the overdue tip, but the request is still sent.
		if(session_ != GVGManager.GetInstance().GetCurrentSession()){
			WeakTipController.Create (LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_reward_has_overdue.ToString()));
		}
		RequestGetAttackReward (go);
	}
	
	private void RequestGetAttackReward(GameObject go) {
		SocketNetCommand cmd = new SocketNetCommand (this, (short)25007,
		                                             new CSharpCallbackFun (new SystemDelegate.NetDelegate (AttackRewardSuccess)),
		                                             new CSharpCallbackFun (new SystemDelegate.NetDelegate (RewardRequestFailed)));
		cmd.AddField ("gpId", PlayerInfo.GetInstance ().GetUserId ());
		cmd.AddField ("worldGvgCount", stage_);
		cmd.AddField ("betSocietyId", attackId_);
		
		SocketManager.GetInstance ().Send (cmd);
	}

	public void OnGetDefendReward(GameObject go) {
		MiniJson.JsonValue itemJLB = config_.GetJsonRewardInfo ();
		// Same coin checks as the attack side, without the session comparison.
		bool isFull = IsFullCoin (itemJLB);
		if (isFull && PlayerInfo.GetInstance ().IsCoinFull ()) {
			WeakTipController.Create (LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
			return;
		}
		
		if (isFull) {
			ConfirmDlg dlg = ConfirmDlg.CreateConfirm (RequestGetDefendReward, null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"), true);
			dlg.SetIsHideMaskLayer (false);
			return;
		}
		RequestGetDefendReward (go);
	}

	private void RequestGetDefendReward(GameObject go) {
		SocketNetCommand cmd = new SocketNetCommand (this, (short)25007,
		                                             new CSharpCallbackFun (new SystemDelegate.NetDelegate (DefendRewardSuccess)),
		                                             new CSharpCallbackFun (new SystemDelegate.NetDelegate (RewardRequestFailed)));
		cmd.AddField ("gpId", PlayerInfo.GetInstance ().GetUserId ());
		cmd.AddField ("worldGvgCount", stage_);
		cmd.AddField ("betSocietyId", defendId_);
		
		SocketManager.GetInstance ().Send (cmd);
	}

	private void AttackRewardSuccess(MiniJson.JsonValue jsonData) {
		//弹出获得的奖励
		NetUtility.ProcessCurrency (jsonData, true);
		// Swaps the claim button for the claimed marker; ChangeRewardLiveJson writes 1 for attack
		// and 2 for defend.
		leftView.rewarBtnObj.SetActive (false);
		leftView.hasGetBtnObj.SetActive (true);
		GVGManager.GetInstance ().ChangeRewardLiveJson (jsonIndex_, 1);
	}
	
	private void DefendRewardSuccess(MiniJson.JsonValue jsonData) {
		//弹出获得的奖励
		NetUtility.ProcessCurrency (jsonData, true);
		rightView.rewarBtnObj.SetActive (false);
		rightView.hasGetBtnObj.SetActive (true);
		GVGManager.GetInstance ().ChangeRewardLiveJson (jsonIndex_, 2);
	}

	private void RewardRequestFailed(MiniJson.JsonValue jsonData) {
		int statusCode = NetUtility.GetStatusCode (jsonData);
		// Only the listed reward statuses show a tip.
		if (statusCode == 3910) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_no_rank_no_reward.ToString()));
		}
		if (statusCode == 3911) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_no_in_rank_no_reward.ToString()));
		}
		if (statusCode == 3912) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_has_get_reward_net.ToString()));
		}
		if (statusCode == 3914) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_bet_failed_no_reward.ToString()));
		}
	}

	private bool IsFullCoin(MiniJson.JsonValue json) {
		// Returns true at the first type-100001 entry with a positive num that PlayerInfo reports
		// would fill coins; an empty list gives false.
		for (int i = 0; i < json.GetLength(); i++) {
			if (json.Get (i).Get ("type").GetInt () == 100001) {
				int num = json.Get (i).Get ("num").GetInt ();
				if (num > 0 && PlayerInfo.GetInstance ().IsCoinWillFull (num)) {
					return true;
				}
			}
		}
		return false;
	}
	//刷新 新增方法
	private bool IsEnoughCoin(MiniJson.JsonValue json) {
		// No cost list counts as enough. Otherwise any type-100001 entry above GetCoin fails; num
		// 500 against 300 returns false.
		if (json == null || json.IsNull ()) {
			return true;
		}
		for (int i = 0; i < json.GetLength(); i++) {
			if (json.Get (i).Get ("type").GetInt () == 100001) {
				int num = json.Get (i).Get ("num").GetInt ();
				if (num > PlayerInfo.GetInstance().GetCoin ()) {
					return false;
				}
			}
		}
		return true;
	}
	//刷新 新增方法
	private bool IsEnoughPirateCoin(MiniJson.JsonValue json) {
		// Same check for type-100016 entries against GetPirateCoin.
		if (json == null || json.IsNull ()) {
			return true;
		}
		for (int i = 0; i < json.GetLength(); i++) {
			if (json.Get (i).Get ("type").GetInt () == 100016) {
				int num = json.Get (i).Get ("num").GetInt ();
				if (num > PlayerInfo.GetInstance().GetPirateCoin ()) {
					return false;
				}
			}
		}
		return true;
	}
	//刷新 新增方法
	public string ShowCostBetInfo (MiniJson.JsonValue json) {
		// Picks the one-, two- or three-cost template by list length; any other length returns
		// null. Each amount goes through CutDownNum and is paired with an icon key.
		if (json.GetLength () == 1) {
			int type = json.Get (0).Get ("type").GetInt ();
			// Type 100016 maps to MoneyType 4; any other type has Dec_Knapsack_Num subtracted, so
			// 100002 becomes 2.
			if (type != 100016) {
				type -= Dec_Knapsack_Num;
			}else {
				type = 4;
			}
			int num = json.Get (0).Get ("num").GetInt ();
			//new
			string buyHtmlStr = LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_bet_cost_one.ToString());
			Debug.Log("buyHtmlStr1: " + buyHtmlStr);
			buyHtmlStr = string.Format(buyHtmlStr, CurrencyUtility.CutDownNum(num), MoneyTypeHelper.GetCurrencyIconKey((MoneyType)type));
			Debug.Log("buyHtmlStr1: " + buyHtmlStr);
			return buyHtmlStr;
		}else if (json.GetLength () == 2) {
			int type1 = json.Get (0).Get ("type").GetInt ();
			if (type1 != 100016) {
				type1 -= Dec_Knapsack_Num;
			}else {
				type1 = 4;
			}
			int num1 = json.Get (0).Get ("num").GetInt ();
			int type2 = json.Get (1).Get ("type").GetInt ();
			if (type2 != 100016) {
				type2 -= Dec_Knapsack_Num;
			}else {
				type2 = 4;
			}
			int num2 = json.Get (1).Get ("num").GetInt ();
			//new
			string buyHtmlStr = LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_bet_cost_two.ToString());
			Debug.Log("buyHtmlStr2: " + buyHtmlStr);
			buyHtmlStr = string.Format(buyHtmlStr, CurrencyUtility.CutDownNum(num1), MoneyTypeHelper.GetCurrencyIconKey((MoneyType)type1), CurrencyUtility.CutDownNum(num2), MoneyTypeHelper.GetCurrencyIconKey((MoneyType)type2));
			Debug.Log("buyHtmlStr2: " + buyHtmlStr);
			return buyHtmlStr;
		}else if (json.GetLength () == 3) {
			int type1 = json.Get (0).Get ("type").GetInt ();
			if (type1 != 100016) {
				type1 -= Dec_Knapsack_Num;
			}else {
				type1 = 4;
			}
			int num1 = json.Get (0).Get ("num").GetInt ();
			int type2 = json.Get (1).Get ("type").GetInt ();
			if (type2 != 100016) {
				type2 -= Dec_Knapsack_Num;
			}else {
				type2 = 4;
			}
			int num2 = json.Get (1).Get ("num").GetInt ();
			int type3 = json.Get (2).Get ("type").GetInt ();
			if (type3 != 100016) {
				type3 -= Dec_Knapsack_Num;
			}else {
				type3 = 4;
			}
			int num3 = json.Get (2).Get ("num").GetInt ();
			//new
			string buyHtmlStr = LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_bet_cost_three.ToString());
			Debug.Log("buyHtmlStr3: " + buyHtmlStr);
			buyHtmlStr = string.Format(buyHtmlStr, CurrencyUtility.CutDownNum(num1), MoneyTypeHelper.GetCurrencyIconKey((MoneyType)type1),
			                           CurrencyUtility.CutDownNum(num2), MoneyTypeHelper.GetCurrencyIconKey((MoneyType)type2),
			                           CurrencyUtility.CutDownNum(num3), MoneyTypeHelper.GetCurrencyIconKey((MoneyType)type3));
			Debug.Log("buyHtmlStr3: " + buyHtmlStr);
			return buyHtmlStr;
		}
		return null;
	}

	public void End() {
		// Detaching first keeps this row out of the scroller's child enumeration for the rest of
		// the frame, since Destroy is deferred.
		transform.parent = null;
		GameObject.Destroy (this.gameObject);
	}

	public bool IsOverGame() {
		return isOver_;
	}

	public void RefreshBeginBet() {
		// For unfinished matches, shows both bet buttons, then hides both if either side already
		// shows its has-bet marker.
		if (!IsOverGame()){
			leftView.betBtnObj.SetActive(true);
			rightView.betBtnObj.SetActive(true);
			if (leftView.hasBetBtnObj.activeSelf || rightView.hasBetBtnObj.activeSelf) {
				leftView.betBtnObj.SetActive(false);
				rightView.betBtnObj.SetActive(false);
			}
		}
	}

	public void RefreshEndBet() {
		// Hides both bet buttons on unfinished matches when betting closes.
		if (!IsOverGame()){
			if (leftView.betBtnObj.activeSelf || rightView.betBtnObj.activeSelf) {
				leftView.betBtnObj.SetActive(false);
				rightView.betBtnObj.SetActive(false);
			}
		}
	}
	
	public void RefreshEndBetElse() {
		// Called every frame while betting is open; restores both buttons unless a has-bet marker
		// is showing.
		if (!IsOverGame()){
			if (!leftView.betBtnObj.activeSelf || !rightView.betBtnObj.activeSelf) {
				rightView.betBtnObj.SetActive(true);
				leftView.betBtnObj.SetActive(true);
			}
			if (leftView.hasBetBtnObj.activeSelf || rightView.hasBetBtnObj.activeSelf) {
				leftView.betBtnObj.SetActive(false);
				rightView.betBtnObj.SetActive(false);
			}
		}
	}
}
