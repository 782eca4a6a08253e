/*
 * Plays back a recorded battle from a JSON log. Create loads the prefab and calls Init, which
 * builds one info performer per side under ATTACK_ID and DEFEND_ID. StartGame then builds the ship
 * performers, parses the turn events and schedules random treasure turns. The Replay coroutine
 * feeds each event to the caster's ship and info performers and waits for both to finish before
 * the next event. It then plays the loser's death and destroys the ships, while End later destroys
 * the info performers. Init must run before StartGame, which must run before Replay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJson;
using Object = UnityEngine.Object;

public class BattlePlayer : UIComponent {
	/// <summary>
	/// Renders as current turn then limit, e.g. turn 3 of 30 gives "3 - 30".
	/// </summary>
	private static string LABEL_FORMAT = "{0} - {1}";
	private static string TREASURES_KEY = "treasures";
	private static float WAIT_TIME = 0.1f;
	/// <summary>
	/// These ids key both performer maps and are matched against each event's cast id in Replay, so
	/// a cast id other than these finds no performer.
	/// </summary>
	protected const int ATTACK_ID = 1;
	protected const int DEFEND_ID = 101;
	protected const string PLAYER_PATH = "WarFare/BattlePlayer";

	public Transform timeTrans_;
	public GameObject fastBtnObj_;
	public GameObject normalBtnObj_;
	public GameObject passBtnObj_;
	public GameObject timeUpObj_;
	public GameObject overBtnObj_;
	public Transform curTurnTxtTrans_;
	public Transform limitTurnTrans_;
	public BoxCollider passBtnCollider_;
	public BoxCollider overBtnCollider_;
	public UILabel lbLevelPrompt;
	public GameObject topBgObj_;

    /// <summary>
    /// Filled by InitShip during StartGame and cleared at the end of Replay, so a later StartGame
    /// can add ships under the same ids again.
    /// </summary>
    protected Dictionary<int, BattlePerformer> shipPerformerMap_ = new Dictionary<int, BattlePerformer>();
	/// <summary>
	/// Filled in Init, kept through Replay, and cleared only in End.
	/// </summary>
	protected Dictionary<int, BattleInfoPerformer> infoPerformerMap_ = new Dictionary<int, BattleInfoPerformer>();
	protected BattleTreasureInfo[] treasureInfos_;
	protected int logTurnCount_;
	/// <summary>
	/// Number of turns in which treasures may appear; StartGame always leaves it even, or zero.
	/// </summary>
	protected int treasureTurnCount_;
	protected BattleEvent[] battleLogEvents_;
	protected bool isWin_;
	protected BattleManager battleManager_;
	List<GameObject> treasureObjs = new List<GameObject>();
	private int startTime_; //第一次打unity星际时的开始时间
	private bool isFast_ = false; //控制战斗播放的速度快慢
	private bool isPause_ = false; // whether battle is pause.
	private bool isFinish_ = false; //播放结束之后的控制状态
	private RouteInScene attackRoute_; //进攻方的站位
	private RouteInScene defendRoute_;//防守方的站位
	private JsonValue iconsJson_;
	#region temp variable
	private int turnCount_ = 0;
	private int limitTurnCount_ = 0;
	#endregion
	/// <summary>
	/// Instantiates the prefab and initialises it; a prefab without a BattlePlayer component would
	/// make GetComponent return null here.
	/// </summary>
	public static BattlePlayer Create (RouteInScene attackRoute, RouteInScene defendRoute, JsonValue iconsJson) {
		GameObject container = (GameObject)Object.Instantiate (Resources.Load (PLAYER_PATH));
		BattlePlayer player = container.GetComponent<BattlePlayer> ();
		player.Init (attackRoute, defendRoute, iconsJson);
		return player;
	}

	public override void Start () {
		base.Start ();
		SetIsMaskInput (false);
	}

	public void Init (RouteInScene attackRoute, RouteInScene defendRoute, JsonValue iconsJson) {
		attackRoute_ = attackRoute;
		defendRoute_ = defendRoute;
		bool isRevert = false;
		isRevert = BattleManager.GetInstance ().GetBattleParams ().isRevert_;

		//一般的战斗是5.3.2战斗的喇叭ui，gvg战斗是另一个，应该把那个关掉，打开这个，gvg战斗没有那个ui
		if (BattleManager.GetInstance ().GetBattleParams ().GetBattleType () == BattleSourceType.gvgLog) {
			topBgObj_.SetActive (true);
		} else {
			topBgObj_.SetActive (false);
		}
		// The attack side gets isRevert and the defend side its negation, the same flag flip that
		// StartGame passes to InitShip.
		BattleInfoPerformer performer = BattleInfoPerformer.Create (isRevert, iconsJson.Get ("attack"));
		// Dictionary.Add throws on a duplicate key, so Init can run only once per instance unless
		// End has cleared the map.
		infoPerformerMap_.Add (ATTACK_ID, performer);
		performer = BattleInfoPerformer.Create (!isRevert, iconsJson.Get ("defend"));
		infoPerformerMap_.Add (DEFEND_ID, performer);

	}

	public void StartGame(JsonValue logJson) {
		battleManager_ = BattleManager.GetInstance ();
		battleManager_.SetIsPass (false);
		battleManager_.SetIsOver (false);
		passBtnCollider_.enabled = true;
		overBtnCollider_.enabled = true;
		bool isRevert = false;
		isRevert = BattleManager.GetInstance ().GetBattleParams ().isRevert_;

		// pass and over.
		bool isVideo = BattleManager.GetInstance().GetBattleParams().isVideo_;
		// Each of develop mode, video playback and the quick-end setting is enough to show the
		// pass and over buttons; none of them hides the buttons again.
		passBtnObj_.SetActive(SystemConstant.DEVELOP_MODE);
		overBtnObj_.SetActive(SystemConstant.DEVELOP_MODE);
		if (isVideo) {
			passBtnObj_.SetActive(true);
			overBtnObj_.SetActive(true);
		}
        if(PlayerInfo.GetInstance().GetQuickEndBattle())
        {
            passBtnObj_.SetActive(true);
            overBtnObj_.SetActive(true);
        }

		// A missing "isWin" counts as a win. In a reverted battle the result is flipped to match
		// the swapped sides.
		isWin_ = logJson.GetInt ("isWin", 1) > 0 ? true : false;
		if (isRevert) {
			isWin_ = !isWin_;
		}
		JsonValue attackJson = logJson.Get ("attack");
		JsonValue defendJson = logJson.Get ("defend");
		// InitShip needs battleManager_, which is set above, and it indexes infoPerformerMap_, so
		// Init must already have run.
		InitShip (attackJson, isRevert, ATTACK_ID);
		InitShip (defendJson, !isRevert, DEFEND_ID);
		JsonValue turnsJson = logJson.Get ("turns");

		int logTurnCount = logJson.Get ("count").GetInt ();
		// Worked example with a first config value of 5: count 30 gives 25, which is odd, so it
		// drops by 1 to 24. Count 31 gives 26, which is even, so it drops by 2 to 24.
		treasureTurnCount_ = logTurnCount - GlobalConfigManager.BattleTreasureTurns [0];
		treasureTurnCount_ = treasureTurnCount_ % 2 == 0 ? treasureTurnCount_ - 2 : treasureTurnCount_ - 1;
		battleLogEvents_ = new BattleEvent[turnsJson.GetLength ()];
		for (int i = 0; i < turnsJson.GetLength (); ++i) {
			battleLogEvents_ [i] = new BattleEvent (turnsJson.Get (i));
		}

		//treasure gen.
		JsonValue treasuresJson = attackJson.Get (TREASURES_KEY);
		List<string> idList = new List<string> ();
		for (int i = 0; i < treasuresJson.GetLength (); ++i) {
			idList.Add (treasuresJson.Get (i).GetString ());
		}
		treasuresJson = defendJson.Get (TREASURES_KEY);
		for (int i = 0; i < treasuresJson.GetLength (); ++i) {
			idList.Add (treasuresJson.Get (i).GetString ());
		}
		// Caps the count by both the available ids and the window length. For example, a window of
		// 24 with 6 turns per treasure allows 4, but only 3 ids allows 3.
		int treasureCount = Mathf.Min (idList.Count, treasureTurnCount_ / BattleManager.GetInstance ().turnsPerTreasure);
		treasureCount = GetTreasureCount (treasureCount);
		Debug.Log (treasureTurnCount_ + " treasures Count is " + treasureCount);
		// This reset happens before the array is allocated, so a negative window can never produce
		// a negative array length.
		if (treasureTurnCount_ < 1 || isVideo) {
			treasureCount = 0;
			treasureTurnCount_ = 0;
		}	
		treasureInfos_ = new BattleTreasureInfo[treasureCount];
		// Treasures alternate between the first and the second half of the window.
		bool teasureIsForward = true;
		for (int i = 0; i < treasureCount; ++i) {
			// Ids come from the attack list first and then the defend list, so defend ids are used
			// only after all attack ids.
			string id = idList [i];
			BattleTreasureInfo treasureInfo = new BattleTreasureInfo ();
			treasureInfo.Init (id, GetTreasureTurn (teasureIsForward));
			teasureIsForward = !teasureIsForward;
			treasureInfos_ [i] = treasureInfo;
		}
		Debug.Log (isVideo + " turn count is " + treasureTurnCount_);

		startTime_ = (int)Time.time;
		isFast_ = SessionManager.GetInstance ().IsFastBattle ();

		turnCount_ = 0;
		limitTurnCount_ = logJson.Get("ltcount").GetInt();
		AssignTurnCount ();

		if (isFast_) {
			fastBtnObj_.SetActive (false);
			normalBtnObj_.SetActive (true);
		} else {
			fastBtnObj_.SetActive (true);
			normalBtnObj_.SetActive (false);
		}
	}

	/// <summary>
	/// Example with config turns 5, 15 and 25: seg1 is 10 and seg2 is 20. A window of 8 allows at
	/// most 1 treasure, a window of 18 at most 2, and a window of 24 no cap.
	/// </summary>
	private int GetTreasureCount(int count) {
		int seg1 =GlobalConfigManager.BattleTreasureTurns[1] - GlobalConfigManager.BattleTreasureTurns[0];
		int seg2 =GlobalConfigManager.BattleTreasureTurns[2] - GlobalConfigManager.BattleTreasureTurns[0];
		if (treasureTurnCount_ <= seg1) {
			return Mathf.Min(count, 1);
		}
		if (treasureTurnCount_ <= seg2) {
			return Mathf.Min(count, 2);
		}
		return count;
	}

	/// <summary>
	/// Random.value is in [0,1], so turn is in 0..window/2. With a window of 24 and r=0.5, forward
	/// gives 6 and backward gives 24-1-6=17. The result is relative; GetTreasure adds the first
	/// config turn.
	/// </summary>
	public int GetTreasureTurn (bool isForward) {
		float randomValue = UnityEngine.Random.value;
		int turn = (int)(treasureTurnCount_ * randomValue / 2);
		if (!isForward) {
			return treasureTurnCount_ - 1 - turn;
		}
		return turn;
	}

	public bool IsFast () {
		return isFast_;
	}

	//改变速度
	public void OnSpeedup () {
		// Toggles the speed and saves it in the session, so StartGame reads the same choice the
		// next time.
		if (isFast_) {
			fastBtnObj_.SetActive (true);
			normalBtnObj_.SetActive (false);
			isFast_ = false;
		} else {
			fastBtnObj_.SetActive (false);
			normalBtnObj_.SetActive (true);
			isFast_ = true;
		}
		SessionManager.GetInstance ().SetFastBattle (isFast_);
		SessionManager.GetInstance ().Save ();
	}
	
	/// <summary>
	/// The isDefend flag picks both the ship object and the route. Because the attack log side
	/// receives isRevert, a reverted battle puts the attack data on defendPlayerShip.
	/// </summary>
	private void InitShip(JsonValue shipJson, bool isDefend, int id){
		BattleShipPerformer shipPerformer;
		if (isDefend) {
			shipPerformer = BattleShipPerformer.Create (battleManager_.defendPlayerShip.gameObject, id, defendRoute_, isDefend, shipJson);
		} else {
			//进攻方乘坐自己的战舰
			shipPerformer = BattleShipPerformer.Create (battleManager_.attackPlayerShip.gameObject, id, attackRoute_, isDefend, shipJson);
		}
		shipPerformerMap_.Add (id, shipPerformer);

		//怪物信息UI初始化。
		infoPerformerMap_[id].StartGame(shipJson);
	}

	public IEnumerator Replay () {
		// make sure isFinish_ is false.
		isFinish_ = false;
		// start action
		foreach (BattleShipPerformer performer in shipPerformerMap_.Values) {
			performer.StartBattle();
		}
		foreach (BattleInfoPerformer performer in infoPerformerMap_.Values) {
			performer.StartBattle();
		}

		// Any non-null yield value waits one frame, so performer start-up runs before the scene
		// animation begins.
		yield return 1;

        // play ready anim between scene.
        BattleSceneManager scene = BattleManager.GetInstance().GetSceneManager();
        StartCoroutine(scene.PlayReadyAnim());


		// unload assets and call gc before fighting.
		yield return 1;
		
		// Unloading and GC are spread across separate frames before the fight starts.
		Resources.UnloadUnusedAssets ();
		
		yield return 2;
		
		System.GC.Collect ();

        // wait until being free.
        while (scene.IsPlayAnim())
        {
            yield return new WaitForSeconds(0.5f);
        }


		// play
		treasureObjs.Clear ();
		// Once the shown turn passes this round count, the pass and over buttons are forced
		// visible.
		int count = BattleManager.GetInstance().GetBattleParams().GetRoundCount();
        Debug.Log("count is-------------:" + count);
		for (int i = 0; i < battleLogEvents_.Length; ++i) {
			BattleEvent battleEvent = battleLogEvents_ [i];
			//turnCount_控制轮数+1，UI展示轮数；battleManager.GetTreasure()英雄站台的ui
			if (battleEvent.GetTurnCount() != -1) {
				turnCount_ = battleEvent.GetTurnCount();
				AssignTurnCount ();

                if (turnCount_ > count)
                {
                    passBtnObj_.SetActive(true);
                    overBtnObj_.SetActive(true);
                }

				// GetTreasure returns the first info whose turn matches, so if two infos share a
				// turn, only the first one spawns.
				BattleTreasureInfo treasureInfo = GetTreasure (turnCount_);
				if (treasureInfo != null) {
					if (!BattleManager.GetInstance().GetBattleParams().isVideo_) {
						treasureObjs.Add (BattleManager.GetInstance()
				                 .GeneratorTreasure (treasureInfo)
				                 .gameObject);
					}
				}
			}

			// send ship event.
			int castId = battleEvent.GetCast ();
			// A cast id that is not in the maps yields null, and ReplayShipImpl then ignores the
			// event for that performer.
			BattlePerformer shipPerformer = GetShipPerformer (castId);
			ReplayShipImpl(shipPerformer, battleEvent);
			
			// send ui event.
			BattlePerformer infoPerformer = GetInfoPerformer (castId);
			ReplayShipImpl(infoPerformer, battleEvent);

			// wait until event performer is free.
			while (shipPerformer != null && !shipPerformer.IsPerformFinish()) {
				yield return new WaitForSeconds(WAIT_TIME);
			}
			if (infoPerformer != null) {
				while (!infoPerformer.IsPerformFinish()) {
					yield return new WaitForSeconds(WAIT_TIME);
				}
			}
			
			// clean data after receiving data event.
			foreach (BattlePerformer performer in shipPerformerMap_.Values) {
				performer.OnEventFinish ();
			}
			foreach (BattlePerformer performer in infoPerformerMap_.Values) {
				performer.OnEventFinish ();
			}

			// when is pause, don't update.
			while (isPause_) {
				yield return new WaitForSeconds(WAIT_TIME);
			}
			
			// break when is passed.
			if (BattleManager.GetInstance().IsPass()) {
				break;
			}
		}

		// battle finished.
		isFinish_ = true;
		
		// reverse the data if it is revert.
		bool isRevert = false;
		isRevert = BattleManager.GetInstance ().GetBattleParams ().isRevert_;
		// start action
		int winId = isWin_ ? ATTACK_ID : DEFEND_ID;
		int failId = !isWin_ ? ATTACK_ID : DEFEND_ID;
		if (isRevert) {
			int tempId = winId;
			winId = failId;
			failId = tempId;
		}
		
		// fail ship start to die.
		BattlePerformer failShipPerformer = GetShipPerformer (failId);
		BattleInfoPerformer failInfoPerformer = GetInfoPerformer (failId);
        Debug.Log("hp is " + failInfoPerformer.GetHp());
        // The time-up banner shows only when the loser still has hp and the battle was not
        // skipped.
        if (failInfoPerformer.GetHp() > 0 && !BattleManager.GetInstance().IsPass())
        {
            timeUpObj_.gameObject.SetActive(true);
        }
		
		failShipPerformer.Die ();
		
		// wait until death event finish.
		while (!failShipPerformer.IsPerformFinish()) {
			yield return new WaitForSeconds(WAIT_TIME);
		}
        // destroy the ships
        foreach (BattlePerformer performer in shipPerformerMap_.Values) {
			performer.Destroy();
		}
		shipPerformerMap_.Clear ();
		foreach (GameObject treasureObj in treasureObjs) {
			Object.Destroy (treasureObj);
		}
		treasureObjs.Clear ();
	}


	/// <summary>
	/// Stored turns are relative, so the first config turn is added before comparing with the log
	/// turn.
	/// </summary>
	private BattleTreasureInfo GetTreasure(int turn) {
		foreach (BattleTreasureInfo treasureInfo in treasureInfos_) {
			if (turn == treasureInfo.GetTurnIndex () + GlobalConfigManager.BattleTreasureTurns [0]) {
				return treasureInfo;
			}
		}
		return null;
	}	

	public void OnPass (GameObject passObj) {
		// Disabling both colliders blocks repeat clicks; Replay stops after the event that is
		// playing.
		BattleManager.GetInstance ().SetIsPass (true);
		passBtnCollider_.enabled = false;
		overBtnCollider_.enabled = false;
	}
		
	public void OnOver (GameObject go) {
		BattleManager.GetInstance ().SetIsPass (true);
		BattleManager.GetInstance ().SetIsOver (true);
		// Over replaces the log's result with the one in the battle params; Replay still applies
		// its revert swap afterwards.
		isWin_ = BattleManager.GetInstance ().GetBattleParams ().isWin_;
		passBtnCollider_.enabled = false;
		overBtnCollider_.enabled = false;
	}

	public void OnPause(bool isPause) {
		// Setting the same state twice is a no-op, so performers never get a duplicate Pause call.
		if (isPause_ == isPause) {
			return;
		}
		isPause_ = isPause;
		foreach (BattlePerformer performer in shipPerformerMap_.Values) {
			performer.Pause(isPause);
		}
		foreach (BattlePerformer performer in infoPerformerMap_.Values) {
			performer.Pause(isPause);
		}
	}

	public bool IsPause() {
		return isPause_;
	}

	public bool IsFinish () {
		return isFinish_;
	}

	public void ReplayShipImpl(BattlePerformer performer, BattleEvent battleEvent) {
		if (performer == null) {
			return;
		}
		// Unknown log types are only logged, and the performer gets no call.
		switch (battleEvent.GetLogType ()) {
		case BattleLogType.skillCast:
			performer.Cast (battleEvent);
			break;
		case BattleLogType.mount:
			performer.MountBuff (battleEvent);
			break;
		case BattleLogType.unmount:
			performer.UnmountBuff (battleEvent);
			break;
		case BattleLogType.play:
			performer.PlayBuff (battleEvent);
			break;
		case BattleLogType.instance:	//分身，把分身的动态模型添加到战斗里
			performer.Instance (battleEvent);
			break;

		default:
			Debug.LogError("could not find the type " + battleEvent.GetLogType());
			break;
		}
	}

	/// <summary>
	/// Update this instance. 给时间赋值(赋值语句)
	/// </summary>
	public void Update () {
		if (timeTrans_ != null) {
			// Shows whole seconds since StartGame; before StartGame, startTime_ is 0, so raw
			// Time.time is shown.
			NGUIUtility.SetLabelText (((int)(Time.time - startTime_)).ToString (), timeTrans_);
		}
	}
	
	public BattlePerformer GetShipPerformer (int id) {
		BattlePerformer performer = null;
		if (shipPerformerMap_.TryGetValue (id, out performer)) {
			return performer;
		}
		return null;
	}

	public BattleInfoPerformer[] GetEnemyInfoPerformers() {
		// Returns a new array holding the info performers of both sides, in map order.
		BattleInfoPerformer[] infoPerformers = new BattleInfoPerformer[infoPerformerMap_.Count];
		infoPerformerMap_.Values.CopyTo (infoPerformers, 0);
		return infoPerformers;
	}

	public BattleInfoPerformer GetInfoPerformer (int id) {
		BattleInfoPerformer performer = null;
		if (infoPerformerMap_.TryGetValue (id, out performer)) {
			return performer;
		}
		return null;
	}

	public BattleInfoPerformer GetInfoPerformer (bool isDefend) {
		return isDefend ? GetInfoPerformer (DEFEND_ID) : GetInfoPerformer (ATTACK_ID);
	}

	public bool IsWin () {
		return isWin_;
	}

	private void AssignTurnCount () {
		//loading战斗时，显示当前轮数和limitTurnCount。

		var text = string.Format (LABEL_FORMAT, turnCount_, limitTurnCount_);
		NGUIUtility.SetLabelText (text.ToString(), curTurnTxtTrans_);
		// Refreshes the prompt label each time the turn label changes.
		lbLevelPrompt.text = BattleManager.GetInstance().GetFormatPrompt();
	}

	public override void End () {
		base.End ();
		foreach (BattlePerformer performer in infoPerformerMap_.Values) {
			performer.Destroy();
			// Each info performer gets its own cleanup, and then its component is destroyed before
			// the map is cleared.
			Object.Destroy((MonoBehaviour)performer);
		}
		infoPerformerMap_.Clear();
	}
}
