/*
 * Holds shared static positions stepping by 90 along x from 0 to 360, plus three top positions
 * matching the middle steps.
 */
using UnityEngine;

public class SpritePosConfig
{
	/// <summary>
	/// These are mutable statics, so a change here is seen by every user.
	/// </summary>
	public static Vector3 pos1 = new Vector3(0f, 0f, 0f);
	public static Vector3 pos2 = new Vector3(90f, 0f, 0f);
	public static Vector3 pos3 = new Vector3(180f, 0f, 0f);
	public static Vector3 pos4 = new Vector3(270f, 0f, 0f);
	public static Vector3 pos5 = new Vector3(360f, 0f, 0f);
	public static Vector3 topPos2 = new Vector3(90f, 0f, 0f);
	public static Vector3 topPos3 = new Vector3(180f, 0f, 0f);
	public static Vector3 topPos4 = new Vector3(270f, 0f, 0f);
}
