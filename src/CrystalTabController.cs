/*
 * Hosts the crystal window with an inlay tab and a synthesis tab. The inlay tab exists only when a
 * cabin is given; otherwise a prefab without it is used. Tabs are created in stages: the inlay tab
 * in NextFrame, the synthesis tab a frame later, and the first activation in NextSecFrame.
 * currentTab_ tracks the active tab, and its IsPermiteSwitch gates switching and closing.
 * OnKnapsack shows a crystal summary that also counts crystals inlaid in the current ship's
 * cabins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrystalTabController : UIRootComponent
{
	const string GUI_PATH = "GUI/Crystal/CrystalTabPanel";
	const string ONLY_GUI_PATH = "GUI/Crystal/CrystalOnlyTabPanel";
	
	public Transform closeTrans;
	public GameObject firstObj;
	public GameObject secObj;
	public GameObject selectedObj;
	
	private TabItemController currentTab_;
	private CabinInfo cabin_;
	/// <summary>
	/// Maps the tab button objects to their content controllers. ActiveTab can only show a button
	/// that has been added here.
	/// </summary>
	private Dictionary<GameObject, TabItemController> tabs_ = new Dictionary<GameObject, TabItemController>();
	
	public static CrystalTabController Create(CabinInfo cabin)
	{
		GameObject go = null;
		if (cabin == null)
		{
			go = GameObject.Instantiate(Resources.Load(ONLY_GUI_PATH)) as GameObject;
		}
		else
		{
			go = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		}
		CrystalTabController controller = go.GetComponent<CrystalTabController>();
		controller.Init(cabin);
		return controller;
	}
	
	public void Init(CabinInfo cabin)
	{
		cabin_ = cabin;
		SetIsHideMaskLayer(false);
		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_crystal_inlay_title"), firstObj.transform.FindChild("Label"));
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_crystal_synthetic_title"), secObj.transform.FindChild("Label"));
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeTrans);
	}
	
	public override void NextFrame()
	{
		if (cabin_ != null)
		{
			AddTab(firstObj, CrystalInlayController.Create(cabin_));
		}
		StartCoroutine(LoadStep());
	}
	
	public IEnumerator LoadStep()
	{
		// In a Unity coroutine, yielding an int waits one frame, not five.
		yield return 5;
		AddTab(secObj, CrystalSyntheticController.Create());
	}
	
	/// <summary>
	/// With no cabin, firstObj is never added, so ActiveTab(firstObj) finds nothing unless
	/// selectedObj points to the synthesis tab.
	/// </summary>
	public override void NextSecFrame()
	{
		if (selectedObj == null)
		{
			ActiveTab(firstObj);
		}
		else
		{
			ActiveTab(selectedObj);
		}
	}
	
	public void OnSparComp()
	{
		OnTab(secObj);
		selectedObj = secObj;
	}
	
	public void OnTab(GameObject target)
	{
		// The switch is refused while the current tab forbids it, but the tip is shown only in the
		// cabin-less window.
		if (currentTab_ == null || currentTab_.IsPermiteSwitch())
		{
			ActiveTab(target);
		}
		else if (cabin_ == null)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_button_shouldnot_switch"));
		}
	}
	
	public void OnClose(GameObject target)
	{
		if (currentTab_ == null || currentTab_.IsPermiteSwitch())
		{
			End();
		}
	}
	
	/// <summary>
	/// Copies the knapsack stacks so the counts can be raised without changing the inventory. Each
	/// inlaid crystal adds 1 to the stack of its type, or starts a new stack of 1. Two inlaid
	/// crystals of a type the player does not hold give a single entry with count 2.
	/// </summary>
	public void OnKnapsack()
	{
		List<KnapsackItem> items = new List<KnapsackItem>();
		List<KnapsackItem> rawItems = KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.Crystal);
		foreach (KnapsackItem item in rawItems)
		{
			items.Add(item.Copy());
		}
		try
		{
			foreach (var cabin in PlayerInfo.GetInstance().GetCurShip().GetCabins())
			{
				foreach (var crystalItem in cabin.GetCrystals().Values)
				{
					if (crystalItem != null)
					{
						KnapsackItem item = items.Find(it => it.GetItemType() == crystalItem.GetItem().GetItemType());
						if (item != null)
						{
							item.AddNum(1);
						}
						else
						{
							KnapsackItem newItem = crystalItem.GetItem().Copy();
							newItem.SetNum(1);
							items.Add(newItem);
						}
					}
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log("[CrystalTabController] Error:" + e);
		}
		KnapsackDetailController.Create(items);
	}
	
	public override void End()
	{
		foreach (TabItemController tab in tabs_.Values)
		{
			tab.Unactive();
		}
		base.End();
	}
	
	public override void OnResume()
	{
		base.OnResume();
		// Throws if no tab has been activated yet, because currentTab_ is still null.
		currentTab_.OnResume();
	}
	
	public override void OnPrePage()
	{
		currentTab_.OnPrePage();
	}
	
	public override void OnNextPage()
	{
		currentTab_.OnNextPage();
	}
	
	private void ActiveTab(GameObject tabObj)
	{
		// A failed TryGetValue sets currentTab_ to null, so an unknown button clears the current
		// tab. That lets OnTab and OnClose proceed without the switch check.
		if (tabs_.TryGetValue(tabObj, out currentTab_))
		{
			foreach (KeyValuePair<GameObject, TabItemController> pair in tabs_)
			{
				if (pair.Key != tabObj)
				{
					pair.Value.InActiveTab();
					SelectTab(pair.Key, false);
				}
			}
			currentTab_.ActiveTab();
			SelectTab(tabObj, true);
		}
	}
	
	private void AddTab(GameObject tabObj, TabItemController tabItem)
	{
		// Dictionary.Add throws if the same button is added twice.
		tabs_.Add(tabObj, tabItem);
		
		NGUIUtility.SetParent(tabItem.gameObject, gameObject);
		tabItem.transform.localPosition = NGUIUtility.GetRefineVec(tabItem.transform.localPosition, Vector3Flag.z, -1);
		// New tabs start hidden; NextSecFrame decides which one is shown.
		tabItem.InActiveTab();
	}
	
	private void SelectTab(GameObject tabObj, bool isSelect)
	{
		UISprite sprite = tabObj.GetComponentInChildren<UISprite>();
		if (sprite != null)
		{
			sprite.spriteName = isSelect ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL;
		}
	}
}
