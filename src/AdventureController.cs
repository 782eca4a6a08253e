/*
 * Drives the adventure panel. On Start it sends socket command 31003 with the user id, and it
 * fills three sailor slots from the sailors held by AdventureManager. When the load succeeds, the
 * available count and the log entries go into AdventureManager, and the log list under uiGrid is
 * rebuilt. The remaining-count label is refreshed on each "NextFrame" event from the sibling
 * TabItemController and whenever a slot item invokes its callback. Slot items can also call
 * LoadLog to request the whole log again.
 */
using UnityEngine;

using System.Collections.Generic;

using MiniJson;

public class AdventureController : MonoBehaviour
{
	public GameObject[] slots;
	public Transform availTrans;

	public UIGrid uiGrid;

	private TabItemController root_;

	private int availCount;

    void Awake()
    {
        root_ = this.gameObject.GetComponent<TabItemController>();
		// Registered in Awake, before Start runs, and keyed by this instance's id so that this
		// listener is told apart from others.
		root_.AddEventListener("NextFrame", NextFrame, this.GetInstanceID().ToString());
    }

	public void NextFrame(GameObject go)
	{
		RefreshAvailCount();
	}

    void Start()
    {
		LoadLog();

		InitSlot();
    }

	private void LoadLog()
	{
		SocketNetCommand command = new SocketNetCommand(31003, OnLoadSuccess, OnLoadFail);
		command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(command);
	}

	private void OnLoadSuccess(JsonValue jsonData)
	{
		// Only the shared value is stored here; the label is updated later by RefreshAvailCount,
		// which reads the count back from the manager.
		availCount = jsonData.Get("availCount").GetInt();
		AdventureManager.GetInstance().SetAvailCount(availCount);
		AdventureManager.GetInstance().HandleLogs(jsonData.Get("riskInfo"));
		
		RefreshLog();
	}

	private void OnLoadFail(JsonValue jsonData)
	{

	}

	private void ClearAdventureSailor()
	{
		for(int i = 0; i < slots.Length; i++)
		{
			Transform item = slots[i].transform;
			while(item.childCount > 0)
			{
				// DestroyImmediate removes the child at once, so childCount falls on each pass; a
				// deferred Destroy would leave childCount unchanged and the loop would never end.
				DestroyImmediate(item.GetChild(0).gameObject);
			}
		}
	}

	private void InitSlot()
	{
		ClearAdventureSailor();
		AdventureManager.GetInstance().SetSelectClear();
		List<SailorInfo> data = AdventureManager.GetInstance().GetData();

		// Slot numbers run from 1 to 3 and map to slots[i-1], so slots needs at least three
		// entries.
		for(int i = 1; i <= 3 ; i++)
		{
			AdventureSailorItem item = AdventureSailorItem.Create(null, i);
			item.SetCallBack(RefreshAvailCount);
			item.SetLogBack(LoadLog);
			NGUIUtility.SetParent(item.gameObject, slots[i-1]);
		}

		foreach(SailorInfo info in data)
		{
			Debug.Log("info.GetRiskSlot():----------------------" + info.GetRiskSlot());
			// Uses the item created above as child 0 of its slot. A risk slot of 2 reads slots[1];
			// any value outside 1..3 throws.
			AdventureSailorItem item = slots[info.GetRiskSlot()-1].transform.GetChild(0).GetComponent<AdventureSailorItem>();
			item.Init(info, info.GetRiskSlot());
			AdventureManager.GetInstance().AddSelectSailor(info.GetRiskSlot() , item);
		}
	}


	private void RefreshAvailCount()
	{
		availCount = AdventureManager.GetInstance().GetAvailCount();
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_remain_adventure_count"), availCount), availTrans);
	}

	private void RefreshLog()
	{
		ClearItem();

		List<AdventureInfo> adventureLogs = AdventureManager.GetInstance().GetLogs();

		int i = 0;

		foreach(AdventureInfo info in adventureLogs)
		{
			AdventureLogController item = AdventureLogController.Create(info);
			// Gives each entry a unique name, "log_0", "log_1" and so on, in list order.
			item.name = "log_" + i;
			NGUIUtility.SetParent(item.gameObject, uiGrid.gameObject);
			i++;
		}

		// Called once after all entries are parented, so the grid lays them out together.
		uiGrid.Reposition();

	}

	private void ClearItem()
	{
		Transform item = uiGrid.transform;
		while(item.childCount > 0)
		{
			DestroyImmediate(item.GetChild(0).gameObject);
		}
	}
}
