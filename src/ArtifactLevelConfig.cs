/*
 * One row of the artifact level table. For an artifact id, level and orb it holds the exp
 * threshold, upgrade coin cost, and the property index and value the row grants. ArtifactManager
 * stores rows under GetHashId, and CompareTo orders rows by that key.
 */
using System;
using MiniJson;

public class ArtifactLevelConfig :IComparable
{
	private int id_;
	private int ballId_;
	private int level_;
	private int costCoin_;
	private int exp_;
	private int curPro_;
	private int curProValue_;
	
	public ArtifactLevelConfig()
	{
	}
	
	public void Init(JsonValue requireJson)
	{
		id_ = requireJson.Get("id").GetInt();
		exp_ = requireJson.Get("exp").GetInt();
		level_ = requireJson.Get("level").GetInt();
		ballId_ = requireJson.Get("ballId").GetInt();
		costCoin_ = requireJson.Get("costCoin").GetInt();
		curPro_ = requireJson.Get("curPro").GetInt();
		curProValue_ = requireJson.Get("curProValue").GetInt();
	}
	
	public int GetId()
	{
		return id_;
	}
	
	public int GetLevel()
	{
		return level_;
	}
	
	public int GetBallId()
	{
		return ballId_;
	}

	public int GetCostCoin()
	{
		// The raw cost goes through the session discount for artifact upgrades on every call, so
		// the result can differ from the loaded value.
		return SessionManager.GetInstance().GetDiscountResult(DiscountServiceID.ARTIFACT_UPGRATECOST, costCoin_);
	}

	public int GetExp()
	{
		return exp_;
	}
	
	public int GetCurPro()
	{
		return curPro_;
	}
	
	public int GetCurProValue()
	{
		return curProValue_;
	}
	
	public int GetHashId()
	{
		// Example: id 2, level 3, orb 4 gives key 20304.
		return ArtifactUtility.GetHashId(id_, level_, ballId_);
	}
	
	// for compare
	public int CompareTo(object other)
	{
		// Anything that is not a row compares as equal.
		if(!(other is ArtifactLevelConfig)) {
			return 0;
		}
		
		const int bigger = -1;
		const int smaller = 1;
		ArtifactLevelConfig compare = (ArtifactLevelConfig)other;
		// bigger is -1, so the row with the smaller key sorts first, giving ascending order.
		if(GetHashId() < compare.GetHashId()) {
			return bigger;
		}
		if(GetHashId() == compare.GetHashId()) {
			return 0;
		}
		
		return smaller;
	}
}
