/*
 * Holds one fishing session's state: scene, score, bullets, time, treasures and per-fish catch
 * counts. Init starts a fresh session from scene config, Load restores one from saved JSON, and
 * Save writes the plain values back. Numeric fields pass through Encode and Decode on every write
 * and read, and both return their argument unchanged. GetCheckInfo joins the fields that the
 * manager hashes, so any change to them must be followed by a new check value.
 */
using MiniJson;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class FishInfo {
	static public string INFO_KEY_KEY = "id";
	static public string SCENE_KEY = "sceneId";
	static public string SCORE_KEY = "score";
	static public string CANNON_RATE_KEY = "cannonRate";
	static public string REMAIN_BULLET_KEY = "remainBullet";
	static public string FISH_COUNTS_KEY = "fishs";
	static public string TREASURE_COUNT_KEY = "treasureCount";
	static public string MAX_TIME_KEY = "maxFishTime";
	static public string USED_BULLET_KEY = "usedBullet";
	static public string USED_FISH_TIME_KEY = "usedFishTime";
	
	private string key_;
	private int sceneId_;
	private int score_;
	private int remainBullet_;
	private int treasureCount_;
	private float remainTime_;
	private int usedBullet_;
	private float usedTime_;
	private float cannonRate_ = 1;
	
	/// <summary>
	/// A random value from 234 to 9999, reset by Init and Load. It is appended to the check string,
	/// so the hash varies between sessions.
	/// </summary>
	private int redundancy_;
	
	/// <summary>
	/// Keys are encoded fish ids and values are encoded catch counts.
	/// </summary>
	private Dictionary<int, int> fishCountMap_ = new Dictionary<int, int>();
	
	public void Init(FishSceneConfig fishSceneConfig, string key, float cannonRate) {
		key_ = key;
		sceneId_ = fishSceneConfig.id_;
		fishCountMap_.Clear();
		
		redundancy_ = Random.Range(234, 10000);
		remainBullet_ = fishSceneConfig.bulletMaxCount_;
		remainBullet_ = this.Encode(remainBullet_);
		
		cannonRate_ = cannonRate;
		score_ = this.Encode(score_);
		treasureCount_ = fishSceneConfig.treasureCount_;
		remainTime_ = this.Encode(1f * fishSceneConfig.maxFishTime_);
		
		// Because the encoding passes values through, remainBullet_ equals bulletMaxCount_, so
		// used bullets start at 0; used time starts at 0 the same way.
		usedBullet_ = fishSceneConfig.bulletMaxCount_ - remainBullet_;
		usedTime_ = this.Encode(1f * fishSceneConfig.maxFishTime_) - remainTime_;
	}
	
	public void Load(JsonValue json) {
		redundancy_ = Random.Range(234, 10000);
		key_ = json.Get(INFO_KEY_KEY).GetString();
		sceneId_ = json.Get(SCENE_KEY).GetInt();
		score_ = Encode(json.Get(SCORE_KEY).GetInt());
		cannonRate_ = json.Get(CANNON_RATE_KEY).GetFloat();
		treasureCount_ = json.Get(TREASURE_COUNT_KEY).GetInt();
		// Rates above 2 become 0 here and then 1 below, so 3 is loaded as 1; rates under 0.1 also
		// become 1.
		if (cannonRate_ > 2f) {
			UnityEngine.Debug.LogError("fake cannon rate");
			cannonRate_ = 0;
		}
		
		if (cannonRate_ < 0.1f) {
			cannonRate_ = 1f;	
		}
		
		remainBullet_ = Encode (json.Get(REMAIN_BULLET_KEY).GetInt());
		remainTime_ = Encode (json.Get(MAX_TIME_KEY).GetFloat());
		// A save with no remaining time restarts with 240 seconds.
		if (IsNoTime()) {
			remainTime_ = Encode (240);
		}
		
		usedBullet_ = Encode (json.Get(USED_BULLET_KEY).GetInt());
		usedTime_ = Encode (json.Get(USED_FISH_TIME_KEY).GetFloat());
		
		JsonValue fishCounts = json.Get(FISH_COUNTS_KEY);
		fishCountMap_.Clear();
		
		// Without a fish count object the map stays empty.
		if (fishCounts.IsNull()) {
			return;
		}
		
		string[] keys = fishCounts.GetKeys();
		foreach (string key in keys) {
			// Keys are numeric id strings, and int.Parse throws FormatException on any other key.
			int fishId = Encode(int.Parse(key));
			int fishCount = Encode(fishCounts.Get(key).GetInt());
			fishCountMap_[fishId] = fishCount;
		}
	}
		
	/// <summary>
	/// Builds a scene's first save from its config, with zero bullets and zero time used. It has no
	/// score, cannon rate, treasure or count entries.
	/// </summary>
	static public JsonValue SetupSave(string key, int sceneId) {
		FishSceneConfig fishSceneConfig = FishConfigManager.GetInstance().GetSceneConfig(sceneId);
		
		JsonValue fishInfo = new JsonValue();
		fishInfo.Add(INFO_KEY_KEY, key);
		fishInfo.Add(SCENE_KEY, fishSceneConfig.id_);
		fishInfo.Add(MAX_TIME_KEY, 1.0 * fishSceneConfig.maxFishTime_);
		fishInfo.Add(REMAIN_BULLET_KEY, fishSceneConfig.bulletMaxCount_);
		fishInfo.Add(USED_BULLET_KEY, 0);
		fishInfo.Add(USED_FISH_TIME_KEY, 0);
		
		return fishInfo;
	}
	
	public JsonValue Save() {
		JsonValue fishInfo = new JsonValue();
		fishInfo.Add(INFO_KEY_KEY, key_);
		fishInfo.Add(SCENE_KEY, sceneId_);
		fishInfo.Add(CANNON_RATE_KEY, cannonRate_);
		fishInfo.Add(SCORE_KEY, Decode(score_));
		fishInfo.Add(REMAIN_BULLET_KEY, Decode(remainBullet_));
		fishInfo.Add(TREASURE_COUNT_KEY, treasureCount_);
		fishInfo.Add(MAX_TIME_KEY, 1.0 * Decode(remainTime_));
		fishInfo.Add(USED_BULLET_KEY, Decode(usedBullet_));
		fishInfo.Add(USED_FISH_TIME_KEY, 1.0 * Decode(usedTime_));
		
		JsonValue countJson = new JsonValue();
		foreach (KeyValuePair<int, int> pair in fishCountMap_) {
			int count = Decode(pair.Value);
			// Zero counts are left out, so the count object lists only fish that were caught.
			if (count == 0) {
				continue;
			}
			countJson.Add(Decode(pair.Key).ToString(), count);
		}
		
		fishInfo.Add(FISH_COUNTS_KEY, countJson);
		
		return fishInfo;
	}
	
	public string GetCheckInfo() {
		StringBuilder sb = new StringBuilder();
		// Remaining and used time are not appended, so CutDownTime does not change the checked
		// string.
		sb.Append(sceneId_);
		sb.Append(score_);
		sb.Append(cannonRate_);
		sb.Append(remainBullet_);
		sb.Append(treasureCount_);
		sb.Append(usedBullet_);
		foreach (KeyValuePair<int, int> pair in fishCountMap_) {
			sb.Append(pair.Key);
			sb.Append(pair.Value);
		}
		sb.Append(redundancy_);
		
		return sb.ToString();
	}
	
	public int GetRemainBullet () {
		return Decode(remainBullet_);
	}
	
	public int GetFishCount(int id) {
		int realId = Encode(id);
		if (fishCountMap_.ContainsKey(realId)) {
			return Decode(fishCountMap_[realId]);
		}
		return 0;
	}
	
	public int IncFishCount(int id) {
		int realId = Encode(id);
		if (fishCountMap_.ContainsKey(realId)) {
			// Example: the first call stores 1 and returns 1, and a second call returns 2.
			int count = Decode(fishCountMap_[realId]) + 1;
			fishCountMap_[realId] = Encode(count);
		}
		else {
			fishCountMap_[realId] = Encode(1);
		}
		
		return Decode(fishCountMap_[realId]);
	}
	
	public int GetSceneId() {
		return sceneId_;	
	}
	
	public string  GetKey() {
		return key_;
	}
	
	public int GetScore() {
		return Decode (score_);
	}
	
	public float GetCannonRate() {
		return cannonRate_;
	}
	
	public int GetUsedBullet() {
		return usedBullet_;
	}
	
	public long GetUsedTime() {
		// Truncates toward zero, so 12.7 seconds is reported as 12.
		return (long)usedTime_;
	}
	
	public int AddScore(int score) {
		// Reads and writes through Decode and Encode so the stored form stays consistent.
		int newScore = GetScore() + score;
		score_ = Encode(newScore);
	
		return newScore;
	}
	
	private int Decode(int value) {
		return value;
	}
	
	private int Encode(int value) {
		return value;		
	}
	
	private float Decode(float value) {
		return value;
	}
	
	private float Encode(float value) {
		return value;
	}
	
	public int GetTreasureCount() {
		return treasureCount_;
	}
	
	public void DecTreasureCount() {
		treasureCount_ --;
	}
	
	public bool IsFinish() {
		// The session counts as finished once bullets reach 0, whatever time remains.
		return GetRemainBullet() <= 0;
	}
	
	public void DecBullets() {
		remainBullet_ = Encode (GetRemainBullet() - 1);
		usedBullet_ = Encode (GetUsedBullet() + 1);
	}
	
	public int GetRemainTime() {
		return (int)Decode(remainTime_);
	}
	
	public void CutDownTime(float deltaTime) {
		float remainTime = Decode(remainTime_);
		remainTime -= deltaTime;
		remainTime_ = Encode(remainTime);
		
		float usedTime = Decode(usedTime_);
		usedTime += deltaTime;
		usedTime_ = Encode(usedTime);
	}
	
	public void SetNull() {
		key_ = System.String.Empty;
		fishCountMap_.Clear();
		// Clears everything except scene, score, cannon rate and treasure count.
		remainBullet_ = Encode(0);
		remainTime_ = Encode(0);
		usedBullet_ = Encode(0);
		usedTime_ = Encode(0);
	}
	
	public void SetNoTime() {
		// The manager calls this before saving, so a timed-out session is saved with no bullets as
		// well.
		remainBullet_ = Encode(0);
		remainTime_ = Encode(0);
	}
	
	public bool IsNoTime() {
		return GetRemainTime() <= 0;
	}
}
