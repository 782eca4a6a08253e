using UnityEngine;

public class TouchPosition
{
	public int touchID;
	public Vector2 pos;

	public TouchPosition(int touchID, Vector2 pos)
	{
		this.touchID = touchID;
		this.pos = pos;
	}
}
