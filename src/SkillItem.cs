/*
 * Holds per-slot UI state for a skill entry: an ID, a list index, and selected and locked flags,
 * each set and read through plain accessors.
 */
using UnityEngine;

public class SkillItem : MonoBehaviour
{
	public void Start ()
	{
		
	}
	
	public void Update ()
	{
		
	}

	public void SetID(int val)
	{
		id_ = val;
	}
	
	public int GetID()
	{
		return id_;
	}

	public void SetSelected(bool val)
	{
		isSelected_ = val;
	}
	
	public bool IsSelected()
	{
		return isSelected_;
	}

	public void SetIndex(int val)
	{
		index_ = val;
	}
	
	public int GetIndex()
	{
		return index_;
	}

	public bool IsLock()
	{
		return isLock_;
	}

	public void SetLock(bool val)
	{
		isLock_ = val;
	}
	
	private int id_ = 0;
	private bool isSelected_ = false;
	private int index_ = 0;
	
	private bool isLock_ = false;
}
