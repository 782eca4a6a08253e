/*
 * Scene-level singleton that holds the adventure state shared by the panel and its slot items. It
 * keeps the sailors listed for view, the map from slot number to selected slot item used for
 * commit, the parsed log entries and the available count. AddSelectSailor keeps a sailor from
 * being selected in two slots by resetting any other slot that holds the same sailor id.
 * GetCanAdventureSaiLors filters the current ship's crew down to sailors who are idle.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class AdventureManager : MonoBehaviour 
{
	private int availCount_;

	/// <summary>
	/// 可选择的进入冒险的船员列表 for view
	/// </summary>
	private List<SailorInfo> adventureSailorMap_ = new List<SailorInfo>();

	/// <summary>
	/// 选中的探险船员列表 for commit
	/// </summary>
	private Dictionary<int, AdventureSailorItem> adventureSelectSailor_ = new Dictionary<int, AdventureSailorItem>();

	private List<AdventureInfo> logData_ = new List<AdventureInfo>();

	// 实例
	private static AdventureManager instance_;
	/// <summary>
	/// Returns null until Awake has run on some instance.
	/// </summary>
	public static AdventureManager GetInstance()
	{
		return instance_;
	}
	
	void Awake()
	{
		// A second instance only logs an error; it still replaces the stored instance.
		if (instance_)
		{
			Debug.LogError("Constructor twice!!!");
		}
		instance_ = this;
	}
	
    /// <summary>
    /// 清空
    /// </summary>
	public void Clear()
	{
		adventureSailorMap_.Clear();
		SetSelectClear();
		logData_.Clear();
		availCount_ = 0;
	}

    /// <summary>
    /// 选中清空
    /// </summary>
	public void SetSelectClear()
	{
		adventureSelectSailor_.Clear();
	}


	public void AddAdventureSailor(SailorInfo info)
	{
		adventureSailorMap_.Add(info);
	}

	public void RemoveAdventureSailor(SailorInfo info)
	{
		adventureSailorMap_.Remove(info);
	}

	public List<SailorInfo> GetData()
	{
		return adventureSailorMap_;
	}

	public void SetAvailCount(int availCount)
	{
		availCount_ = availCount;
	}

	public int GetAvailCount()
	{
		return availCount_;
	}

	/// <summary>
	/// If the slot is free, any other slot holding the same sailor is cleared first and the new
	/// item is then stored. If the slot is already taken, the stored item is kept and the new item
	/// is not stored; only duplicates of the stored item in other slots are cleared.
	/// </summary>
	public void AddSelectSailor(int slot, AdventureSailorItem item)
	{
		if(!adventureSelectSailor_.ContainsKey(slot))
		{
			HandleTheSame(slot, item, adventureSelectSailor_);
			adventureSelectSailor_.Add(slot, item);
			return;
		}

		AdventureSailorItem itemOld = adventureSelectSailor_[slot];
		HandleTheSame(slot, itemOld, adventureSelectSailor_);
				
	}

	/// <summary>
	/// Matches entries by sailor id while skipping the given slot. Each match is reset to the
	/// AddSailor state and its sailor info is cleared. Removal waits until after the loop because
	/// changing a Dictionary while enumerating it throws; only the last matching key is removed.
	/// </summary>
	private void HandleTheSame(int slot, AdventureSailorItem adventure, Dictionary<int, AdventureSailorItem> adventureSelectSailor)
	{
		int theKey = -1;
		foreach(KeyValuePair<int, AdventureSailorItem> item in adventureSelectSailor)
		{
			if(adventure.sailorInfo_.GetID() == item.Value.sailorInfo_.GetID() && item.Value.index_ != slot)
			{
				item.Value.sailorInfo_.SetRiskSlot(0);
				item.Value.curState_ = AdventureState.AddSailor;
				item.Value.SetCurItemState();
				item.Value.sailorInfo_ = null;
				theKey = item.Key;
			}
		}

		if(theKey != -1)
		{
			RemoveSelectSailor(theKey);
		}
	}
	public void RemoveSelectSailor(int slot)
	{
		adventureSelectSailor_.Remove(slot);
	}

	public Dictionary<int, AdventureSailorItem> GetSelectSailor()
	{
		return adventureSelectSailor_;
	}

	public void HandleLogs(JsonValue jsonData)
	{
		// Replaces the previous log entries instead of appending to them.
		logData_.Clear();

		for(int i = 0; i < jsonData.GetLength(); i++)
		{
			AdventureInfo info = new AdventureInfo();
			info.Init(jsonData.Get(i));
			logData_.Add(info);
		}
	}

	public List<AdventureInfo> GetLogs()
	{
		return logData_;
	}

	/// <summary>
	/// Returns crew members who are neither working nor on an adventure, leaving out the passed
	/// sailor by id; with null, all idle crew are returned.
	/// </summary>
	public List<SailorInfo> GetCanAdventureSaiLors(SailorInfo sailorInfo)
	{
		List<SailorInfo> list = new List<SailorInfo>();
		// Enumerates a copy of the ship's sailor list rather than the original list.
		List<SailorInfo> listSailor = new List<SailorInfo>(PlayerInfo.GetInstance().GetCurShip().GetSailorList());
		
		list.Clear();
		foreach(SailorInfo info in listSailor)
		{
			if(!info.IsWorking() && !info.GetIsRisking())
			{
				if(sailorInfo == null)
				{
					list.Add(info);						
				}
				else
				{
					if(info.GetID() != sailorInfo.GetID())
					{
						list.Add(info);
					}
				}
			}
		}
		return list ;
	}
}
