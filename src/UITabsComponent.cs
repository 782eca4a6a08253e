/*
 * Runs a tab panel. Start builds each tab's controller and registers listeners that show or hide
 * the object they receive on ActiveTab and InActiveTab. It then sets every tab inactive and routes
 * collider clicks to OnTab. The first selection waits for NextFrame, so a SelectTabByIndex call
 * made earlier wins. selectTab_ is the shared state: SelectTab swaps it, and OnTab and OnClose
 * read it.
 */
using UnityEngine;

public class UITabsComponent : UIRootComponent
{
	public LanguageBasicTextPair closeLabel;
	public GameObject closeObj;

	public UITabItem[] tabs;
	/// <summary>
	/// Null until the first SelectTab; OnClose does nothing while it is null.
	/// </summary>
	protected UITabItem selectTab_ = null;

	public static UITabsComponent Create(string path)
	{
		GameObject go = Instantiate(Resources.Load(path)) as GameObject;
		UITabsComponent controller = go.GetComponent<UITabsComponent>();
		return controller;
	}

	public override void Start()
	{
		closeLabel.Refresh();
		for (int i = 0; i < tabs.Length; i++)
		{
			UITabItem tab = tabs[i];
			tab.title.Refresh();
			tab.controller = BuildTabController(tab);
			tab.controller.AssignGameObject();
			tab.controller.AddEventListener("ActiveTab", (go) =>
			{
				go.SetActive(true);
			}, GetInstanceID().ToString());
			tab.controller.AddEventListener("InActiveTab", (go) =>
			{
				go.SetActive(false);
			}, GetInstanceID().ToString());
			tab.controller.InActiveTab();
			tab.controller.SetComponent(this);
			UIEventListener.Get(tab.collider).onClick = OnTab;
		}

		UIEventListener.Get(closeObj).onClick = OnClose;
		base.Start();
	}

	public override void NextFrame()
	{
		base.NextFrame();
		// a tab chosen before this frame (SelectTabByIndex) keeps the selection
		if (selectTab_ != null)
		{
			return;
		}

		for (int i = 0; i < tabs.Length; i++)
		{
			UITabItem tab = tabs[i];
			if (tab.controller.IsDefaultSelect())
			{
				SelectTab(tab);
				break;
			}
		}

		if (selectTab_ == null)
		{
			// Fallback when no controller reports IsDefaultSelect; needs tabs to hold at least one
			// item.
			SelectTab(tabs[0]);
		}
	}

	public override void End()
	{
		base.End();
	}

	protected string GetNormalBtnName()
	{
		return NGUIUtility.SPRITE_TAB_NORMAL;
	}

	protected string GetPressedBtnName()
	{
		return NGUIUtility.SPRITE_TAB_SELECTED;
	}

	/// <summary>
	/// Subclass hook checked first on every click; false cancels the switch, even the first
	/// selection.
	/// </summary>
	protected virtual bool OnSwitchTab(UITabItem nextTab)
	{
		return true;
	}

	protected void OnClose(GameObject go)
	{
		if (selectTab_ == null || selectTab_.controller == null)
		{
			return;
		}

		selectTab_.controller.OnClose();
	}

	protected virtual void OnTab(GameObject go)
	{
		UITabItem tab = FindTab(go);
		if (tab == null)
		{
			return;
		}

		if (!OnSwitchTab(tab))
		{
			return;
		}

		if (selectTab_ == null)
		{
			SelectTab(tab);
			return;
		}

		// A click on the selected tab, or while the selected controller's IsPermiteSwitch is
		// false, changes nothing; SelectTab called directly skips both checks.
		if (selectTab_ == tab || !selectTab_.controller.IsPermiteSwitch())
		{
			return;
		}

		SelectTab(tab);
	}

	protected UITabItem FindTab(GameObject go)
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			if (go == tabs[i].collider)
			{
				return tabs[i];
			}
		}
		return null;
	}

	protected virtual TabItemController BuildTabController(UITabItem tabItem)
	{
		TabItemController controller = TabItemController.Create(tabItem.preTabItemObj, gameObject);
		return controller;
	}

	public virtual void SelectTab(UITabItem tab)
	{
		if (selectTab_ == tab)
		{
			return;
		}

		// The old tab is deactivated and its background set to the normal sprite before the new
		// one becomes active and gets the selected sprite.
		if (selectTab_ != null)
		{
			selectTab_.controller.InActiveTab();
			NGUIUtility.SetSprite(GetNormalBtnName(), selectTab_.titleBg);
		}

		selectTab_ = tab;
		selectTab_.controller.ActiveTab();
		NGUIUtility.SetSprite(GetPressedBtnName(), selectTab_.titleBg);
	}

	public void SelectTabByIndex(int tabIndex)
	{
		SelectTab(tabs[tabIndex]);
	}
}
