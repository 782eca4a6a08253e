/*
 * Holds a battle treasure's id and turn index, set by Init and read back through getters.
 */
using UnityEngine;

public class BattleTreasureInfo
{
	private string id_;

	private int turnIndex_;

	public void Init(string id, int turnIndex)
	{
		turnIndex_ = turnIndex;
        id_ = id;
	}

	public string GetId()
	{
		return id_;
	}

	public int GetTurnIndex()
	{
		return turnIndex_;
	}
}
