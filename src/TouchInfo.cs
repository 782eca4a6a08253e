/*
 * Pairs a touch's id with its 2D position, both public and mutable.
 */
using UnityEngine;

public class TouchInfo
{
	public int touchID;
	public Vector2 pos;

	public TouchInfo(int touchID, Vector2 pos)
	{
		this.touchID = touchID;
		this.pos = pos;
	}
}
