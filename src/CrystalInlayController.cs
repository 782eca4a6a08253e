/*
 * A tapped slot becomes selectSlot_, and a tapped crystal row becomes currentItem_. OnInlay and
 * OnRemove check the selected slot, then send a socket request with the cabin index and slot. The
 * reply writes the cabin's crystal map and redraws. ActiveTab shows the tab and clears the row
 * choice, and NextFrame draws slots and rows.
 */
using System.Collections.Generic;
using UnityEngine;

// Inlay tab: the four crystal slots of a military cabin (opened by the cabin's level) and the
// crystals owned; a chosen crystal goes into the chosen empty slot, or a slot's crystal comes out.
public class CrystalInlayController : TabItemController
{
	const string GUI_PATH = "GUI/Crystal/CrystalInlayPanel";
	/// <summary>
	/// Socket request codes for putting a crystal in and taking one out.
	/// </summary>
	const short REQUEST_INLAY = 21111;
	const short REQUEST_REMOVE = 21112;
	const int SLOT_COUNT = 4;
	const string LABEL_NAME = "Label";
	const string ICON_NAME = "IconSprite";
	const string LOCK_NAME = "LockSprite";
	const string SELECT_NAME = "Select";
	/// <summary>
	/// NGUI colour markup wraps the bonus value, e.g. "{type} [6DDD28]+30[-]".
	/// </summary>
	const string CRYSTAL_ADD_FORMAT = "{0} [6DDD28]+{1}[-]";

	public UIGrid uiGrid;
	public GameObject[] slotObjs;
	public Transform inlayLabelTrans;
	public Transform removeLabelTrans;

	private CabinInfo cabin_;
	/// <summary>
	/// Slots are numbered from 1, matching the keys of the cabin's crystal map.
	/// </summary>
	private int selectSlot_ = 1;
	private CrystalSyntheticListItemController currentItem_;
	private List<CrystalSyntheticListItemController> items_ = new List<CrystalSyntheticListItemController>();

	public static CrystalInlayController Create(CabinInfo cabin)
	{
		GameObject go = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		CrystalInlayController controller = go.GetComponent<CrystalInlayController>();
		controller.Init(cabin);
		return controller;
	}

	public void Init(CabinInfo cabin)
	{
		cabin_ = cabin;
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_inlay"), inlayLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_remove_crystal"), removeLabelTrans);
	}

	public override void ActiveTab()
	{
		NGUITools.SetActive(gameObject, true);
		base.ActiveTab();
		// Called after the tab is shown, so any earlier row choice is unmarked and forgotten.
		OnSelectItem(null);
	}

	public override void NextFrame()
	{
		base.NextFrame();
		RefreshSlots();
		RefreshItems();
	}

	public override void InActiveTab()
	{
		base.InActiveTab();
		NGUITools.SetActive(gameObject, false);
	}

	public void OnSlot(GameObject target)
	{
		// Compares each slot object with the tapped one; a target that matches none leaves the
		// selection as it was.
		for (int i = 0; i < slotObjs.Length; ++i)
		{
			if (slotObjs[i] == target)
			{
				selectSlot_ = i + 1;
			}
		}
		RefreshSlots();
	}

	public void OnSelectItem(CrystalSyntheticListItemController item)
	{
		if (currentItem_ != null)
		{
			currentItem_.SetSelect(false);
		}
		currentItem_ = item;
		if (currentItem_ != null)
		{
			currentItem_.SetSelect(true);
		}
	}

	public void OnInlay()
	{
		// Checked in this order: a locked slot, then an occupied slot, then a missing or empty
		// crystal row; each refusal shows a weak tip and sends nothing.
		if (IsLock(selectSlot_))
		{
			// The unlock level table is indexed from 0, so slot 3 reads entry 2.
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_unlock_level_notify"),
				GlobalConfigManager.CabinCrystalSlotUnlockLevels[selectSlot_ - 1]));
			return;
		}
		if (GetCrystal(selectSlot_) != null)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_crystal_slot_full_notify"));
			return;
		}
		if (currentItem_ == null || currentItem_.GetItem().GetNum() <= 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_crystal_select_notify"));
			return;
		}

		// The slot and crystal are copied into locals the reply delegate captures. This way the
		// reply fills the slot that was asked for even if the player picks another before it
		// arrives.
		int crystalId = currentItem_.GetItem().GetID();
		int slot = selectSlot_;
		SocketNetCommand command = new SocketNetCommand(REQUEST_INLAY,
			delegate(MiniJson.JsonValue jsonData) { OnInlaySuccess(jsonData, slot, crystalId); });
		command.AddField("index", cabin_.GetIndex());
		command.AddField("slot", slot);
		command.AddField("crystal", crystalId);
		SocketManager.GetInstance().Send(command);
	}

	public void OnRemove()
	{
		if (GetCrystal(selectSlot_) == null)
		{
			return;
		}

		int slot = selectSlot_;
		SocketNetCommand command = new SocketNetCommand(REQUEST_REMOVE,
			delegate(MiniJson.JsonValue jsonData) { OnRemoveSuccess(jsonData, slot); });
		command.AddField("index", cabin_.GetIndex());
		command.AddField("slot", slot);
		SocketManager.GetInstance().Send(command);
	}

	private void OnInlaySuccess(MiniJson.JsonValue jsonData, int slot, int crystalId)
	{
		// The crystal taken from the knapsack comes back as the reply's cost.
		NetUtility.ProcessCurrency(jsonData, false);
		// The map is keyed by slot number; the new entry is built from the crystal id alone.
		cabin_.GetCrystals()[slot] = CrystalManager.GetInstance().Create(crystalId);
		RefreshSlots();
		RefreshItems();
	}

	private void OnRemoveSuccess(MiniJson.JsonValue jsonData, int slot)
	{
		NetUtility.ProcessCurrency(jsonData, false);
		cabin_.GetCrystals()[slot] = null;
		RefreshSlots();
		RefreshItems();
	}

	private CrystalItem GetCrystal(int slot)
	{
		CrystalItem item;
		// TryGetValue leaves item null for a slot with no entry, which callers read as empty.
		cabin_.GetCrystals().TryGetValue(slot, out item);
		return item;
	}

	private bool IsLock(int slot)
	{
		// Slots above the unlocked count are locked: if the cabin's level unlocks 2, slots 3 and 4
		// are locked.
		return slot > GlobalConfigManager.GetCrystalSlotUnlockNum(cabin_.GetLevel());
	}

	private void RefreshSlots()
	{
		// Runs over at most four slots, even if more objects are assigned; a null slot object is
		// skipped.
		for (int i = 0; i < slotObjs.Length && i < SLOT_COUNT; ++i)
		{
			GameObject slotObj = slotObjs[i];
			if (slotObj == null)
			{
				continue;
			}
			int slot = i + 1;
			CrystalItem item = GetCrystal(slot);
			Transform label = slotObj.transform.Find(LABEL_NAME);
			Transform icon = slotObj.transform.Find(ICON_NAME);

			if (item != null)
			{
				NGUIUtility.SetLabelText(string.Format(CRYSTAL_ADD_FORMAT, item.GetBattleProp().GetPropTypeText(), item.GetBattleProp().GetValue()), label);
				NGUIUtility.SetSprite(KnapsackItemHelper.Create(item.GetItem()).GetIcon(), icon, true);
				NGUITools.SetActive(icon.gameObject, true);
			}
			else
			{
				NGUIUtility.SetLabelText(string.Empty, label);
				NGUITools.SetActive(icon.gameObject, false);
			}

			// For a locked slot, the unlock notice replaces whatever text the crystal branch wrote
			// on the label.
			bool isLock = IsLock(slot);
			NGUITools.SetActive(slotObj.transform.Find(LOCK_NAME).gameObject, isLock);
			if (isLock)
			{
				NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_unlock_level_notify"),
					GlobalConfigManager.CabinCrystalSlotUnlockLevels[i]), label);
			}
			// The select marker shows on the chosen slot only.
			NGUITools.SetActive(slotObj.transform.Find(SELECT_NAME).gameObject, slot == selectSlot_);
		}
	}

	// The rows are made once, from the crystals owned then; later only their counts change.
	private void RefreshItems()
	{
		if (items_.Count == 0)
		{
			// The crystals are sorted with KnapsackGroupComparer, and each row is wired back to
			// OnSelectItem.
			List<KnapsackItem> itemList = KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.Crystal);
			itemList.Sort(new KnapsackGroupComparer());
			foreach (KnapsackItem item in itemList)
			{
				items_.Add(CrystalSyntheticListItemController.Create(CrystalManager.GetInstance().Get((int)item.GetItemType()),
					new CrystalSyntheticListItemController.CrystalSyntheticDelegate(OnSelectItem), uiGrid.gameObject));
			}
		}
		else
		{
			foreach (CrystalSyntheticListItemController item in items_)
			{
				item.Refresh();
			}
		}
		// Called on both paths so the grid lays out new rows and keeps existing ones in place.
		uiGrid.Reposition();
	}
}
