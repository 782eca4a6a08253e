/*
 * Builds and runs one row of a live match list, together with the per-side view class below it.
 * Create instantiates the prefab and Init reads the match JSON into fields, giving each
 * LiveListItemView its own side to draw. The button handlers then use those fields for bet, reward
 * and replay requests. Bet and reward handlers check config_'s cost or reward list, may show a
 * confirm dialog, then send a socket command. Its success callback toggles buttons and tells
 * BudoManager about the change by list index. The Refresh*Bet methods let the owning list flip bet
 * buttons on unfinished rows.
 */
using UnityEngine;

public class LiveListItemController : MonoBehaviour {
	/// <summary>
	/// Resources path of the row prefab that Create loads.
	/// </summary>
	private static string GUI_PATH = "Budo/LiveListItem";

	public LanguageBudoTextPair resultLabel;
	public LanguageBudoTextPair videoTxt;
	public GameObject videoBtnObj;
	public GameObject noSeeVideoObj;
	public ImageWordsShift wordsShift;

	/// <summary>
	/// Each side's player id from the match JSON. It is sent as betGpId in both the bet and the
	/// reward requests for that side.
	/// </summary>
	private string attackId_;
	private string defendId_;
	private bool isOver_;
	private bool isHasBet_;
	/// <summary>
	/// Numeric BudoStage value parsed in Init. It selects the reward config and is sent as
	/// budoCount in every request.
	/// </summary>
	private int stage_;
	private int session_;
	/// <summary>
	/// Keys both the locally saved battle log and the server record request in OnView.
	/// </summary>
	private long logId_;
	/// <summary>
	/// Supplies CostInfo for betting and RewardInfo for the coin-capacity check. It stays null
	/// until Init has run.
	/// </summary>
	private BudoRewardConfig config_;
	/// <summary>
	/// Passed to the replay as isWin_ so playback knows the attacker's result.
	/// </summary>
	private bool attackIsWin_;

	public LiveListItemView leftView;
	public LiveListItemView rightView;
	public LanguageBudoTextPair leftTitle;
	public LanguageBudoTextPair rightTitle;

	private static string LOSE_FORMAT = "[686868]Lose•[-]{0}";
	private static string WIN_FORMAT = "[e98e3a]Win•[-]{0}";
	/// <summary>
	/// Subtracted from currency item types in ShowCostBetInfo to get a MoneyType value. For
	/// example, a type of 100001 becomes 1.
	/// </summary>
	private static int Dec_Knapsack_Num = 100000;

	/// <summary>
	/// Owner callback, invoked after a successful bet with the bet button of the side that was
	/// chosen.
	/// </summary>
	private UIEventListener.VoidDelegate betFun_;
	/// <summary>
	/// This row's position in BudoManager's live-list JSON, used to write back bet and reward
	/// state.
	/// </summary>
	private int jsonIndex_;
	
	/// <summary>
	/// Both views' buttons are routed to separate handlers here, so each handler knows its side
	/// without inspecting the clicked object.
	/// </summary>
	public void Awake() {
		UIEventListener.Get(videoBtnObj).onClick = OnView;
		UIEventListener.Get(leftView.betBtnObj).onClick = OnAttackBet;
		UIEventListener.Get(leftView.rewarBtnObj).onClick = OnGetAttackReward;
		UIEventListener.Get(rightView.betBtnObj).onClick = OnDefendBet;
		UIEventListener.Get(rightView.rewarBtnObj).onClick = OnGetDefendReward;
	}
	
	/// <summary>
	/// The prefab must carry a LiveListItemController. Otherwise GetComponent returns null and the
	/// Init call throws.
	/// </summary>
	public static LiveListItemController Create(MiniJson.JsonValue json, GameObject parent,UIEventListener.VoidDelegate betFun, int  index) {
		GameObject go = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		NGUIUtility.SetParent(go, parent);
		var result = go.GetComponent<LiveListItemController>();

		result.Init(json,betFun,index);

		return result;
	}

	public void Init(MiniJson.JsonValue json,  UIEventListener.VoidDelegate betFun, int index){
		videoTxt.Refresh();

		betFun_ = betFun;
		jsonIndex_ = index;
		session_ = json.Get("session").GetInt();
		leftTitle.Refresh(session_.ToString());

		// budoType "X" must match a BudoStage member named Stage_X, otherwise Enum.Parse throws
		// and the row is left half initialised.
		stage_ = (int)System.Enum.Parse(typeof(BudoStage),"Stage_"+json.Get("budoType").GetString());
		// The stage text is looked up, formatted with the stage number, and the formatted result
		// is used as a key for a second lookup.
		string groupName = LanguageManager.GetInstance().GetText(string.Format( LanguageManager.GetInstance().GetText(LanguageBudoKey.budu_stage.ToString()),stage_));
		rightTitle.Refresh(groupName,json.Get("groupNum").GetInt().ToString());

		isOver_ = json.Get("isOver").GetBoolean();
		// Finished matches show the result label and the replay button. Unfinished ones show the
		// no-video marker instead.
		if(isOver_){
			resultLabel.Refresh();
			resultLabel.Active(true);

			videoBtnObj.SetActive(true);
			noSeeVideoObj.SetActive(false);
		}else{
			resultLabel.Refresh();
			resultLabel.Active(false);

			noSeeVideoObj.SetActive(true);
			videoBtnObj.SetActive(false);
		}
		MiniJson.JsonUtility.GetBoolean(json, "hasBet", isHasBet_);
		logId_ = json.Get("logId").GetLong();

		var attack = json.Get("attack");
		attackId_ = attack.Get("gpId").GetString();
		// Any isWin value greater than zero counts as an attacker win.
		attackIsWin_ = (attack.Get("isWin").GetInt() > 0) ? true : false;
		var defend = json.Get("defend");
		defendId_ = defend.Get("gpId").GetString();
		
		// Each view picks its own side's sub-object by this type string and sets its bet and
		// reward buttons from the same JSON.
		leftView.Refresh(json, "attack");
		rightView.Refresh(json, "defend");

		// The config lookup always uses 1 as its first argument, paired with this match's stage.
		config_ = BudoManager.GetInstance().GetConfig(1, stage_);
		if(wordsShift != null){
			wordsShift.Refresh();
		}
	}

	public void OnView(GameObject go) {

		// A stored log is replayed straight away. Only a missing one triggers the server request,
		// whose success saves the log and then replays it.
		if (BudoManager.GetInstance().LoadBudoLog(logId_.ToString()) == null)
		{
			SocketNetCommand cmd = new SocketNetCommand(this, (short)MessageType.CS_BUDO_RECORD, new CSharpCallbackFun(OnRequestSuccess), new CSharpCallbackFun(OnRequestFail));
			cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
			cmd.AddField("logId", logId_);
			SocketManager.GetInstance().Send(cmd);
			return;
		}
		ReplayImpl();
	}

	private void OnRequestSuccess(MiniJson.JsonValue json)
	{
		this.SaveLogToLocal(json);
		ReplayImpl();
	}

	private void SaveLogToLocal(MiniJson.JsonValue logJson)
	{
		// A null or JSON-null response is not saved, so the following ReplayImpl finds no log and
		// shows the failure tip.
		if (logJson == null || logJson.IsNull()) return;
		BudoManager.GetInstance().SaveBudoLog(logId_.ToString(), logJson);
	}

	private void ReplayImpl()
	{

		// While a guide is running, the return page is left untouched.
		if (!GuideManager.GetInstance().IsWorking())
		{
			SessionManager.GetInstance().SetStepsPage(new BudoLivePage(2));
		}

		//log 格式与其他战报不一致
		MiniJson.JsonValue log = null;
		// Exceptions from loading or parsing leave the value null, so they end in the same failure
		// tip as a missing log.
		try
		{
			log = BudoManager.GetInstance().LoadBudoLog(logId_.ToString());
		}
		catch (System.Exception e)
		{

		}

		if (log == null || log.IsNull())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
			return;
		}

		MiniJson.JsonValue json = null;
		try
		{
			// The stored record holds the battle as a JSON string under "log", which is parsed
			// here into an object.
			json = MiniJson.JsonUtility.ToObjectFromJS(log.Get("log").GetString());
		}
		catch (System.Exception e)
		{
		}

		if (json == null || json.IsNull())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
			return;
		}

		// The parsed object is wrapped again under "log", so BattleParams receives an object
		// rather than the raw string.
		MiniJson.JsonValue wrapJson = MiniJson.JsonValue.Object();
		wrapJson.Add("log", json);

		BattleParams param = new BattleParams (BattleSourceType.budoMyGameLog,wrapJson);
		param.isVideo_ = true;
		param.isWin_ = attackIsWin_;
		var scene = BattlePlayerScene.Create(param);
		HTSceneManager.GetInstance().LoadScene(scene);
	}

	private void OnRequestFail(MiniJson.JsonValue json)
	{
		WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
	}

	//请求押注
	public void OnAttackBet(GameObject go) {
		// Without cost info the bet is sent at once. Otherwise the coin check runs first, then the
		// type-100016 check, each stopping with its own tip. When both pass, a confirm dialog
		// shows the cost and sends the bet on confirm.
		MiniJson.JsonValue costInfo = config_.CostInfo;
		if(costInfo != null && ! costInfo.IsNull()){
			//判断货币
			if(!IsEnoughCoin(costInfo)){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
				return;
			}
			if(!IsEnoughPirateCoin(costInfo)){
				WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_exchange_no_enough_pirate_coin.ToString()));
				return;
			}
			// Only reachable when both checks above passed, so this branch always runs when
			// costInfo is present.
			if(IsEnoughCoin(costInfo) && IsEnoughPirateCoin(costInfo)){
				string str = ShowCostBetInfo(costInfo);
				var dlg = ConfirmDlg.CreateHtmlConfirm(OnConfirmAttack, null, str, true);
				dlg.SetIsHideMaskLayer(false);
				return;
			}
		
		}else{
			OnConfirmAttack(base.gameObject);
		}
	
	}
	
	/// <summary>
	/// Sends the bet on the attacker. The outcome is handled by AttackBetSuccess or
	/// BetRequestFailed.
	/// </summary>
	private void OnConfirmAttack(GameObject go) {
	
		SocketNetCommand cmd = new SocketNetCommand(this, (short)MessageType.CS_BUDO_BET, new CSharpCallbackFun(AttackBetSuccess), new CSharpCallbackFun(BetRequestFailed));
		cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		cmd.AddField("budoCount", stage_);
		cmd.AddField("betGpId", attackId_);
		SocketManager.GetInstance().Send(cmd);
	}
	
	/// <summary>
	/// Same flow as OnAttackBet, but the confirm leads to a bet on the defender.
	/// </summary>
	public void OnDefendBet(GameObject go) {
		MiniJson.JsonValue costInfo = config_.CostInfo;
		if(costInfo != null && ! costInfo.IsNull()){
			//判断货币
			if(!IsEnoughCoin(costInfo)){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
				return;
			}
			if(!IsEnoughPirateCoin(costInfo)){
				WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_exchange_no_enough_pirate_coin.ToString()));
				return;
			}
			if(IsEnoughCoin(costInfo) && IsEnoughPirateCoin(costInfo)){
				string str = ShowCostBetInfo(costInfo);
				var dlg = ConfirmDlg.CreateHtmlConfirm(OnConfirmDefend, null, str, true);
				dlg.SetIsHideMaskLayer(false);
				return ;
			}
		
		}else{
			OnConfirmDefend(base.gameObject);
		}
	}
	
	private void OnConfirmDefend(GameObject go) {
	
		SocketNetCommand cmd = new SocketNetCommand(this, (short)MessageType.CS_BUDO_BET, new CSharpCallbackFun(DefendBetSuccess), new CSharpCallbackFun(BetRequestFailed));
		cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		cmd.AddField("budoCount", stage_);
		cmd.AddField("betGpId", defendId_);
		SocketManager.GetInstance().Send(cmd);
	}
	
	/// <summary>
	/// The owner is notified first, then currency is applied. Both bet buttons are hidden because a
	/// match takes one bet, and only the chosen side shows its has-bet marker.
	/// </summary>
	private void AttackBetSuccess(MiniJson.JsonValue jsonData) {

		if(betFun_ != null){
			betFun_(leftView.betBtnObj);
		}
		NetUtility.ProcessCurrency(jsonData, true);
		leftView.betBtnObj.SetActive(false);
		rightView.betBtnObj.SetActive(false);
		leftView.hasBetBtnObj.SetActive(true);
		// The stored bet side is 1 for the attacker; DefendBetSuccess stores 2.
		BudoManager.GetInstance().ChangeBetLiveJson(jsonIndex_,1);
	}

	private void DefendBetSuccess(MiniJson.JsonValue jsonData) {
		if(betFun_ != null){
			betFun_(rightView.betBtnObj);
		}
		NetUtility.ProcessCurrency(jsonData, true);
		rightView.betBtnObj.SetActive(false);
		leftView.betBtnObj.SetActive(false);
		rightView.hasBetBtnObj.SetActive(true);
		BudoManager.GetInstance().ChangeBetLiveJson(jsonIndex_,2);
	}

	/// <summary>
	/// Only the five listed status codes show a tip; any other failure code is ignored without
	/// feedback.
	/// </summary>
	private void BetRequestFailed(MiniJson.JsonValue jsonData) {
		int statusCode = NetUtility.GetStatusCode(jsonData);

		if (statusCode == 3709){
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_not_bet_time.ToString()));
		}
		if (statusCode == 3713){
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_not_bet_rank.ToString()));
		}
		if (statusCode == 3714){
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_not_bet_player.ToString()));
		}
		if (statusCode == 3708){
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_no_enough_pirate_coin.ToString()));
		}
		if (statusCode == 3710){
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_has_bet.ToString()));
		}
	}

	//请求奖励
	public void OnGetAttackReward(GameObject go) {
	
		// If the reward coin would fill the wallet and it is already full, only a tip appears and
		// nothing is sent. If it would only become full, a confirm dialog gates the request.
		// Otherwise the request goes out directly.
		MiniJson.JsonValue json = config_.RewardInfo;
		bool isFull = IsFullCoin(json);
	
		if (isFull && PlayerInfo.GetInstance().IsCoinFull()){
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
		}else if(isFull){
			var dlg = ConfirmDlg.CreateConfirm(RequestGetAttackReward,null,
			                                   LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"),true);
			dlg.SetIsHideMaskLayer(false);
		}else{
			RequestGetAttackReward(go);
		}
	}
	
	/// <summary>
	/// The reward request also carries session_, unlike the bet request.
	/// </summary>
	private void RequestGetAttackReward(GameObject go) {
	
		SocketNetCommand cmd = new SocketNetCommand(this, (short)MessageType.CS_BUDO_AWARD, new CSharpCallbackFun(AttackRewardSuccess), new CSharpCallbackFun(RewardRequestFailed));
		cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		cmd.AddField("budoCount", stage_);
		cmd.AddField("session", session_);
		cmd.AddField("betGpId", attackId_);
		SocketManager.GetInstance().Send(cmd);
	}
	
	public void OnGetDefendReward(GameObject go) {
	
		MiniJson.JsonValue json = config_.RewardInfo;
		bool isFull = IsFullCoin(json);
	
		if (isFull && PlayerInfo.GetInstance().IsCoinFull()){
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
		}else if(isFull){
			var dlg = ConfirmDlg.CreateConfirm(RequestGetDefendReward, null,
			                                   LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull") , true);
			dlg.SetIsHideMaskLayer(false);
		}else{
			RequestGetDefendReward(go);
		}
	}
	
	private void RequestGetDefendReward(GameObject go) {
	
		SocketNetCommand cmd = new SocketNetCommand(this, (short)MessageType.CS_BUDO_AWARD, new CSharpCallbackFun(DefendRewardSuccess), new CSharpCallbackFun(RewardRequestFailed));
		cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		cmd.AddField("budoCount", stage_);
		cmd.AddField("session", session_);
		cmd.AddField("betGpId", defendId_);
		SocketManager.GetInstance().Send(cmd);
	}
	
	/// <summary>
	/// Applies currency, swaps the claim button for the claimed marker and records side 1 as
	/// claimed at jsonIndex_.
	/// </summary>
	private void AttackRewardSuccess(MiniJson.JsonValue jsonData) {
		NetUtility.ProcessCurrency(jsonData, true);
		leftView.rewarBtnObj.SetActive(false);
		leftView.hasGetBtnObj.SetActive(true);
		BudoManager.GetInstance().ChangeRewardLiveJson(jsonIndex_,1);

	}

	private void DefendRewardSuccess(MiniJson.JsonValue jsonData) {
		NetUtility.ProcessCurrency(jsonData, true);
		rightView.rewarBtnObj.SetActive(false);
		rightView.hasGetBtnObj.SetActive(true);
		BudoManager.GetInstance().ChangeRewardLiveJson(jsonIndex_,2);
	}

	/// <summary>
	/// Only the four listed codes show a tip; other failures stay silent.
	/// </summary>
	private void RewardRequestFailed(MiniJson.JsonValue jsonData) {

		int statusCode = NetUtility.GetStatusCode(jsonData);
		if (statusCode == 3712){
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_has_get_reward.ToString()));
		}
		if (statusCode == 3711){
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_no_bet_no_reward.ToString()));
		}
		if (statusCode == 3715){
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_not_get_reward_rank.ToString()));
		}
		if (statusCode == 3716){
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_not_get_reward_player.ToString()));
		}

	}

	/// <summary>
	/// Returns true at the first type-100001 entry with a positive num that PlayerInfo reports
	/// would fill the coin balance. An empty list, or a list with no such entry, gives false.
	/// </summary>
	private bool IsFullCoin(MiniJson.JsonValue json){
		
		for(int i=0;i<json.GetLength();i++){
			if(json.Get(i).Get("type").GetInt() == 100001){
				int num = json.Get(i).Get("num").GetInt();
				if(num > 0 && PlayerInfo.GetInstance().IsCoinWillFull(num)){
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Fails if any type-100001 entry costs more than the current coin balance; equal amounts pass.
	/// For example, a cost of 500 against 300 coins gives false. A list with no such entry gives
	/// true.
	/// </summary>
	private bool IsEnoughCoin(MiniJson.JsonValue json){
		
		for(int i=0;i<json.GetLength();i++){
			if(json.Get(i).Get("type").GetInt() == 100001){
				int num = json.Get(i).Get("num").GetInt();
				if(num > PlayerInfo.GetInstance().GetCoin()){
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Same rule as IsEnoughCoin, but for type-100016 entries against the pirate coin balance.
	/// </summary>
	private bool IsEnoughPirateCoin(MiniJson.JsonValue json){
		for(int i=0;i<json.GetLength();i++){
			if(json.Get(i).Get("type").GetInt() == 100016){
				int num = json.Get(i).Get("num").GetInt();
				if(num > PlayerInfo.GetInstance().GetPirateCoin()){
					return false; 
				}
			}
		}
		return true;
	}
	/// <summary>
	/// Handles one to three cost entries. Each type is mapped to a MoneyType, with 100016 becoming
	/// 4 and any other type reduced by Dec_Knapsack_Num. Each amount and icon pair then fills the
	/// localized template for that count. Any other count returns null.
	/// </summary>
	public string ShowCostBetInfo(MiniJson.JsonValue json){
	
		if(json.GetLength() == 1){
			int moneyType1 = json.Get(0).Get("type").GetInt();
			if(moneyType1 != 100016){
				moneyType1 = moneyType1 - Dec_Knapsack_Num;
			}else{
				moneyType1 = 4;
			}
			int num1 = json.Get(0).Get("num").GetInt();
			string buyHtmlStr1 = LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_bet_cost_one.ToString());
			Debug.Log("buyHtmlStr1: " + "" + buyHtmlStr1);
			buyHtmlStr1 = string.Format(buyHtmlStr1, CurrencyUtility.CutDownNum(num1),MoneyTypeHelper.GetCurrencyIconKey((MoneyType)moneyType1));
			Debug.Log("buyHtmlStr1: " + "" + buyHtmlStr1);

			return buyHtmlStr1;
		}else if(json.GetLength() == 2){
			int moneyType1 = json.Get(0).Get("type").GetInt();
			if(moneyType1 != 100016){
				moneyType1 = moneyType1 - Dec_Knapsack_Num;
			}else{
				moneyType1 = 4;
			}
			int num1 = json.Get(0).Get("num").GetInt();
			int moneyType2 = json.Get(1).Get("type").GetInt();
			if(moneyType2 != 100016){
				moneyType2 = moneyType2 - Dec_Knapsack_Num;
			}else{
				moneyType2 = 4;
			}
			int num2 = json.Get(1).Get("num").GetInt();
			string buyHtmlStr2 = LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_bet_cost_two.ToString());
			Debug.Log("buyHtmlStr2: " + "" + buyHtmlStr2);
			buyHtmlStr2 = string.Format(buyHtmlStr2, CurrencyUtility.CutDownNum(num1),MoneyTypeHelper.GetCurrencyIconKey((MoneyType)moneyType1),CurrencyUtility.CutDownNum(num2),MoneyTypeHelper.GetCurrencyIconKey((MoneyType)moneyType2));
			Debug.Log("buyHtmlStr2: " + "" + buyHtmlStr2);

			return buyHtmlStr2;
		}else if(json.GetLength() == 3){
			int moneyType1 = json.Get(0).Get("type").GetInt();
			if(moneyType1 != 100016){
				moneyType1 = moneyType1 - Dec_Knapsack_Num;
			}else{
				moneyType1 = 4;
			}
			int num1 = json.Get(0).Get("num").GetInt();
			int moneyType2 = json.Get(1).Get("type").GetInt();
			if(moneyType2 != 100016){
				moneyType2 = moneyType2 - Dec_Knapsack_Num;
			}else{
				moneyType2 = 4;
			}
			int num2 = json.Get(1).Get("num").GetInt();
			int moneyType3 = json.Get(2).Get("type").GetInt();
			if(moneyType3 != 100016){
				moneyType3 = moneyType3 - Dec_Knapsack_Num;
			}else{
				moneyType3 = 4;
			}
			int num3 = json.Get(2).Get("num").GetInt();
			string buyHtmlStr3 = LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_bet_cost_three.ToString());
			Debug.Log("buyHtmlStr3: " + "" + buyHtmlStr3);
			buyHtmlStr3 = string.Format(buyHtmlStr3, CurrencyUtility.CutDownNum(num1),MoneyTypeHelper.GetCurrencyIconKey((MoneyType)moneyType1),CurrencyUtility.CutDownNum(num2),MoneyTypeHelper.GetCurrencyIconKey((MoneyType)moneyType2),CurrencyUtility.CutDownNum(num3),MoneyTypeHelper.GetCurrencyIconKey((MoneyType)moneyType3));
			Debug.Log("buyHtmlStr3: " + "" + buyHtmlStr3);

			return buyHtmlStr3;
		}
		return null;
	}
	/// <summary>
	/// Destroy only takes effect after the current frame, so detaching first removes the row from
	/// its parent's children at once.
	/// </summary>
	public void End(){
		this.transform.parent = null;
		Destroy(this.gameObject);
	}
	public bool IsOverGame(){
		return isOver_;
	}

	/// <summary>
	/// For unfinished matches, both bet buttons are shown unless either side already shows its
	/// has-bet marker.
	/// </summary>
	public void RefreshBeginBet(){
		//游戏没有结束
		if(!IsOverGame()){
			//两个都显示can bet
			leftView.betBtnObj.SetActive(true);
			rightView.betBtnObj.SetActive(true);
				if(leftView.hasBetBtnObj.activeSelf || rightView.hasBetBtnObj.activeSelf){
					leftView.betBtnObj.SetActive(false);
					rightView.betBtnObj.SetActive(false);
				}
		}
	}
	/// <summary>
	/// Hides both bet buttons on unfinished matches; finished rows are left as they are.
	/// </summary>
	public void RefreshEndBet(){
		if(!IsOverGame()){
				if(leftView.betBtnObj.activeSelf || rightView.betBtnObj.activeSelf){
					leftView.betBtnObj.SetActive(false);
					rightView.betBtnObj.SetActive(false);
				}
		}
	}
	/// <summary>
	/// Ends in the same state as RefreshBeginBet: both bet buttons are shown unless a has-bet
	/// marker is active.
	/// </summary>
	public void RefreshEndBetElse(){
		if(!IsOverGame()){
			if(! leftView.betBtnObj.activeSelf || ! rightView.betBtnObj.activeSelf){
				rightView.betBtnObj.SetActive(true);
				leftView.betBtnObj.SetActive(true);
			}
			if(leftView.hasBetBtnObj.activeSelf || rightView.hasBetBtnObj.activeSelf){
				leftView.betBtnObj.SetActive(false);
				rightView.betBtnObj.SetActive(false);
			}
		}
	}
}

[System.Serializable]
public class LiveListItemView : MonoBehaviour{
	public UILabel levelLabel;
	public UILabel nameLabel;
	public UISprite icon;
	public UISprite iconBg;
	public UISprite iconWin;

	public GameObject rewardObj;
	public UILabel reward1Label;
	public UISprite reward1Icon;
	public UILabel reward2Label;
	public UISprite reward2Icon;

	public LanguageBudoTextPair betTxt;
	public LanguageBudoTextPair notBetTxt;
	public LanguageBudoTextPair hasBetTxt;
	public LanguageBudoTextPair rewardTxt;
	public LanguageBudoTextPair hasGetTxt;
	public LanguageBudoTextPair hasBetFailedTxt;

	public GameObject betBtnObj;
	public GameObject notBetBtnObj;
	public GameObject hasBetBtnObj;
	public GameObject rewarBtnObj;
	public GameObject hasGetBtnObj;

	private static string LOSE_FORMAT = "[686868]Lose•[-]{0}";
	private static string WIN_FORMAT = "[e98e3a]Win•[-]{0}";

	public virtual void Awake(){
		betTxt.Refresh();
		notBetTxt.Refresh();
		hasBetTxt.Refresh();
		rewardTxt.Refresh();
		hasGetTxt.Refresh();
		hasBetFailedTxt.Refresh();

		rewardObj.SetActive(false);
		betBtnObj.SetActive(false);
		hasBetBtnObj.SetActive(false);
		rewarBtnObj.SetActive(false);
		hasGetBtnObj.SetActive(false);

		notBetBtnObj.SetActive(false);


	}

	/// <summary>
	/// Everything is reset first, then the layout branches on isOver. Unfinished matches show only
	/// the name and, when a bet exists, the has-bet marker if this side's betWin is set.
	/// </summary>
	public virtual void Refresh(MiniJson.JsonValue jsonData, string type) {
		
		//初始化
		betTxt.Refresh();
		notBetTxt.Refresh();
		hasBetTxt.Refresh();
		rewardTxt.Refresh();
		hasGetTxt.Refresh();
		hasBetFailedTxt.Refresh();
		rewardObj.SetActive(false);
		betBtnObj.SetActive(false);
		hasBetBtnObj.SetActive(false);
		rewarBtnObj.SetActive(false);
		hasGetBtnObj.SetActive(false);
		
		hasBetFailedTxt.Refresh();
		hasBetFailedTxt.Active(false);
		notBetBtnObj.SetActive(false);

		bool isOver = false;
		isOver = jsonData.Get("isOver").GetBoolean();
		bool hasBet = false;
		hasBet = jsonData.Get("hasBet").GetBoolean();

		MiniJson.JsonValue player;
		if(type == "attack"){
			player = jsonData.Get("attack");
		}else{
			player = jsonData.Get("defend");
		}
		GUIHelpManager.GetInstance().SetIcon(player.Get("icon").GetInt(), icon.transform, false);
		levelLabel.text = player.Get("level").GetInt().ToString();
		bool isWin = (player.Get("isWin").GetInt() > 0) ? true : false;
		
		if (!isOver) {
			nameLabel.text = player.Get("name").GetString();
			nameLabel.color = ColorsFactory.GetInstance().GetNobilityColor(player.Get("nobility").GetInt());
			if(!hasBet){
				betBtnObj.SetActive(false);
				hasBetBtnObj.SetActive(false);
			}else{
				betBtnObj.SetActive(false);
				bool betWin = false;
				betWin = player.Get("betWin").GetBoolean();
				if(betWin == true){
					hasBetBtnObj.SetActive(true);
				}else{
					hasBetBtnObj.SetActive(false);
				}
			}
			rewarBtnObj.SetActive(false);
			hasGetBtnObj.SetActive(false);
			rewardObj.SetActive(false);
		}else {
			bool betWin = false;
			betWin = player.Get("betWin").GetBoolean();

			if (isWin){
				nameLabel.text = string.Format(WIN_FORMAT, player.Get("name").GetString());
				iconBg.spriteName = "player_win_bg";
			}else {
				nameLabel.text = string.Format(LOSE_FORMAT, player.Get("name").GetString());
				iconBg.spriteName = "player_lose_bg";
			}
			nameLabel.color = ColorsFactory.GetInstance().GetNobilityColor(player.Get("nobility").GetInt());
			notBetBtnObj.SetActive(false);
			betBtnObj.SetActive(false);
			hasBetBtnObj.SetActive(false);
			// For finished matches, a bet whose betWin is set on a side that lost shows the failed
			// text and stops. No bet at all also stops, leaving the rewards hidden. A bet whose
			// betWin is false falls through to the reward display.
			if(hasBet){
				if(betWin == true){
					if(isWin == false){
						hasBetFailedTxt.Active(true);
						return;
					}
				}else{
					hasBetFailedTxt.Active(false);
				}
			}else{
				hasBetFailedTxt.Active(false);
				return;
			}
			// Without rewardInfo the method ends with both reward buttons still hidden.
			if(player.Get("rewardInfo") == null || player.Get("rewardInfo").IsNull()){
				return;
			}
			RewardInfo info = new RewardInfo();
			info.Init(player);
			if (info.HasExtraItems()){
				rewardObj.SetActive(true);
				int i = 0;
				// Only the first two items are drawn into the two reward slots; any further items
				// are skipped.
				foreach(KnapsackItem item in info.GetItems()){
					if(i == 0){
						reward1Label.text = CurrencyUtility.CutDownNum(item.GetNum()).ToString();
						string iconStr1 = KnapsackManager.GetInstance().GetIcon(item.GetItemType());
						NGUIUtility.SetSprite(iconStr1,reward1Icon.transform,true);
					}
					if(i == 1){
						reward2Label.text = CurrencyUtility.CutDownNum(item.GetNum()).ToString();
						string iconStr2 = KnapsackManager.GetInstance().GetIcon(item.GetItemType());
						NGUIUtility.SetSprite(iconStr2,reward2Icon.transform,true);
					}
					i++;
				}
			}
			
			// hasGetReward decides between the claim button and the claimed marker.
			bool hasGetReward = player.Get("hasGetReward").GetBoolean();
			if (hasGetReward) {
				rewarBtnObj.SetActive(false);
				hasGetBtnObj.SetActive(true);
			}else {
				rewarBtnObj.SetActive(true);
				hasGetBtnObj.SetActive(false);
			}
		}
	}

}
