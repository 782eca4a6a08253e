/*
 * Ship id constants, plus a helper that packs id, level and step into one int.
 */
using UnityEngine;

public static class ShipUtility
{
	public const int LEVELCOUNT = 100;
	public const int STEPCOUNT = 100;
	public const int WARSHIP_BEGIN_ID = 100;
	public const int BEGIN_WARSHIP_LEVEL = 1;
	public const int BEGIN_WARSHIP_STEP = 0;
	
	public const int NO_CLOTH_ID = 0;
	
	public static int GetHashId(int id, int level, int step){
		// Example: id 101, level 3 and step 2 give 1,010,302; results stay unique while level and
		// step stay below 100.
		return id * STEPCOUNT * LEVELCOUNT + level * STEPCOUNT + step;
	}
		
}
