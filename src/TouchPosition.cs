using UnityEngine;

// A touch as SuitShipRotate and TouchHandler take it: the same as TouchInfo.
public class TouchPosition : TouchInfo
{
	public TouchPosition(int touchID, Vector2 pos) : base(touchID, pos)
	{
	}
}
