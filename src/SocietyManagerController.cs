/*
 * Drives the society panel: it shows the society's header figures, switches between tabbed pages,
 * and keeps a grid of member items in step with changes reported by the SocietyManager singleton.
 * At wake-up it binds button clicks, subscribes thirteen SocietyManager events under this
 * component's instance-ID string, and localizes the tab labels; OnDestroy removes those same
 * thirteen under the same key. InitUI rereads SocietyInfo, fills the labels, and then selects the
 * member page. Each tab handler highlights its button, activates one entry of pages through
 * ShowPage, and may fill or request content for it. UpdateMemberPage names member clones by their
 * list index, and the kick, upgrade, demotion and transfer handlers later find clones by those
 * names to patch them.
 */
using System.Collections.Generic;
using UnityEngine;

public class SocietyManagerController : MonoBehaviour
{
	
	public UILabel societyName;
	
	public UILabel societyOwnerName;
	
	public UILabel societyCounter;
	
	public UILabel labFame;
	
	public UILabel labRank;
	
	public UILabel labTerriory;
	
	public UILabel noticeTitle;
	
	public UILabel noticeContent;
	
	public UILabel noticeEditText;
	
	public LanguageSocietyTextPair tagSocietyOwner;
	
	public LanguageSocietyTextPair tagSocietyCounter;
	
	public LanguageSocietyTextPair tagSocietyTerriory;
	
	public LanguageSocietyTextPair tagSocietyMember;
	
	public LanguageSocietyTextPair tagSocietyNotice;

    public UILabel tagSocietyTerriory2;

	public LanguageSocietyTextPair tagSocietyActivity;

	public LanguageSocietyTextPair tagSocietyLog;

	public LanguageSocietyTextPair tagSocietyManager;

	public LanguageSocietyTextPair tagSocietySender;

	public LanguageSocietyTextPair tagSocietyQuit;

	public LanguageSocietyTextPair tagSocietyDonate;

    public LanguageSocietyTextPair tagSocietyTerritoryTitle;

    public LanguageSocietyTextPair tagSocietyTerritoryContent;

	public LanguageSocietyTextPair tagSocietyTerritorySee;

    public LanguageSocietyTextPair tagSocietyGVGTitle;

    public LanguageSocietyTextPair tagSocietyGVGContent;

    public LanguageSocietyTextPair tagSocietyGVGEnter;
	

	public UITexture societyLogo;
	
	public GameObject kingView;
	
	public GameObject btnClose;
	
	public GameObject btnQuit;

	public GameObject btnEdit;

	public GameObject bntSend;

	public GameObject btnMemberPage;

	public GameObject btnNoticePage;

	public GameObject btnActivityPage;

	public GameObject btnTerritoryPage;

	public GameObject btnLogPage;

	public GameObject btnSocietyLogo;

    public GameObject btnNoticeEdit;

    public GameObject btnGVGEnter;

	public GameObject btnTerritorySee;

    public GameObject curPage;

	public GameObject memberPage;

	public GameObject noticePage;

	public GameObject activityPage;

	public GameObject territoryPage;

    public GameObject preTerritoryPage;

	public GameObject preSocietySkillPage;

	public GameObject logPage;

    /// <summary>
    /// ShowPage walks indices 0 to pageLength-1 of this array, so it needs at least pageLength
    /// entries or the loop throws IndexOutOfRangeException.
    /// </summary>
    public GameObject[] pages;

	public SocietyMemberItem societyMemberItem;

	public SocietyActivityItem societyActivityItem;

	public UITable leaderTable;

	public UITable countTable;

	public UITable territoryTable;

    public GameObject gvgObj;

	/// <summary>
	/// Cached once in OnAwakeEventHandler and later used by InitUI and UpdateActivityPage.
	/// </summary>
	SocietyManager societyManager;
	
	/// <summary>
	/// Refreshed from the manager by InitUI, RemoveMemberItem and the send and notice-edit
	/// handlers; UpgradeMemberItem, DemotionMemberItem and TransferMemberItem read whatever value
	/// is held at that moment.
	/// </summary>
	SocietyInfo societyInfo;
	
	/// <summary>
	/// Set true by the create, open/info and buy-logo events, and set false at the end of
	/// UpdateMemberPage.
	/// </summary>
	bool memberPageDirty = true;
	
	/// <summary>
	/// Gates UpdateActivityPage, so its clones are added once and not again while the flag stays
	/// false.
	/// </summary>
	bool activityPageDirty = true;
	
	/// <summary>
	/// Holds the button whose sprite was last changed; OnSelectedEventHandler resets that sprite
	/// before it marks the new button.
	/// </summary>
	GameObject lastSelectedBtn;
	
	/// <summary>
	/// Holds the member clones made by UpdateMemberPage; PurgeChildren destroys exactly these, so
	/// the template item survives a purge.
	/// </summary>
	List<GameObject> memberList = new List<GameObject>();
	
	BaseSocietyTerritoryPage territoryPageItem;
	/// <summary>
	/// Number of entries of pages that ShowPage visits.
	/// </summary>
	public int pageLength = 5;

	public void Awake ()
	{
		// Stays hidden until SetEditBtn learns the player's duty and shows it again for every duty
		// other than Member.
		btnNoticeEdit.SetActive(false);
		OnAwakeEventHandler();
	}

	/// <summary>
	/// Each removal passes the same instance-ID string that was given when the listener was added,
	/// so the singleton stops calling into this component after it is destroyed.
	/// </summary>
	public void OnDestroy()
    {
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_CREATE_SUCCESS_EVENT", this.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_OPEN_OR_INFO_EVENT", this.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_QUIT_SUCCESS_EVENT", this.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_KICK_SUCCESS_EVENT", this.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_INFO_EDIT_EVENT", this.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_UPGRADE_SUCCESS_EVENT", this.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_DEMOTION_SUCCESS_EVENT", this.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_UPDATE_LOG_SUCCESS_EVENT", this.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_FETCH_LOG_SUCCESS_EVENT", this.GetInstanceID().ToString());
		SocietyManager.GetInstance().RemoveEventListener("SOCIETY_APPLY_LOGO", this.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_TRANSFER_SUCCESS_EVENT", this.GetInstanceID().ToString());
		SocietyManager.GetInstance().RemoveEventListener("SOCIETY_BUY_LOGO", this.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("GVG_STATUE_SUCCESS_EVENT", this.GetInstanceID().ToString());
    }
	
	void OnAwakeEventHandler()
    {
        // The manager is cached first because InitUI and later handlers use this field.
        societyManager = SocietyManager.GetInstance();
        societyInfo = societyManager.GetSocietyInfo();
        UIEventListener.Get(btnQuit).onClick = OnQuitEventHandler;
        UIEventListener.Get(btnEdit).onClick = OnEditEventHandler;
        UIEventListener.Get(bntSend).onClick = OnSendMsgEventHandler;
        UIEventListener.Get(btnMemberPage).onClick = OnMemberPageEventHandler;
        UIEventListener.Get(btnNoticePage).onClick = OnNoticePageEventHandler;
        UIEventListener.Get(btnActivityPage).onClick = OnActiveityPageEventHandler;
        UIEventListener.Get(btnTerritoryPage).onClick = OnTerritoryPageEventHandler;
        UIEventListener.Get(btnLogPage).onClick = OnLogPageEventHandler;
		UIEventListener.Get(btnTerritorySee).onClick = OnSeeTerritoryEventHandler;
        UIEventListener.Get(btnGVGEnter).onClick = OnEnterGVGEventHandler;
		if(btnSocietyLogo!=null)
		{
			UIEventListener.Get(btnSocietyLogo).onClick = OnOpenSocietyLogoEventHandler;
		}
        // Creating or opening a society rebuilds the whole header through InitUI, which also
        // reselects and rebuilds the member page.
        SocietyManager.GetInstance().AddEventListener("SOCIETY_CREATE_SUCCESS_EVENT", delegate()
        {
            memberPageDirty = true;
            InitUI();
        }, this.GetInstanceID().ToString());
        SocietyManager.GetInstance().AddEventListener("SOCIETY_OPEN_OR_INFO_EVENT", delegate()
        {
            memberPageDirty = true;
            InitUI();
        }, this.GetInstanceID().ToString());
        // Reselects the member page, which rebuilds the clones, and then destroys the clones
        // recorded in memberList, so after leaving the member grid holds no clones.
        SocietyManager.GetInstance().AddEventListener("SOCIETY_QUIT_SUCCESS_EVENT", delegate()
        {
            OnMemberPageEventHandler(btnMemberPage);
            PurgeChildren(societyMemberItem.gameObject.transform.parent.gameObject);
        }, this.GetInstanceID().ToString());
        // These four handlers take no arguments; each reads the affected user's ID from the
        // manager through GetCurTargetId.
        SocietyManager.GetInstance().AddEventListener("SOCIETY_KICK_SUCCESS_EVENT", delegate()
        {
            RemoveMemberItem(SocietyManager.GetInstance().GetCurTargetId());
        }, this.GetInstanceID().ToString());
        SocietyManager.GetInstance().AddEventListener("SOCIETY_UPGRADE_SUCCESS_EVENT", delegate()
        {
            UpgradeMemberItem(SocietyManager.GetInstance().GetCurTargetId());
        }, this.GetInstanceID().ToString());
        SocietyManager.GetInstance().AddEventListener("SOCIETY_DEMOTION_SUCCESS_EVENT", delegate()
        {
            DemotionMemberItem(SocietyManager.GetInstance().GetCurTargetId());
        }, this.GetInstanceID().ToString());
        SocietyManager.GetInstance().AddEventListener("SOCIETY_TRANSFER_SUCCESS_EVENT", delegate()
        {
            TransferMemberItem(SocietyManager.GetInstance().GetCurTargetId());
        }, this.GetInstanceID().ToString());
        SocietyManager.GetInstance().AddEventListener("SOCIETY_INFO_EDIT_EVENT", delegate()
        {
            InitUI();
        }, this.GetInstanceID().ToString());
        // Both log events copy the manager's current notice into the label; UpdateNoticePage sends
        // the request that leads to the fetch event.
        SocietyManager.GetInstance().AddEventListener("SOCIETY_UPDATE_LOG_SUCCESS_EVENT", delegate()
        {
            noticeContent.text = SocietyManager.GetInstance().GetCurNotice();
        }, this.GetInstanceID().ToString());
        SocietyManager.GetInstance().AddEventListener("SOCIETY_FETCH_LOG_SUCCESS_EVENT", delegate()
        {
            noticeContent.text = SocietyManager.GetInstance().GetCurNotice();
        }, this.GetInstanceID().ToString());
        SocietyManager.GetInstance().AddEventListener("SOCIETY_APPLY_LOGO", delegate() 
        {
            SetSocietyLogo();
        }, this.GetInstanceID().ToString());
		// The member list is rebuilt at once only when the member page is showing; the Unity bool
		// check also skips a page object that has been destroyed.
		SocietyManager.GetInstance().AddEventListener("SOCIETY_BUY_LOGO", delegate() 
        {
            memberPageDirty = true;
			if(memberPage && memberPage.activeSelf)
			{
				UpdateMemberPage(this.ShowPage(memberPage));
			}
        }, this.GetInstanceID().ToString());
        // Casts the manager's integer status to GvgStateType. The blank, open and cancel states
        // hide gvgObj, and any other state shows it. OnTerritoryPageEventHandler sends the request
        // that answers with this event.
        SocietyManager.GetInstance().AddEventListener("GVG_STATUE_SUCCESS_EVENT", delegate(){
            GvgStateType gvgState = (GvgStateType) SocietyManager.GetInstance().GetCurGVGStatus();
            if (gvgState == GvgStateType.blank || gvgState == GvgStateType.open || gvgState == GvgStateType.cancel)
            {
                gvgObj.SetActive(false);
            }
            else
            {
                gvgObj.SetActive(true);
            }
        }, this.GetInstanceID().ToString());

        tagSocietyOwner.Refresh ( );
		tagSocietyCounter.Refresh();
		tagSocietyTerriory.Refresh();
		tagSocietyMember.Refresh();
		tagSocietyNotice.Refresh();
		tagSocietyActivity.Refresh();
        tagSocietyLog.Refresh();
		tagSocietyManager.Refresh();
        tagSocietySender.Refresh();
        tagSocietyQuit.Refresh();
        tagSocietyDonate.Refresh();
        tagSocietyTerritoryTitle.Refresh();
        tagSocietyTerritoryContent.Refresh();
		tagSocietyTerritorySee.Refresh();
        tagSocietyGVGTitle.Refresh();
        tagSocietyGVGContent.Refresh();
        tagSocietyGVGEnter.Refresh();

        // Below VERSION_CODE_22 the second territory tag shows the territory-page text; from that
        // version on it shows the activity-page text.
        if (SessionManager.GetInstance().GetCutVersion() < GlobalConfig.VERSION_CODE_22)
        {
            tagSocietyTerriory2.text = LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_my_society_terriory_page.ToString());
        }
        else
        {
            tagSocietyTerriory2.text = LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_my_society_activity_page.ToString());
        }
		
        // Appends a colon to the label's current text, so running these lines twice would add a
        // second colon; they run only once here, after the Refresh calls above.
        tagSocietyOwner.label.text = tagSocietyOwner.label.text + ":";
        tagSocietyCounter.label.text = tagSocietyCounter.label.text + ":";
        tagSocietyTerriory.label.text = tagSocietyTerriory.label.text + ":";
        tagSocietyDonate.label.text = tagSocietyDonate.label.text + ":";
        btnSocietyLogo.GetComponentInChildren<UILabel>().text = LanguageManager.GetInstance().GetText("society_logo_society_tile");

        // Starts with the member button as the previous selection, so the first call to
        // OnSelectedEventHandler resets its sprite.
        lastSelectedBtn = btnMemberPage;
    }
	
	/// <summary>
	/// Rereads SocietyInfo from the manager before any setter runs, so every label reflects the
	/// latest object. It then resets all tab sprites and ends on the member page, which rebuilds
	/// the member grid.
	/// </summary>
	public void InitUI()
    {
        societyInfo = societyManager.GetSocietyInfo();
        SetFameLabel();
        SetRankLabel();
        SetSocietyName();
        SetScoietyOwnerName();
        SetSocietyCounter();
        SetSocietyLogo();
        SetSocietyTorriotry();
        SetEditBtn();
        SetSocietyNotice();
        SetSocietyDefaultSelected();
        OnMemberPageEventHandler(btnMemberPage);
    }
	
	private void SetFameLabel()
    {
        int societyFame = societyInfo.GetSocietyFame();
        labFame.text = societyFame.ToString();
    }
	
	/// <summary>
	/// A negative rank shows the localized "society_no_rank_tip" text instead of a number; for
	/// example, -1 gives the tip and 0 gives "0".
	/// </summary>
	private void SetRankLabel()
    {
        string strRank = string.Empty;
        int societyRank = societyInfo.GetSocietyRank();
        strRank = societyRank < 0 ? LanguageManager.GetInstance().GetText("society_no_rank_tip") : societyRank.ToString();
        labRank.text = strRank;
    }
	
	private void SetSocietyName()
    {
        string societyName = societyInfo.GetSocietyName();
        this.societyName.text = societyName;
    }
	
	private void SetScoietyOwnerName()
    {
        // The label is cleared first, so a null owner leaves it empty rather than showing a stale
        // name.
        societyOwnerName.text = string.Empty;
        if (societyInfo.GetSocietyOwner() != null)
        {
            string name = societyInfo.GetSocietyOwner().GetSocietyUserName();
            this.societyOwnerName.text = name;
        }
        // Asks the UITable to lay out again on its next update, because the name width may have
        // changed.
        this.leaderTable.repositionNow = true;
    }
	
	private void SetSocietyCounter()
    {
        // Builds "count/limit"; for example, 12 members with a limit of 30 give "12/30".
        string countText = societyInfo.GetSocietyMemberCount() + "/" + societyInfo.GetSocietyMemberLimit();
        this.societyCounter.text = countText;
        this.countTable.repositionNow = true;
    }
	
	private void SetSocietyTorriotry()
    {
        int count = societyInfo.GetTerrioryNum();
        this.labTerriory.text = count.ToString();
        this.territoryTable.repositionNow = true;
    }
	
	/// <summary>
	/// Looks up the badge part for the logo ID. If the lookup returns null, both the previous
	/// texture and the king marker stay as they were, because kingView is only toggled inside the
	/// non-null branch.
	/// </summary>
	private void SetSocietyLogo()
    {
        int logoID = societyInfo.GetSocietyLogoID();
        SailPartType logoType = SailFactory.GetInstance().GetBadgePart(logoID);
        if (logoType != null)
        {
            // The explicit Texture2D cast throws InvalidCastException if the asset at that path is
            // of another type; a missing asset yields a null texture.
            Texture tex = (Texture2D)Resources.Load(logoType.texturePath_);
            this.societyLogo.mainTexture = tex;
            if (societyInfo.IsKing())
            {
                kingView.SetActive(true);
            }
            else
            {
                kingView.SetActive(false);
            }
        }
    }
	
	private void SetSocietyNotice()
    {
        noticeContent.text = SocietyManager.GetInstance().GetCurNotice();
    }
	
	/// <summary>
	/// Each call resets the previous button and then sets the given one. After this sequence every
	/// listed button shows the normal sprite, and lastSelectedBtn is btnLogPage if it has a sprite.
	/// InitUI then calls OnMemberPageEventHandler, which resets that button and presses the member
	/// button.
	/// </summary>
	private void SetSocietyDefaultSelected()
    {
        this.OnSelectedEventHandler(btnMemberPage, true);
        this.OnSelectedEventHandler(btnNoticePage, false);
        this.OnSelectedEventHandler(btnMemberPage, false);
        this.OnSelectedEventHandler(btnActivityPage, false);
        this.OnSelectedEventHandler(btnTerritoryPage, false);
        this.OnSelectedEventHandler(btnLogPage, false);
    }
	
	private void SetEditBtn()
    {
        // Member duty hides the edit button. Any other duty shows it and binds its click, and the
        // assignment replaces the handler, so repeated InitUI calls do not stack handlers.
        if (SocietyManager.GetInstance().GetMySocietyDuty() == (int)SocietyUserDuty.Member)
        {
            btnNoticeEdit.SetActive(false);
        }
        else
        {
            btnNoticeEdit.SetActive(true);
            UIEventListener.Get(btnNoticeEdit).onClick = OnNoticeEditHandler;
        }
    }
	
	/// <summary>
	/// The quit request is sent only when the confirm dialog is accepted; its result arrives as
	/// SOCIETY_QUIT_SUCCESS_EVENT.
	/// </summary>
	void OnQuitEventHandler(GameObject go)
    {
        UIConfirmController.CreateWithText(delegate(GameObject go1) {
            SocietyManager.GetInstance().PullSocietyQuit();    
        }, null, LanguageManager.GetInstance().GetText("society_quit_tip_text"));
    }
	
	void OnEditEventHandler(GameObject go)
    {
        // Plain members get a short tip; every other duty opens the society editor.
        if (SocietyManager.GetInstance().GetMySocietyDuty() == (int)SocietyUserDuty.Member)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_member_cant_manager"));
        }
        else
        {
            SocietyEditController.Create();
        }
    }
	
	void OnSendMsgEventHandler(GameObject go)
    {
        if(SocietyManager.GetInstance().GetMySocietyDuty()==(int)SocietyUserDuty.Member)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_member_cant_send_msg"));
        }
        else
        {
            // Fetches fresh info so that the send dialog gets the manager's current object.
            societyInfo = SocietyManager.GetInstance().GetSocietyInfo();
            SocietySendMsgController.Create(societyInfo);
        }
    }
	
	/// <summary>
	/// Rebuilds the member grid on every click, whether or not memberPageDirty is set.
	/// </summary>
	void OnMemberPageEventHandler(GameObject go)
    {
        this.OnSelectedEventHandler(go, true);
        this.UpdateMemberPage(this.ShowPage(memberPage));
    }

    void OnNoticePageEventHandler(GameObject go)
    {
        this.OnSelectedEventHandler(go, true);
        this.UpdateNoticePage(this.ShowPage(noticePage));
    }

    /// <summary>
    /// Only switches the visible page; this handler builds no content.
    /// </summary>
    void OnActiveityPageEventHandler(GameObject go)
    {
        this.OnSelectedEventHandler(go, true);
        this.ShowPage(activityPage);
    }

    /// <summary>
    /// Below VERSION_CODE_22 this opens preTerritoryPage as its own UI root and leaves the tab
    /// selection unchanged. Otherwise it requests the GVG status, which answers through
    /// GVG_STATUE_SUCCESS_EVENT, and switches to the territory tab.
    /// </summary>
    void OnTerritoryPageEventHandler(GameObject go)
    {
        // PreTerritoryPage
        if (GamePlatform.GetInstance().GetVersionCode() < GlobalConfig.VERSION_CODE_22)
        {
            UIRootComponent.Create(preTerritoryPage);
        }
        else
        {
            SocietyManager.GetInstance().PullGVGStatue();
            this.OnSelectedEventHandler(go, true);
            this.ShowPage(territoryPage);
        }
    }

    void OnLogPageEventHandler(GameObject go)
    {
        this.OnSelectedEventHandler(go, true);
        this.UpdateLogPage(this.ShowPage(logPage));
    }
	
	/// <summary>
	/// Fetches fresh info before passing it to the notice editor.
	/// </summary>
	void OnNoticeEditHandler(GameObject go)
    {
        societyInfo = SocietyManager.GetInstance().GetSocietyInfo();
        SocietyEditNoticeController.Create(societyInfo);
    }

    /// <summary>
    /// Registers a one-shot listener that removes itself on the first SOCIETY_GET_LOGO and then
    /// opens the logo panel. It is added before the request is sent, so the reply cannot arrive
    /// before the listener is in place.
    /// </summary>
    void OnOpenSocietyLogoEventHandler(GameObject go)
    {
        SocietyManager.GetInstance().AddEventListener("SOCIETY_GET_LOGO", delegate()
        {
            SocietyManager.GetInstance().RemoveEventListener("SOCIETY_GET_LOGO", this.GetInstanceID().ToString());
            SocietyLogoPanelController.Create();
        }, this.GetInstanceID().ToString());
        SocietyManager.GetInstance().PullSocietyLogo();

    }
	
	/// <summary>
	/// Activates go if it matches one of the first pageLength entries, deactivates all the others
	/// and records it in curPage. It returns go unchanged so that callers can chain the matching
	/// update call. For example, with pageLength 5 and go equal to pages[1], entries 0, 2, 3 and 4
	/// are turned off. If go matches no entry, every listed page is turned off.
	/// </summary>
	private GameObject ShowPage(GameObject go)
    {
        for (int i = 0; i < pageLength; i++)
        {
            if (go == pages[i])
            {
                go.SetActive(true);
                this.curPage = go;
            }
            else
            {
                pages[i].SetActive(false);
            }
        }
        return go;
    }
	
	/// <summary>
	/// Clones the template item into its parent UIGrid, in the order owner, vice owners, then
	/// members; the vice and member lists must be non-null, or AddRange throws.
	/// </summary>
	private void UpdateMemberPage(GameObject go)
    {
        int memberCount = societyInfo.GetSocietyMemberCount();
        GameObject goMemberItemTemp = societyMemberItem.gameObject;
        UIGrid grid = goMemberItemTemp.transform.parent.gameObject.GetComponent<UIGrid>();
        PurgeChildren(grid.gameObject);
        GameObject obj = null;

        SocietyUserInfo owner = societyInfo.GetSocietyOwner();
        List<SocietyUserInfo> viceOwnerList = societyInfo.GetSocietyViceOwners();
        List<SocietyUserInfo> memberInfoList = societyInfo.GetSocietyMembers();
        List<SocietyUserInfo> fameSortMemberInfoList = new List<SocietyUserInfo>();
        fameSortMemberInfoList.Add(owner);
        fameSortMemberInfoList.AddRange(viceOwnerList);
        fameSortMemberInfoList.AddRange(memberInfoList);
        // A null entry is skipped but still uses up its index, so names follow list positions; for
        // example, with a null owner the first clone is named "1". The upgrade, demotion and
        // transfer handlers find items by these names.
        for (int i = 0; i < fameSortMemberInfoList.Count; i++)
        {
            if (fameSortMemberInfoList[i] == null)
            {
                continue;
            }
            obj = NGUITools.AddChild(grid.gameObject, goMemberItemTemp);
            // A clone copies the template's active state, so each clone is activated here
            // explicitly.
            obj.SetActive(true);
            obj.GetComponent<SocietyMemberItem>().UpdateItem(fameSortMemberInfoList[i]);
            memberList.Add(obj);
            obj.name = i.ToString();
        }
        grid.repositionNow = true;
        memberPageDirty = false;
    }
	
	/// <summary>
	/// Destroys the first item whose GP ID matches; Destroy takes effect at the end of the frame.
	/// The society's fame and member count are then adjusted in the local SocietyInfo rather than
	/// refetched.
	/// </summary>
	private void RemoveMemberItem(string gpId)
    {
        if (!string.IsNullOrEmpty(gpId))
        {
            GameObject obj = societyMemberItem.gameObject;
            Transform itemsRoot = obj.transform.parent;
            SocietyMemberItem[] sMembers = itemsRoot.GetComponentsInChildren<SocietyMemberItem>();
            foreach (var item in sMembers)
            {
                if (item.GetGpID() == gpId)
                {
                    Destroy(item.gameObject);
                    break;
                }
            }
            itemsRoot.gameObject.GetComponent<UIGrid>().repositionNow = true;

            societyInfo = SocietyManager.GetInstance().GetSocietyInfo();
            SocietyUserInfo owner = societyInfo.GetSocietyOwner();
            List<SocietyUserInfo> viceOwnerList = societyInfo.GetSocietyViceOwners();
            List<SocietyUserInfo> memberInfoList = societyInfo.GetSocietyMembers();
            List<SocietyUserInfo> fameSortMemberInfoList = new List<SocietyUserInfo>();
            fameSortMemberInfoList.Add(owner);
            fameSortMemberInfoList.AddRange(viceOwnerList);
            fameSortMemberInfoList.AddRange(memberInfoList);
            for (int i = 0; i < fameSortMemberInfoList.Count; i++)
            {
                if (fameSortMemberInfoList[i] == null)
                {
                    continue;
                }
                // Fame is subtracted only if the ID is still present in the info's lists; for
                // example, a society fame of 1000 and a member fame of 120 give 880.
                if (fameSortMemberInfoList[i].GetSocietyUserID() == gpId)
                {
                    societyInfo.SetSocietyFame(societyInfo.GetSocietyFame() - fameSortMemberInfoList[i].GetSocietyUserFame());
                    this.SetFameLabel();
                }
            }

            societyInfo = SocietyManager.GetInstance().GetSocietyInfo();
            // The count drops by one whenever the ID is non-empty, for example from 12 to 11, even
            // if no item or list entry matched.
            societyInfo.SetSocietyMemberCount(societyInfo.GetSocietyMemberCount() - 1);
            this.SetSocietyCounter();
        }
    }
	
	/// <summary>
	/// GetComponentsInChildren without arguments returns only active objects; the active check then
	/// limits destruction to active items.
	/// </summary>
	private void RemoveAllMemberItem()
    {
        GameObject obj = societyMemberItem.gameObject;
        Transform itemsRoot = obj.transform.parent;
        SocietyMemberItem[] sMembers = itemsRoot.GetComponentsInChildren<SocietyMemberItem>();
        foreach (var item in sMembers)
        {
            if (item.gameObject.active)
            {
                Destroy(item.gameObject);
            }
        }
        itemsRoot.gameObject.GetComponent<UIGrid>().repositionNow = true;
    }
	
	/// <summary>
	/// The duty is upgraded only if an active item carries that ID; the grid is then refilled from
	/// the owner, vice-owner and member lists.
	/// </summary>
	private void UpgradeMemberItem(string gpId)
    {
        if (!string.IsNullOrEmpty(gpId))
        {
            GameObject obj = societyMemberItem.gameObject;
            Transform itemsRoot = obj.transform.parent;
            SocietyMemberItem[] sMembers = itemsRoot.GetComponentsInChildren<SocietyMemberItem>();
            foreach (var item in sMembers)
            {
                if (item.gameObject.active && item.GetGpID() == gpId)
                {
                    SocietyManager.GetInstance().GetSocietyInfo().UpgradeDuty(gpId);
                    break;
                }
            }

            SocietyUserInfo owner = societyInfo.GetSocietyOwner();
            List<SocietyUserInfo> viceOwnerList = societyInfo.GetSocietyViceOwners();
            List<SocietyUserInfo> memberInfoList = societyInfo.GetSocietyMembers();
            List<SocietyUserInfo> fameSortMemberInfoList = new List<SocietyUserInfo>();
            fameSortMemberInfoList.Add(owner);
            fameSortMemberInfoList.AddRange(viceOwnerList);
            fameSortMemberInfoList.AddRange(memberInfoList);
            Transform itemTemp;
            // Walks the names "0" to Count-1 and refills each item it finds from the rebuilt list.
            // Each item gets the entry at the index its name gives. For example, if "0" is
            // missing, item "1" still gets entry 1.
            for (int i = 0; i < fameSortMemberInfoList.Count; i++)
            {
                itemTemp = itemsRoot.Find(i.ToString());
                if (itemTemp)
                {
                    itemTemp.GetComponent<SocietyMemberItem>().UpdateItem(fameSortMemberInfoList[i]);
                }
            }
            itemsRoot.gameObject.GetComponent<UIGrid>().repositionNow = true;
        }
    }
	
	/// <summary>
	/// Mirrors UpgradeMemberItem, calling DemotionDuty for a matching active item.
	/// </summary>
	private void DemotionMemberItem(string gpId)
    {
        if (!string.IsNullOrEmpty(gpId))
        {
            GameObject obj = societyMemberItem.gameObject;
            Transform itemsRoot = obj.transform.parent;
            SocietyMemberItem[] sMembers = itemsRoot.GetComponentsInChildren<SocietyMemberItem>();
            foreach (var item in sMembers)
            {
                if (item.gameObject.active && item.GetGpID() == gpId)
                {
                    SocietyManager.GetInstance().GetSocietyInfo().DemotionDuty(gpId);
                    break;
                }
            }

            SocietyUserInfo owner = societyInfo.GetSocietyOwner();
            List<SocietyUserInfo> viceOwnerList = societyInfo.GetSocietyViceOwners();
            List<SocietyUserInfo> memberInfoList = societyInfo.GetSocietyMembers();
            List<SocietyUserInfo> fameSortMemberInfoList = new List<SocietyUserInfo>();
            fameSortMemberInfoList.Add(owner);
            fameSortMemberInfoList.AddRange(viceOwnerList);
            fameSortMemberInfoList.AddRange(memberInfoList);
            Transform itemTemp;
            for (int i = 0; i < fameSortMemberInfoList.Count; i++)
            {
                itemTemp = itemsRoot.Find(i.ToString());
                if (itemTemp)
                {
                    // Same refill as the upgrade path.
                    itemTemp.GetComponent<SocietyMemberItem>().UpdateItem(fameSortMemberInfoList[i]);
                }
            }
            itemsRoot.gameObject.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    /// <summary>
    /// Unlike the upgrade and demotion paths, a counter advances only when a named item is found,
    /// so items are filled in order of discovery. For example, with no item named "0", item "1"
    /// gets entry 0 and item "2" gets entry 1.
    /// </summary>
    private void TransferMemberItem(string gpId)
    {
        if (!string.IsNullOrEmpty(gpId))
        {
            GameObject obj = societyMemberItem.gameObject;
            Transform itemsRoot = obj.transform.parent;
            SocietyMemberItem[] sMembers = itemsRoot.GetComponentsInChildren<SocietyMemberItem>();
            foreach (var item in sMembers)
            {
                if (item.gameObject.active && item.GetGpID() == gpId)
                {
                    SocietyManager.GetInstance().GetSocietyInfo().TransferDuty(gpId);
                    break;
                }
            }

            SocietyUserInfo owner = societyInfo.GetSocietyOwner();
            List<SocietyUserInfo> viceOwnerList = societyInfo.GetSocietyViceOwners();
            List<SocietyUserInfo> memberInfoList = societyInfo.GetSocietyMembers();
            List<SocietyUserInfo> fameSortMemberInfoList = new List<SocietyUserInfo>();
            fameSortMemberInfoList.Add(owner);
            fameSortMemberInfoList.AddRange(viceOwnerList);
            fameSortMemberInfoList.AddRange(memberInfoList);
            Transform itemTemp;
            int ownerIndex = 0;
            for (int i = 0; i < fameSortMemberInfoList.Count; i++)
            {
                itemTemp = itemsRoot.Find(i.ToString());
                if (itemTemp)
                {
                    itemTemp.GetComponent<SocietyMemberItem>().UpdateItem(fameSortMemberInfoList[ownerIndex]);
                    ownerIndex++;
                }
            }
            itemsRoot.gameObject.GetComponent<UIGrid>().repositionNow = true;
        }
    }
	
	/// <summary>
	/// Sets the localized title and button text, then requests the notice for this society's ID;
	/// the reply updates noticeContent through SOCIETY_FETCH_LOG_SUCCESS_EVENT.
	/// </summary>
	private void UpdateNoticePage(GameObject go)
    {
        noticeTitle.text = LanguageManager.GetInstance().GetText("dialog_society_notice_board_title");
        noticeEditText.text = LanguageManager.GetInstance().GetText("dialog_society_edit_notice_btn");
        SocietyManager.GetInstance().PullSocietyFecthLog(SocietyManager.GetInstance().GetSocietyInfo().GetSocietyID());
    }
	
	/// <summary>
	/// Adds one activated clone per member, only while activityPageDirty is true, and then clears
	/// the flag, so later calls add nothing.
	/// </summary>
	private void UpdateActivityPage(GameObject go)
    {
        if (activityPageDirty)
        {
            int memberCount = societyManager.GetSocietyInfo().GetSocietyMemberCount();
            GameObject obj = societyActivityItem.gameObject;
            UIGrid grid = obj.transform.parent.gameObject.GetComponent<UIGrid>();
            for (int i = 0; i < memberCount; i++)
            {
                GameObject o = NGUITools.AddChild(grid.gameObject, obj);
                o.SetActive(true);
            }
            grid.repositionNow = true;
            activityPageDirty = false;
        }
    }
	
	private void UpdateTerritoryPage(GameObject go)
    {
        territoryPageItem.OnOpenPage(go);
    }
	
	private void UpdateLogPage(GameObject go)
    {
        // Passes the manager's last log time and a count of 100.
        SocietyManager.GetInstance().PullSocietyLog(SocietyManager.GetInstance().GetLastLogTime(), 100);
    }

    private void PurgeChildren(GameObject go)
    {
        GameObject obj;
        // Tracked clones that were already destroyed elsewhere, such as a kicked member's item,
        // test false in Unity's bool conversion and are skipped.
        for (int i = 0; i < memberList.Count; i++)
        {
            obj = memberList[i];
            if (obj)
            {
                Destroy(obj);
            }
        }
        memberList.Clear();
    }
	
	/// <summary>
	/// The previous button is always reset to the normal sprite. go becomes lastSelectedBtn only if
	/// it has a UISprite, and a call with selected false still makes it the last selected button.
	/// </summary>
	private void OnSelectedEventHandler(GameObject go, bool selected)
    {
        UISprite sprite = null;
        if (lastSelectedBtn)
        {
            sprite = lastSelectedBtn.GetComponentInChildren<UISprite>();
            if (sprite)
            {
                sprite.spriteName = "dialog_button_4";
            }
        }
        sprite = go.GetComponentInChildren<UISprite>();
        if (sprite != null)
        {
            sprite.spriteName = selected ? "dialog_button_4_pressed" : "dialog_button_4";
            lastSelectedBtn = go;
            // Marks the sprite as changed so that NGUI redraws it with the new sprite name.
            sprite.MarkAsChanged();
        }
    }

	void OnSeeTerritoryEventHandler(GameObject go)
    {
        // Opens preTerritoryPage as its own UI root, whatever the version.
        UIRootComponent.Create(preTerritoryPage);
    }

    void OnEnterGVGEventHandler(GameObject go)
    {
        // Loads the GVG tab panel from its resource path and keeps its mask layer visible.
        SocietyGVGTabController gvgTabController = SocietyGVGTabController.Create("Society/SocietyGVGTabPanel");
        gvgTabController.SetIsHideMaskLayer(false);
    }
}
