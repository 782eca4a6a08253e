/*
 * Runs the slot machine panel. Init fills bet multipliers from global config, builds the reward
 * list from configs with a positive score, prepares the reel groups, selects the default
 * multiplier, and asks the server for free spins (command 23103). OnSpin sends a spin (command
 * 23100), and OnSpinSuccess chooses the symbol for each reel and starts them in a random order.
 * Coroutines then wait for the reels and the reward lights before BackToNormal settles currency.
 * Most buttons are ignored while any reel or reward animation runs, and Update refreshes the coin
 * and score labels when PlayerInfo changes.
 */
using Holoville.HOTween;
using MiniJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlotController : UIRootComponent
{
	[Serializable]
	public class ScalePair
	{
		public GameObject scaleObject;
		public UIButtonPressed imageBtn;
		public int scale;
		//logos
		public UISprite scaleSprite;

		public UILabel scaleLabel;
	}

	private const string SLOT_PATH = "Slot/SlotPanel";

	private const string FREE_COLOR_FORMAT = "[ff0000]{0}";

	public ScalePair[] scalePairs;

	public SlotGroupController[] slotGroups = new SlotGroupController[3];

	public GameObject preRewardItem;

	public UIGrid rewardsContainer;

	public string pressedObjSuffix = "_pressed";

	public UILabel slotScoreTxt;

	public UILabel coinTxt;

	public LanguageSlotTextPair feeTxt;

	public UISprite freeCoin;

	public LanguageSlotTextPair slotExchangeLabel;

	public LanguageSlotTextPair slotTitleLabel;

	public LanguageSlotTextPair slotRewardLabel;

	public SlotLightController slotLightController;

	public GameObject spinHandlerObj;

	public int panelDepth = - 400;

	public UIDraggablePanel rewardItemPanel;

	public float moveTime = 0.3f;

	public AudioClip spinClip;

	public AudioClip bigRewardClip;

	public AudioClip rewardClip;

	public AudioClip noRewardClip;
	
	/// <summary>
	/// Number of free spins reported by the server. While it is positive, only the default
	/// multiplier may be chosen, and that choice costs nothing.
	/// </summary>
	private int slotCount_ = 0;

	private List<SlotRewardItem> slotItemList_ = new List<SlotRewardItem>();

	private SlotInfo slotInfo_;

	private ScalePair selectScale_ = null;

	private string originSpriteName_ = null;

	private string pressedSpriteName_ = null;

	private SlotRewardItem selectItem_ = null;

	private int defaultIndex_ = 0;

	private int lastScore_ = - 1;

	private int lastCoin_ = - 1;

	public static SlotController Create()
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(SLOT_PATH));
		SlotController controller = obj.GetComponent<SlotController>();
		controller.Init();
		return controller;
	}

	private static string SCALE_FORMAT = "x{0}";

	/// <summary>
	/// Expects at least three entries in scalePairs and in ScaleOfSlotMachine. SelectScalePair runs
	/// before OnPullSlotInfo, so selectScale_ is already set when the reply computes a cost.
	/// </summary>
	public void Init()
	{
		for (int n = 0; n < 3; n++) {
			scalePairs [n].scale = (GlobalConfigManager.ScaleOfSlotMachine [n]);
		}

		SlotRewardConfig[] slotRewardConfigs = SlotManager.GetInstance ().GetSlotRewardConfigs ();
		for (int n = 0; n < slotRewardConfigs.Length; n++) {
			SlotRewardConfig config = slotRewardConfigs[n];
			if(config.slotScore <= 0){
				continue;
			}
			SlotRewardItem item = SlotRewardItem.Create (preRewardItem, rewardsContainer.gameObject, config);
			slotItemList_.Add (item);
		}
		rewardsContainer.Reposition ();
		
		slotInfo_ = gameObject.GetComponent<SlotInfo> ();
		slotInfo_.Init ();
		for (int n = 0; n < slotGroups.Length; n++) {
			slotGroups[n].InitGame (slotInfo_);
		}
		
		for (int n = 0; n < scalePairs.Length; n++) {
			scalePairs [n].scaleLabel.text = string.Format (SCALE_FORMAT, scalePairs [n].scale.ToString ());
		}
		
		defaultIndex_ = GetSelectPairIndex ();
		originSpriteName_ = scalePairs [defaultIndex_].scaleSprite.spriteName;
		// The pressed sprite name is derived from the default pair's sprite. For example, "scale"
		// becomes "scale_pressed", and this pair of names is used for every button.
		pressedSpriteName_ = originSpriteName_ + pressedObjSuffix;
		SelectScalePair (scalePairs [defaultIndex_]);
		
		RefreshCoinProp ();
		
		slotExchangeLabel.Refresh ();
		slotTitleLabel.Refresh ();
		slotRewardLabel.Refresh ();
		
		OnPullSlotInfo ();

		slotLightController.StartNormal ();
	}
	
	public void OnPullSlotInfo(){
		SocketNetCommand command = new SocketNetCommand(this, (short)23103, OnPullSlotInfoSuccess);
		SocketManager.GetInstance().Send(command);
	}
	
	/// <summary>
	/// Also called with each spin reply. With free spins left, selectScale_ is cleared so that
	/// SelectScalePair cannot return early and is forced to show the free label on the default
	/// pair. Otherwise the fee is CostCoinOfSlotMachine times the scale, for example 100 × 5 gives
	/// "500".
	/// </summary>
	private void OnPullSlotInfoSuccess(JsonValue json){
		slotCount_ = json.Get("freeTimes").GetInt();
		PlayerInfo.GetInstance().SetFreeSlotTime(slotCount_);
		Debug.Log("freeTimes" + slotCount_);
		if(slotCount_ > 0){
			selectScale_ = null;
			SelectScalePair(scalePairs[defaultIndex_]);			
		}
		else{
			feeTxt.Refresh((GlobalConfigManager.CostCoinOfSlotMachine * selectScale_.scale).ToString());
			freeCoin.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Selecting the current pair again does nothing. The previous pair's button and sprite are
	/// restored, and the new pair is disabled and shown pressed.
	/// </summary>
	private void SelectScalePair (ScalePair scalePair)
	{
		if (scalePair == selectScale_) {
			return;
		}
		if (selectScale_ != null) {
			selectScale_.imageBtn.enabled = true;
			selectScale_.scaleSprite.spriteName = originSpriteName_;
		}
		scalePair.imageBtn.enabled = false;
		scalePair.scaleSprite.spriteName = pressedSpriteName_;
		selectScale_ = scalePair;
		Debug.Log("freeTimes---" + slotCount_);
		if(slotCount_ > 0){
			if(scalePair == scalePairs[defaultIndex_]){
				Debug.Log("freeTimes" + slotCount_);
				feeTxt.label.text = LanguageManager.GetInstance().GetText("dialog_slot_free_slot_coin");
				freeCoin.gameObject.SetActive(false);
				return;
			}
		}
		feeTxt.Refresh((GlobalConfigManager.CostCoinOfSlotMachine * selectScale_.scale).ToString());
		freeCoin.gameObject.SetActive(true);
	}

	/// <summary>
	/// Only the first three pairs are checked, and a later match overrides an earlier one. If no
	/// scale equals DefaultSlotScale, index 0 is returned.
	/// </summary>
	private int GetSelectPairIndex ()
	{
		int defaultScale = GlobalConfigManager.DefaultSlotScale;
		int returnval = 0;
		for (int n = 0; n < 3; n++) {
			if (defaultScale == scalePairs[n].scale) {
				returnval = n;
			}
		}		
		return returnval;
	}

	/// <summary>
	/// With free spins left, any multiplier other than the default shows a tip and is refused.
	/// Changes are also ignored while the reels spin.
	/// </summary>
	public void OnScale (GameObject scaleObject)
	{
		if(slotCount_ > 0){
			if(scaleObject != scalePairs[defaultIndex_].scaleObject){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_slot_free_slot_scale"));
				return;
			}
		}
		if (IsAnim())
			return;
		for (int n = 0; n < scalePairs.Length; n++) {
			if (scaleObject == scalePairs [n].scaleObject) {
				SelectScalePair (scalePairs [n]);
				break;
			}
		}
	}

	public void OnClose (GameObject closeObj)
	{
		if(IsAnim() || slotLightController.IsRewardAniming()){
			return;
		}
		End ();
	}
	
	public override void OnResume ()
	{
		base.OnResume ();
		RefreshCoinProp ();
	}
	
	private bool IsAnim ()
	{
		for (int n = 0; n < slotGroups.Length; n++) {
			if (slotGroups [n].IsAnim ()) {
				return true;
			}
		}
		return false;
	}
	
	public void OnExchange (GameObject exchangeObj)
	{
		if(IsAnim() || slotLightController.IsRewardAniming()){
			return;
		}
		SlotExchangeController controller = SlotExchangeController.Create ();
		controller.SetFinalDepth (panelDepth);
	}

	/// <summary>
	/// The spin is refused only when coins fall short of the cost and no free spin remains. In that
	/// case a tip appears and the coin purchase panel opens.
	/// </summary>
	public void OnSpin (GameObject spinObject)
	{		
		if (IsAnim() || slotLightController.IsRewardAniming()) {
			return;
		}

		int cost = GlobalConfigManager.CostCoinOfSlotMachine * selectScale_.scale;
		var isOut = PlayerInfo.GetInstance().IsCoinEnough(cost);
		if (!isOut && slotCount_ <= 0 ) {
			WeakTipController.Create (LanguageManager.GetInstance ().GetText ("basic_no_coin"));
			StartCoroutine(DelayComeOutPanel());
			return;
		}

		AudioManager.GetInstance ().PlaySound (spinClip);
		spinHandlerObj.animation.Play ();
		
		SocketNetCommand command = new SocketNetCommand ((short)23100, OnSpinSuccess);
		command.AddField ("scale", selectScale_.scale);
		SocketManager.GetInstance ().Send (command);
	}	

	/// <summary>
	/// Yielding an int resumes on the next frame, so the panel appears one frame later and the 5 is
	/// not a delay length.
	/// </summary>
	private IEnumerator DelayComeOutPanel ()
	{
		yield return 5;
		MoneyToCoinController controller = MoneyToCoinController.Create();
		controller.SetFinalDepth(panelDepth);
		controller.SetIsHideMaskLayer(false);
	}
	
	public void OnSpinSuccess (JsonValue json)
	{
		// The spin reply carries freeTimes, so the free count and fee label are updated before the
		// reels start.
		OnPullSlotInfoSuccess(json);
		int id = json.Get ("id").GetInt ();
		SlotRewardConfig rewardConfig = SlotManager.GetInstance ().GetSlotRewardConfig (id);
		int[] realIds = rewardConfig.slotIds;
		// A wildcard reward has no fixed symbols. Valid server numbers are used when present.
		// Otherwise IDs are generated and regenerated while they match a different reward, up to
		// about 500 retries, after which the last attempt is logged and kept.
		if (rewardConfig.IsWildcard ()) {
			int[] essNums = GetServerNums(json);
			if(essNums != null){
				realIds = essNums;
			}else{
				realIds = rewardConfig.GenRealIds ();
				//because of wildcard is firstOccur
				int i = 0;
				while(SlotManager.GetInstance ().IsMatchOtherRewards (rewardConfig, realIds)){
					if(i ++ > 500){
						Debug.Log("[error] last is " + realIds[0] + " " + realIds[1] + " " + realIds[2]);
						break;
					}
					realIds = rewardConfig.GenRealIds ();
				}
			}			
		}
		
		// A random row of DirMatrix.combinations decides which reel receives the i-th symbol,
		// which changes the order in which the reels are assigned. Each row needs at least as many
		// columns as there are symbols.
		int randDirIndex = UnityEngine.Random.Range (0, DirMatrix.combinations.GetLength(0));
		int index = 0;
		foreach (int realId in realIds) {
			int sRealId = realId;
			// Symbol 0 stands for any icon and is replaced by SlotManager.RanIcon.
			if(realId == 0){
				sRealId = SlotManager.GetInstance().RanIcon();
			}
			int groupIndex = DirMatrix.combinations[randDirIndex, index];
			slotGroups[groupIndex].StartGame(sRealId);
			index++;
		}
		
		NetUtility.ProcessCurrency (json, false);
		
		slotLightController.StartSpining ();

		StartCoroutine (DelaySpin (json));
	}
	
	/// <summary>
	/// Returns null when "nums" is absent, when its length differs from the reel count, or when any
	/// entry is 0. For example, [3,0,5] returns null, and the caller then generates its own IDs.
	/// </summary>
	private int[] GetServerNums(JsonValue json){
		if(!json.Get("nums").IsNull()){
			JsonValue nums = json.Get("nums");
			int[] essNums = new int[nums.GetLength()];
			if(nums.GetLength() != slotGroups.Length){
				return null;
			}
			for(int n = 0; n < essNums.Length; n ++){
				essNums[n] = nums.Get(n).GetInt();
				if(essNums[n] == 0){
					return null;
				}
			}			
			return essNums;
		}
		return null;
	}

	/// <summary>
	/// Polls every frame until all reels stop. A positive addScore leads to the reward path.
	/// Otherwise a no-reward tip is shown, the highlight is cleared, and currency is settled at
	/// once.
	/// </summary>
	public IEnumerator DelaySpin (JsonValue json)
	{
		while (IsAnim()) {
			yield return 3;
		}
		int addScore = 0;
		if (!json.Get ("addScore").IsNull ()) {
			addScore = json.Get ("addScore").GetInt ();
		}
		if (addScore > 0) {
			StartCoroutine (DelayBackToNormal (json));			
		}else{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSlotKey.slot_dialog_no_reward.ToString()));
			if(selectItem_ != null){
				selectItem_.UnSelect();
			}
			BackToNormal(json);
			AudioManager.GetInstance().PlaySound(noRewardClip);
		}
	}

	public IEnumerator DelayBackToNormal (JsonValue json)
	{
		int id = json.Get ("id").GetInt ();
		SlotRewardConfig slotRewardConfig = SlotManager.GetInstance ().GetSlotRewardConfig (id);
		int addScore = 0;
		if (!json.Get ("addScore").IsNull ()) {
			addScore = json.Get ("addScore").GetInt ();
		}
		// A reward config with a slot score above 15 plays the big reward lights and sound.
		if(slotRewardConfig != null && slotRewardConfig.slotScore > 15){
			slotLightController.StartBigRewardAnim ();
			AudioManager.GetInstance().PlaySound(bigRewardClip);
		}else{
			slotLightController.StartRewardAnim ();
			AudioManager.GetInstance().PlaySound(rewardClip);
		}
		
		// Reward items exist only for configs with a positive score, so selectItem can be null,
		// and MovePanel then just clears the highlight.
		SlotRewardItem selectItem = null;
		foreach(SlotRewardItem rewardItem in slotItemList_) {
			if(rewardItem.GetRewardId() == id){
				selectItem = rewardItem;
				break;
			}
		}
		MovePanel(selectItem);
		while (slotLightController.IsRewardAniming()) {
			yield return 3;
		}

		BackToNormal(json);
	}
	
	/// <summary>
	/// When the same item wins again, its selection is replayed by calling UnSelect and then
	/// Selected. A new item is highlighted and the list scrolls to it with a tween.
	/// </summary>
	private void MovePanel(SlotRewardItem selectItem){
		if(selectItem == selectItem_){
			if(selectItem_ != null){
				selectItem_.UnSelect();
				selectItem_.Selected();
			}
			return;
		}
		if(selectItem_ != null){
			selectItem_.UnSelect();
		}
		if(selectItem == null){
			selectItem_ = null;
			return;
		}
		selectItem.Selected();
		
		Vector3 targetPos = rewardItemPanel.Move;
		
		Bounds targetBounds = rewardItemPanel.bounds;
		float halfPanelHeight = rewardItemPanel.panel.clipRange.w / 2;
		// Places the item a half panel height below the top and clamps the result between 0 and
		// the content height minus that half height. For example, with half height 100, item y
		// -350 and content height 300, the value is 250, clamped to 200.
		targetPos.y = -selectItem.transform.localPosition.y - halfPanelHeight;
		targetPos.y = Mathf.Max(0, targetPos.y);
		targetPos.y = Mathf.Min(targetBounds.size.y - halfPanelHeight, targetPos.y);
		HOTween.To(rewardItemPanel, moveTime, new TweenParms().Prop("Move", targetPos)).Play();
		
		
		selectItem_ = selectItem;
	}
	

	/// <summary>
	/// Coin and slot score are saved before ProcessCurrency and written back after it, so
	/// PlayerInfo ends with the values it had on entry. The message reports lastCoin plus costCoin
	/// together with the negative costCoin. For example, coins 1000 and cost 200 give (1200, -200).
	/// </summary>
	private void BackToNormal (JsonValue json)
	{
		int lastSlotScore = PlayerInfo.GetInstance ().GetSlotScore ();
		int lastCoin = PlayerInfo.GetInstance ().GetCoin ();
		
		NetUtility.ProcessCurrency (json, true);
		
		NetUtility.SendCurrencyMessage (new CurrencyPack (MoneyType.Coin, lastCoin + json.Get ("costCoin").GetInt (), -json.Get ("costCoin").GetInt ()));
		
		PlayerInfo.GetInstance ().SetCoin (lastCoin);
		PlayerInfo.GetInstance ().SetSlotScore (lastSlotScore);
		RefreshCoinProp ();
		
		slotLightController.StartNormal ();
	}

	/// <summary>
	/// Caches the displayed values so that Update can detect later changes.
	/// </summary>
	private void RefreshCoinProp ()
	{		
		slotScoreTxt.text = CurrencyUtility.GetCommaNum (PlayerInfo.GetInstance ().GetSlotScore ());
		lastScore_ = PlayerInfo.GetInstance ().GetSlotScore ();
		
		coinTxt.text = CurrencyUtility.GetCommaNum (PlayerInfo.GetInstance ().GetCoin ());
		lastCoin_ = PlayerInfo.GetInstance ().GetCoin ();
	}

	/// <summary>
	/// A lastCoin_ of -1 means the labels were never filled, so nothing is compared. Labels stay
	/// frozen while reels or reward lights animate.
	/// </summary>
	public void Update ()
	{
		if (lastCoin_ == -1) {
			return;
		}
		if(IsAnim() || slotLightController.IsRewardAniming()){
			return;
		}
		if (PlayerInfo.GetInstance ().GetCoin () != lastCoin_) {
			RefreshCoinProp ();
			return;
		}
		if (PlayerInfo.GetInstance ().GetSlotScore () != lastScore_) {
			RefreshCoinProp ();
			return;
		}
	}
}

[Serializable]
public class LightParam{
	public SlotLight slotLight;
	
	public float time = 1f;
	
	public float delayTime = 0;
	
	public SlotLightType slotType;

	public int openCount = 3;
}
