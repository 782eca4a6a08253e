/*
 * Runs a fishing session as a scene singleton. Init and BaseInit load fish and scene config for
 * one scene; StartGame or ContinueGame then creates the FishInfo, starts the background and spawn
 * coroutines and unpauses. Each frame Update checks FishInfo against an MD5 check value, counts
 * down time and commits the session when time runs out, while Shoot and CaughtFish change bullets,
 * score and treasures. Every change to checked FishInfo fields must be followed by GenCheckValue;
 * otherwise the next Update treats the data as tampered, clears the session and commits it.
 */
using MiniJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FishManager : MonoBehaviour {
	public FishGroupManager groupManager_;
	public FishPathManager pathManager_;
	public FishPanelController fishController_;
	
	public Camera uiCamera_;
	public Transform toolHolder_;
	public Transform fishHolder_;
	
	public GameObject[] fishBacks_;
	public Vector2 depthRange_;
	public float backZDepth_;
	
	public GameObject preFishTipEffect_;
	public bool isChangeValue_;
	
	[System.Serializable]
	public class RatePair {
		/// <summary>
		/// The cumulative generation weight up to and including this fish, not the fish's own
		/// weight.
		/// </summary>
		public float rate_;
		public int id_;
		public RatePair(int id, float rate) {
			rate_ = rate;
			id_ = id;
		}
	}
	
	private static string FISH_CONFIG_PATH = "GameConfigFish";
	private static string FISH_SCENE_CONFIG_PATH = "GameConfigFishScene";
	
	private Dictionary<int, FishConfig> fishConfigMap_ = new Dictionary<int, FishConfig>();
	private FishSceneConfig fishSceneConfig_ = new FishSceneConfig();
	private FishCannonConfig fishCannonConfig_ = new FishCannonConfig();
	private List<RatePair> fishRates_ = new List<RatePair>();
	/// <summary>
	/// Treasure ids from the start message, handed out one per treasure drop.
	/// </summary>
	private Queue<long> treasureIds_ = new Queue<long>();
	
	private static FishManager instance_;
	private float curDepth_;
	/// <summary>
	/// Starts paused, so Update neither counts time nor spawns before a game starts.
	/// </summary>
	private bool isPause_ = true;
	
	public void Awake() {
		if (instance_ != null) {
			Debug.Log("Constructor twice!!!" + gameObject.name);
		}
		
		// A second instance only logs a message and then replaces the first.
		instance_ = this;
		curDepth_ = depthRange_.x;
	}
	
	public static FishManager GetInstance() {
		return instance_;
	}
	
	public void StartGame(JsonValue json) {
		fishInfo_ = new FishInfo();
		// The cannon config's caught rate becomes the session's cannon rate.
		fishInfo_.Init(fishSceneConfig_, json.Get("id").GetString(), fishCannonConfig_.caughtRate_);
		fishController_.StartGame();
		StartCoroutine(DelayCompute());
		StartCoroutine(AutoGenFish());
		
		isPause_ = false;
		isCheat_ = false;
		OnGetTreasures(json);
		
		// Writes the fresh state to the save file and then records its check value.
		Save();
		GenCheckValue();
	}
	
	public void ContinueGame(JsonValue fishJson) {
		fishInfo_ = new FishInfo();
		fishInfo_.Load(fishJson);
		
		// On a scene mismatch it returns before starting anything, so the manager stays paused.
		if (fishInfo_.GetSceneId() != sceneId_) {
			Debug.LogError ("the player make a fake fish info ");
			return;
		}
		
		fishController_.StartGame();
		StartCoroutine(DelayCompute());
		StartCoroutine(AutoGenFish());
		
		isPause_ = false;
		isCheat_ = false;
		
		GenCheckValue();
	}
	
	public void GenCheckValue() {
		string key = fishInfo_.GetCheckInfo();
		key += GlobalConfig.FISH_KEY;
		// The hash of the hash is also kept in GlobalConfig, and CheckData requires both copies to
		// match.
		dataCheckValue_ = Md5Sum.Encode(key);
		GlobalConfig.fishDataRecheckValue_ = Md5Sum.Encode(dataCheckValue_);
	}
	
	bool CheckData() {
		string key = fishInfo_.GetCheckInfo();
		key += GlobalConfig.FISH_KEY;
		
		string checkKey = Md5Sum.Encode(key);
		if (dataCheckValue_ != checkKey) {
			return false;
		}
		
		if (Md5Sum.Encode(dataCheckValue_) != GlobalConfig.fishDataRecheckValue_) {
			return false;
		}
		
		return true;
	}
	
	public void Init(int sceneId, string userId) {
		sceneId_ = sceneId;
		userId_  = userId;
		
		BaseInit();
	}
	
	public void BaseInit() {
		JsonValue root = HTUtility.LoadJsonConfig(FISH_CONFIG_PATH).Get("root");
		fishConfigMap_.Clear();
		fishRates_.Clear();
		
		float pro = 0;
		for (int i = 0; i < root.GetLength(); ++i) {
			JsonValue item = root.Get(i);
			int sceneId = item.Get("sceneId").GetInt();
			// Only entries for the current scene are kept, and each adds its genRate_ to the
			// running total. Example: rates 3, 5 and 2 give cumulative pairs 3, 8 and 10, and
			// fishProCount_ becomes 10.
			if (sceneId != sceneId_) {
				continue;
			}
			
			FishConfig config = new FishConfig();
			config.Init(item);
			fishConfigMap_[config.id_ ] = config;
			
			pro += config.genRate_;
			fishRates_.Add(new RatePair(config.id_, pro));
		}
		fishProCount_ = pro;
		// The scene must define fish id 2, otherwise the dictionary indexer throws
		// KeyNotFoundException; this config is the fallback in GetFishConfig.
		fishDefaultConfig_ = fishConfigMap_[2];
		
		JsonValue sceneRoot = HTUtility.LoadJsonConfig(FISH_SCENE_CONFIG_PATH).Get("root");
		for (int i = 0; i < sceneRoot.GetLength(); ++i) {
			JsonValue sceneItem = sceneRoot.Get(i);
			int sceneId = sceneItem.Get("sceneId").GetInt();
			if (sceneId != sceneId_) {
				continue;
			}
			
			fishSceneConfig_ = new FishSceneConfig();
			fishSceneConfig_.Init(sceneItem);
			fishCannonConfig_ = new FishCannonConfig();
			fishCannonConfig_.Init(sceneItem);
			
			break;
		}
	}
	
	public void Save() {
		// A timed-out session is saved with zero bullets as well as zero time.
		if (fishInfo_.IsNoTime()) {
			fishInfo_.SetNoTime();
		}
		
		JsonValue json = new JsonValue();
		json.Add("root", fishInfo_.Save());
		HTUtility.WriteJsonToFile(json, GlobalConfig.GetFishLogPath(userId_, sceneId_));
		
		ConfigFileManager.GetInstance ().AddMd5File (GlobalConfig.GetFishLogPath(userId_, sceneId_));
	}
	
	public void SaveNull() {
		JsonValue json = new JsonValue();
		// Writes an empty JSON object, which clears the session from the save file.
		HTUtility.WriteJsonToFile(json, GlobalConfig.GetFishLogPath(userId_, sceneId_));
		
		ConfigFileManager.GetInstance().AddMd5File(GlobalConfig.GetFishLogPath(userId_, sceneId_));
	}
	
	public void SetRankData(FishRankData fishRankData) {
		fishRankData_ = fishRankData;
	}
	
	public FishRankData  GetRankData() {
		return fishRankData_;
	}
	
	public void Update() {
		
		if (isChangeValue_) {
			// Changes a count without a new check value, so CheckData fails below and the cheat
			// path runs.
			fishInfo_.IncFishCount(UnityEngine.Random.Range(0, 2));
			isChangeValue_ = false;
		}
		
		// On a failed check it sets the cheat flag, clears the session, commits it and pauses.
		if (fishInfo_ != null && fishInfo_.IsFinish() == false) {
			if (CheckData () == false) {
				Debug.Log ("cheated");
				isCheat_ = true;
				fishInfo_.SetNull();
				CommitImpl();
				Pause (true);
				return;
			}
		}
		if (isPause_ == false) {
			if (fishInfo_.IsFinish() == false) {
				// The time fields are outside the check string, so ticking them needs no new check
				// value.
				fishInfo_.CutDownTime(Time.deltaTime);
				fishController_.AssignTime();
				if (fishInfo_.IsNoTime()) {
					Save ();
					Pause(true);
					CommitImpl();
				}	
			}
		}
	}
	
	public void SetCheat(bool val) {
		isCheat_ = val;
	}
	public bool IsCheat() {
		return isCheat_;	
	}
	
	private bool isCheat_;
	
	public void Pause(bool isPause) {
		isPause_ = isPause;
		if (isPause) {
			iTween.Pause();	
		}
		else {
			iTween.Resume();	
		}
	}
	
	IEnumerator DelayCompute() {
		// Yielding an integer waits one frame; the number itself is ignored.
		yield return 5;
		
		// Backgrounds are indexed from scene id 1, so scene 1 uses fishBacks_[0]. The anchor's z
		// is set to the tool holder's local z of the world point (0, backZDepth_, 0).
		back_ = HTUtility.BuildPrefab(fishBacks_[sceneId_ - 1], toolHolder_);		
		UIAnchor anchor = back_.GetComponent<UIAnchor>();
		Vector3 zPos = toolHolder_.InverseTransformPoint(new Vector3(0, backZDepth_, 0));
		anchor.fixedZ = zPos.z;
	}
	
	private FishConfig fishDefaultConfig_;
	private float fishProCount_;
	private FishInfo fishInfo_;
	private GameObject back_;
	private int sceneId_;
	private string userId_;
	private FishRankData fishRankData_;
	private bool isSuccessFish_;
	
	private string dataCheckValue_;
	
	private void OnGetTreasures(JsonValue json) {
		JsonValue idArray = json.Get("ids");
		if (idArray.IsNull()) {
			return;
		}
		
		treasureIds_.Clear();
		for (int i = 0; i != idArray.GetLength(); ++i) {
			treasureIds_.Enqueue(idArray.Get(i).GetLong());
		}		
	}
	
	IEnumerator AutoGenFish() {
		while (true) {
			// Spawns one group and then waits the scene's generateTime_; while paused it checks
			// again every frame.
			if (!isPause_) {
				GetInstance().GenFishGroup();
				yield return new WaitForSeconds(fishSceneConfig_.generateTime_);	
			}
			else {
				yield return 1;	
			}
		}
	}
	
	public FishGroup GenFishGroup() {
		// Example with pairs 3, 8 and 10: a draw of 4.2 is first below 8, so it selects the second
		// fish.
		float rate = UnityEngine.Random.Range(0, fishProCount_);
		int selectFish = fishRates_[0].id_;
		foreach (RatePair pair in fishRates_) {
			if (rate < pair.rate_) {
				selectFish = pair.id_;
				break;
			}
		}
		
		GameObject fishGroup = groupManager_.GetGroup(selectFish);
		FishGroup group = fishGroup.GetComponent<FishGroup>();
		fishGroup.transform.parent = fishHolder_;
		group.StartSwim(pathManager_.GetPath(), curDepth_, GetSceneSpeedRate());
		// Each group steps the spawn depth down by its size, and once the depth falls below
		// depthRange_.y it restarts at depthRange_.x.
		curDepth_ -= group.GetZSize();
		curDepth_ = curDepth_ < depthRange_.y ? depthRange_.x : curDepth_;
		
		return group;
	}
	
	public FishSceneConfig GetFishSceneConfig() {
		return fishSceneConfig_;
	}
	
	public FishCannonConfig GetFishCannonConfig() {
		return fishCannonConfig_;
	}
	
	public float GetCannonRate() {
		return fishInfo_.GetCannonRate();	
	}
	
	public int GetSceneId() {
		return sceneId_;
	}
	
	public float GetSceneRate() {
		// Divides the damp factor by the score and caps the result at the cannon rate. Damp 1000
		// and score 500 give 2, so a cannon rate of 1 wins. With score 0 and a positive damp
		// factor the quotient is infinity, and the cannon rate is returned.
		return Mathf.Min((float)this.fishSceneConfig_.sceneDampFactor_ / (1.0f * fishInfo_.GetScore()), fishInfo_.GetCannonRate());
	}	
	
	public FishPanelController GetFishController() {
		return fishController_;
	}
	
	public Camera GetCamera() {
		return uiCamera_;
	}
	
	public Transform GetFishHolder() {
		return fishHolder_;
	}
	
	public Transform GetToolHolder() {
		return toolHolder_;
	}
	
	public FishInfo GetFishInfo() {
		return fishInfo_;
	}
	
	public GameObject GetPreFishTipEffect() {
		return preFishTipEffect_;
	}
	
	public FishConfig GetFishConfig(int id) {
		if (fishConfigMap_.ContainsKey(id)) {
			return fishConfigMap_[id];
		}
		
		// Unknown ids fall back to the id 2 config from BaseInit.
		Debug.Log("no fish configf found error " + id);
		return fishDefaultConfig_;
	}
	
	public float GetSceneSpeedRate() {
		return fishSceneConfig_.sceneSpeedRate_;
	}
	
	public void CaughtFish(Fish fish) {
		FishConfig config = GetFishConfig(fish.id_);
		fishInfo_.IncFishCount(fish.id_);
		int oldScore = fishInfo_.GetScore();
		fishInfo_.AddScore(config.score_);
		fishController_.AddCoin(oldScore, config.score_);
		// A treasure drops only while the treasure count and the queued ids both remain, and then
		// with chance treasureRate_: a rate of 0.3 drops on about 30% of catches.
		if (fishInfo_.GetTreasureCount() <= 0) {
			return;
		}
		
		if (treasureIds_.Count <= 0) {
			return;
		}
		
		if (config.treasureRate_ > UnityEngine.Random.value) {
			long treasureId = treasureIds_.Dequeue();
			FetchTreasure(treasureId);
			fishInfo_.DecTreasureCount();
		}
	}
	
	void FetchTreasure(long treasureId) {
		// Sent without blocking and without the global handler; the failure callback does nothing.
		SocketNetCommand command = new SocketNetCommand((short)22204, OnResponseTreasure, OnResponseTreasureFail);
		command.AddField("id", treasureId);
		command.SetIsBlock(false);
		command.SetDoGlobalHandle(false);
		SocketManager.GetInstance().Send(command);
	}
	
	void OnResponseTreasure(JsonValue json) {
		NetUtility.ProcessCurrency(json, true);
	}
	
	void OnResponseTreasureFail(JsonValue json) {
	}
	
	public void Shoot() {
		fishInfo_.DecBullets();
		// The bullet count is part of the check string, so the check value is renewed straight
		// away.
		GenCheckValue();
		if (fishInfo_.IsFinish()) {
			// The last bullet commits the session after a 2-second delay.
			StartCoroutine(DelayFinish());
		}
	}
	
	public IEnumerator DelayFinish() {
		yield return new WaitForSeconds(2f);
		
		CommitImpl();
	}
	
	public void CommitImpl() {
		FishCommitHelper helper = new FishCommitHelper(fishInfo_, PlayerInfo.GetInstance().GetUserId());
		helper.SetFinishCallback(ToMainScene);
		// ToMainScene runs as the finish callback and receives the commit reply.
		helper.Send(null);
	}
	
	public void ToMainScene(JsonValue json) {
		// Clears the save, shows the result panel and adds the reply's score to the player's
		// coins.
		FishManager.GetInstance().SaveNull();
		int costCoin = FishManager.GetInstance().GetFishSceneConfig().costCoin_;
		int earnCoin = json.Get("score").GetInt();
		FishManager.GetInstance().SetIsSuccesFish();
		FishResultPanel.Create(costCoin, earnCoin);
		PlayerInfo.GetInstance().AddCoin(earnCoin);
	}
	
	public void SetIsSuccesFish() {
		isSuccessFish_ = true;
	}
	
	public int GetRemainTime() {
		return fishInfo_.GetRemainTime();
	}
}
