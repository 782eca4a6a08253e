/*
 * Hosts the society window: it instantiates four page prefabs as children, keeps them in one list
 * and shows one at a time with a fade-in, marking the matching tab button as pressed. The first
 * tab switches between create mode and my-society mode as SocietyManager events arrive, and each
 * handler rebinds its click and opens the page at once. Listeners are keyed by this component's
 * instance ID and are removed under the same event names in OnDestroy. A UIRootComponent on the
 * same object is needed for the next-frame info pull and for closing.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

//军团主控制类

public class SocietyController : MonoBehaviour {

    /// <summary>
    /// Filled in Awake in the order create, manager, rank, search; ShowPage only shows panels found
    /// in this list.
    /// </summary>
    public List<GameObject> panels = new List<GameObject>();
    public GameObject btnSocietyCreate;
    public GameObject btnScoietyClose;
    public GameObject btnSocietyRank;
    public GameObject btnSocietySearch;

    public GameObject societyManagerPanel;
    public GameObject societyCreatePanel;
    public GameObject societyRankPanel;
    public GameObject societySearchPanel;

    public LanguageSocietyTextPair tagSociety;
    public LanguageSocietyTextPair tagSocietyRank;
    public LanguageSocietyTextPair tagSocietySearch;
    public LanguageBasicTextPair tagSocietyClose;
    private GameObject curPanel;
    private bool hasSociety = false;

    private string messageName = string.Empty;
    /// <summary>
    /// Tab button whose sprite is currently pressed; OnSelectedEventHandler resets it before
    /// marking a new one, and the rank and search handlers ignore clicks on it.
    /// </summary>
    private GameObject lastSelectedBtn;

    public static SocietyController Create()
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("Society/UISociety"));
        SocietyController sc = go.GetComponent<SocietyController>();
        return sc;
    }

    public void Awake()
    {
        // AddChild returns the new instance, so each field is overwritten from the prefab
        // reference to the live child, and all code below works on the instances.
        societyCreatePanel = NGUITools.AddChild(gameObject, societyCreatePanel);
        societyManagerPanel = NGUITools.AddChild(gameObject, societyManagerPanel);
        societyRankPanel = NGUITools.AddChild(gameObject, societyRankPanel);
        societySearchPanel = NGUITools.AddChild(gameObject, societySearchPanel);
        societyCreatePanel.active = false;
        societyManagerPanel.active = false;
        societyRankPanel.active = false;
        societySearchPanel.active = false;

        panels.Add(societyCreatePanel);
        panels.Add(societyManagerPanel);
        panels.Add(societyRankPanel);
        panels.Add(societySearchPanel);

        //创建军团成功
        SocietyManager.GetInstance().AddEventListener("SOCIETY_CREATE_SUCCESS_EVENT", () =>
        {
            // Switch the first tab to my-society mode: relabel it, make later clicks open the
            // manager page, and open that page now.
            tagSociety.Replace(LanguageSocietyKey.society_my_society.ToString());
            UIEventListener.Get(btnSocietyCreate).onClick = OnOpenSocietyManagerEventHandler;
            OnOpenSocietyManagerEventHandler(btnSocietyCreate);
        }, this.GetInstanceID().ToString());

        //查看或申请军团成功
        SocietyManager.GetInstance().AddEventListener("SOCIETY_OPEN_OR_INFO_EVENT", () =>
        {
            tagSociety.Replace(LanguageSocietyKey.society_my_society.ToString());
            UIEventListener.Get(btnSocietyCreate).onClick = OnOpenSocietyManagerEventHandler;
            OnOpenSocietyManagerEventHandler(btnSocietyCreate);
        }, this.GetInstanceID().ToString());

        //退出军团过后
        SocietyManager.GetInstance().AddEventListener("SOCIETY_QUIT_SUCCESS_EVENT", () =>
        {
            // Back to create mode: relabel the first tab, rebind its click to the create page and
            // show that page.
            tagSociety.Replace(LanguageSocietyKey.society_create.ToString());
            UIEventListener.Get(btnSocietyCreate).onClick = OnCreateSocietyEventHandler;
            OnCreateSocietyEventHandler(btnSocietyCreate);
        }, this.GetInstanceID().ToString());

        //查看军团信息的时候过后
        SocietyManager.GetInstance().AddEventListener("SCOEITY_VIEW_INFO_EVENT", () =>
        {
            SocietyInfoViewer.Create();
        }, this.GetInstanceID().ToString());

        //从军团申请面板请求打开创建军团的代码
        SocietyManager.GetInstance().AddEventListener("SOCIETY_OPEN_CREATE_PANEL_EVENT", () =>
        {
            tagSociety.Replace(LanguageSocietyKey.society_create.ToString());
            UIEventListener.Get(btnSocietyCreate).onClick = OnCreateSocietyEventHandler;
            OnCreateSocietyEventHandler(btnSocietyCreate);
        }, this.GetInstanceID().ToString());

        //如果没有加入任何军团的话，那么默认创建内容
        if (!SocietyManager.GetInstance().IsJoinSociety())
        {
            // With no society the create page is the default; otherwise Awake shows no page and
            // leaves the first tab's click unset until one of the handlers above sets it.
            UIEventListener.Get(btnSocietyCreate).onClick = OnCreateSocietyEventHandler;
            OnCreateSocietyEventHandler(btnSocietyCreate);
        }
        
        UIEventListener.Get(btnSocietyRank).onClick = OnOpenSocietyRankEventHandler;
        UIEventListener.Get(btnSocietySearch).onClick = OnOpenSocietySearchEventHandler;
        UIEventListener.Get(btnScoietyClose).onClick = OnCloseEventHandler;

        // Registered after the SocietyManager listeners, so they are already in place when the
        // pull is made on the next frame.
        GetComponent<UIRootComponent>().AddEventListener("NextFrame", (go) =>
        {
            SocietyManager.GetInstance().PullMySocietyInfo();
        }, this.GetInstanceID().ToString());
        tagSociety.Refresh();
        tagSocietyRank.Refresh();
        tagSocietySearch.Refresh();
        tagSocietyClose.Refresh();
    }

    public void Start()
    {

    }

    public void OnOpenEventHandler()
    {
    }

    public void OnDestroy()
    {
        // Removal must use the same event names and instance-ID key as the registrations in Awake,
        // including the SCOEITY_VIEW_INFO_EVENT spelling, or a handler stays registered after this
        // component is destroyed.
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_CREATE_SUCCESS_EVENT", this.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_QUIT_SUCCESS_EVENT", this.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_OPEN_OR_INFO_EVENT", this.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SCOEITY_VIEW_INFO_EVENT", this.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_OPEN_CREATE_PANEL_EVENT", this.GetInstanceID().ToString());
        GetComponent<UIRootComponent>().RemoveEventListener("NextFrame", this.GetInstanceID().ToString());
    }

    /// <summary>
    /// Unlike the rank and search handlers this one does not skip a repeat click, so the events can
    /// reopen the create page while its tab is already pressed.
    /// </summary>
    void OnCreateSocietyEventHandler(GameObject go)
    {
        this.OnSelectedEventHandler(go, true);
        this.ShowPage(societyCreatePanel);
    }

    void OnOpenSocietyManagerEventHandler(GameObject go)
    {
        this.OnSelectedEventHandler(go, true);
        this.ShowPage(societyManagerPanel);
    }

    /// <summary>
    /// 从军团管理界面跳转的代码
    /// </summary>
    void OnOpenSocietyRankEventHandler(GameObject go)
    {
        // A second tap on the pressed tab does nothing, so rank data is not pulled again.
        if (lastSelectedBtn == go)
        {
            return;
        }

        this.OnSelectedEventHandler(go, true);
        SocietyManager.GetInstance().PullSocietyRankInfo(100);
        this.ShowPage(societyRankPanel);
    }

    void OnOpenSocietySearchEventHandler(GameObject go)
    {
        if (lastSelectedBtn == go)
        {
            return;
        }
        this.OnSelectedEventHandler(go, true);
        this.ShowPage(societySearchPanel);
    }

    void OnCloseEventHandler(GameObject go)
    {
        GetComponent<UIRootComponent>().End();
    }

    /// <summary>
    /// Shows go and hides every other listed panel, fading the shown panel's UIPanel alpha from 0
    /// to 1 over 0.5 seconds. If go is not in panels, all panels are hidden and curPanel is left
    /// unchanged; go is returned either way.
    /// </summary>
    GameObject ShowPage(GameObject go)
    {
        if (curPanel == go)
        {
            return go;
        }

        for (int i = 0; i < panels.Count; i++)
        {
            if (go == panels[i])
            {
                go.SetActive(true);
                curPanel = go;
                UIPanel uiPanel = go.GetComponent<UIPanel>();
                if (uiPanel)
                {
                    uiPanel.alpha = 0;
                    HOTween.To(uiPanel, 0.5f, new TweenParms().Prop("alpha", 1)).Play();
                }
            }
            else
            {
                panels[i].SetActive(false);
            }
        }

        return go;
    }

    void OnSelectedEventHandler(GameObject go, bool selected)
    {
        UISprite sprite = null;
        if (lastSelectedBtn)
        {
            sprite = lastSelectedBtn.GetComponentInChildren<UISprite>();
            sprite.spriteName = "dialog_button_4";
        }
        // The new button's child sprite gets the pressed or normal name by selected;
        // lastSelectedBtn moves only when that button has a UISprite child.
        sprite = go.GetComponentInChildren<UISprite>();
        if (sprite != null)
        {
            sprite.spriteName = selected ? "dialog_button_4_pressed" : "dialog_button_4";
            lastSelectedBtn = go;
        }
    }
}
