/*
 * Shared starting values and the key formula that joins artifact id, level and orb into one
 * level-table key.
 */
using UnityEngine;

public static class ArtifactUtility 
{
	public const int LEVELCOUNT = 100;
	public const int STEPCOUNT = 100;
	public const int ARTIFACT_BEGIN_ID = 1;
	public const int BEGIN_ARTIFACT_LEVEL = 1;
	public const int BEGIN_ARTIFACT_BALLID = 1;
	
	public static int GetHashId(int id, int level, int ballId)
	{
		// id * 10000 + level * 100 + ballId, so (3, 2, 7) gives 30207. Keys stay distinct while
		// level and ballId are below 100.
		return id*STEPCOUNT*STEPCOUNT + level*STEPCOUNT + ballId;
	}
	
	public static KnapsackType GetKnapsackTypeForLevel()
	{
		return KnapsackType.MagicStone;
	}
}
