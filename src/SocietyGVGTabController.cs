/*
 * Runs a tabbed panel. Start builds one TabItemController per UITabItem and ties its
 * ActiveTab/InActiveTab events to showing or hiding that tab's object. It starts every tab hidden
 * and routes clicks on each tab collider to OnTab. One frame later NextFrame selects the first tab
 * whose controller asks to be the default, and falls back to the first tab otherwise. selectTab_
 * is the single shared selection: SelectTab hides the old tab and swaps the title sprites, and the
 * close button forwards to the selected tab's controller.
 */
using UnityEngine;

public class SocietyGVGTabController : UIRootComponent
{
    public LanguageBasicTextPair closeLabel;
    public GameObject closeObj;

    public UITabItem[] tabs;
    /// <summary>
    /// The tab currently shown; stays null until a SelectTab call gets past its checks.
    /// </summary>
    protected UITabItem selectTab_ = null;

    public static SocietyGVGTabController Create(string path)
    {
        GameObject go = Instantiate(Resources.Load(path)) as GameObject;
        SocietyGVGTabController controller = go.GetComponent<SocietyGVGTabController>();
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
            // Both listeners are registered under this component's instance ID as their key.
            tab.controller.AddEventListener("ActiveTab", (go) =>
            {
                go.SetActive(true);
            }, GetInstanceID().ToString());
            tab.controller.AddEventListener("InActiveTab", (go) =>
            {
                go.SetActive(false);
            }, GetInstanceID().ToString());
            // Every tab starts hidden; only SelectTab makes one visible.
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
		for (int i = 0; i < tabs.Length; i++)
		{
			UITabItem tab = tabs[i];
			if (tab.controller.IsDefaultSelect())
			{
				SelectTab(tab);
				break;
			}
		}

		// This also covers a default tab that SelectTab refused. If the third tab is the default
		// but the player is in no society, selectTab_ stays null and the first tab is shown
		// instead.
		if (selectTab_ == null)
		{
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

    protected bool OnSwitchTab(UITabItem nextTab)
    {
        return true;
    }

    protected void OnClose(GameObject go)
    {
        if (selectTab_.controller == null)
        {
            return;
        }

        selectTab_.controller.OnClose();
    }

    protected void OnTab(GameObject go)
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

        // The controller of the tab now shown can veto leaving it.
        if (!selectTab_.controller.IsPermiteSwitch())
        {
            return;
        }

        SelectTab(tab);
    }

    private UITabItem FindTab(GameObject go)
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

    protected TabItemController BuildTabController(UITabItem tabItem)
    {
        TabItemController controller = TabItemController.Create(tabItem.preTabItemObj, gameObject);
        return controller;
    }

    public void SelectTab(UITabItem tab)
    {
        if (selectTab_ == tab)
        {
            return;
        }

		// The third tab opens only for a player who belongs to a society. Otherwise a short tip is
		// shown and the current selection is kept.
		if (tab == tabs[2] && !SocietyManager.GetInstance().IsJoinSociety())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.must_add_society.ToString()));
			return;
		}

		// The old tab is hidden and its title sprite reset before the new one is shown, so at most
		// one tab is active with a pressed title.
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
