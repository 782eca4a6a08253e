/*
 * Holds one artifact's id, level and per-orb exp for the player. Exp values live in one dictionary
 * keyed by LEVELCOUNT * level + ballId, so each level keeps its own seven orb values.
 * Load(JsonValue) fills it from save data, Load(int) builds a not-yet-lit placeholder with zero
 * exp, and ArtifactManager reads and changes exp through GetExpByBallId and SetExpByBallId.
 */
using MiniJson;
using System.Collections.Generic;

public class ArtifactInfo 
{
	private int id_ = ArtifactUtility.ARTIFACT_BEGIN_ID;
	private int level_ = ArtifactUtility.BEGIN_ARTIFACT_LEVEL;
	
	/// <summary>
	/// Key example: level 3, orb 5 gives 100 * 3 + 5 = 305.
	/// </summary>
	private Dictionary<int, int> ballExps_ = new Dictionary<int, int>();
	
	private const int BEGIN_ARTIFACT_EXP = 0;
	private const int LEVELCOUNT = 100;
	
	private int cruprovalue_;
	private int costcoin_;
	private bool IsLock_ = false;
	
	public ArtifactInfo()
	{
	}
	
	#region for build
	
	public void Load(JsonValue json)
	{
		id_ = json.Get("id").GetInt();
		level_ = JsonUtility.GetInt(json, "level", 1);
		
		// Orbs run 1 to 7 and are read from "exp1" to "exp7". They are stored only under the
		// loaded level, which defaults to 1 when missing.
		for(int ballId = 1; ballId < 8; ballId++) {
			int exp = json.Get("exp" + ballId).GetInt();
			int key = LEVELCOUNT * level_ + ballId;
			ballExps_[key] = exp;
		}
		// Both Load overloads set this flag to true.
		IsLock_ = true;
	}
	//display(未点亮的)
	public void Load(int id)
	{
		id_ = id;
		level_ = ArtifactUtility.BEGIN_ARTIFACT_LEVEL; 
		for(int ballId = 1; ballId < 8; ballId++) {
			int key = LEVELCOUNT * level_ + ballId;
			ballExps_[key] = BEGIN_ARTIFACT_EXP;
		}
		IsLock_ = true;
	}
	
	/// <summary>
	/// Only id and level are written; orb exp is not.
	/// </summary>
	public JsonValue ToJson()
	{
		JsonValue json = new JsonValue();
		json.Add("id", id_);
		json.Add("level", level_);
		
		return json;
	}
	
	/// <summary>
	/// Returns a new instance; this one is left unchanged.
	/// </summary>
	public ArtifactInfo InitSet(int id)
	{
		ArtifactInfo info = new ArtifactInfo();
		info.id_ = id;
		info.level_ = ArtifactUtility.BEGIN_ARTIFACT_LEVEL;
		return info;
	}
	
	public bool GetIsLock()
	{
		return IsLock_;
	}
	
	public void SetIsLock(bool islock)
	{
		IsLock_ = islock;
	}
	#endregion
	
	#region for logic
	
	public int GetExpByBallId(int ballId, int level)
	{
		int key = LEVELCOUNT * level + ballId;
		// Missing keys, such as levels never loaded, read as 0.
		if(!ballExps_.ContainsKey(key)) {
			return BEGIN_ARTIFACT_EXP;
		}
		return ballExps_[key];
	}
	
	public void SetExpByBallId(int ballId, int level, int exp)
	{
		int key = LEVELCOUNT * level + ballId;
		ballExps_[key] = exp;
	}
	
	#endregion
	public void SetupData()
	{
		// Level keeps its initial value, so this gives id 1 at the begin level with no stored exp.
		id_ = 1;
	}
	
	public int GetId()
	{
		return id_;
	}
	
	public int GetLevel()
	{
		return level_;
	}
	
	public int IncLevel()
	{
		level_++;
		return level_;
	}
	
	public void SetLevel(int level)
	{
		level_ = level;
	}
	
	public int GetCurproValue()
	{
		return cruprovalue_;
	}
	
	public int GetCostCoin()
	{
		return costcoin_;
	}
	
	/// <summary>
	/// Callers pass a level: 1-3 gives 2, 4-6 gives 3, 7-8 gives 4, and anything else, including 0
	/// and 9 upward, gives 5.
	/// </summary>
	public int GetColor(int id)
	{
		int quality=0;
		if(id > 0 && id < 4) {
				quality =2;
		} else if(id >= 4 && id < 7) {
			quality =3;
		} else if(id >= 7 && id < 9) {
			quality =4;
		} else {
			quality = 5;
		}
		return quality;
	}
}
