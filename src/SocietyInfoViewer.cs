/*
 * Shows a read-only info panel for the society that SocietyManager returns from
 * GetOtherSocietyInfo. Awake caches that SocietyInfo, localizes the static tags, and fills every
 * label once through InitUI. The owner, counter and territory setters ask their UITable to lay out
 * again after their text changes. The member list clones a template row into its parent UIGrid:
 * owner first, then vice owners, then plain members. Closing goes through the UIRootComponent on
 * the same object.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocietyInfoViewer : MonoBehaviour
{
    // ui info
    public UILabel societyName;
    public UILabel societyOwnerName;
    public UILabel societyCounter;

    public UILabel labFame;
    public UILabel labRank;
    public UILabel labTerriory;
    public UILabel labDesc;

    public LanguageSocietyTextPair tagSocietyInfo;
    public LanguageSocietyTextPair tagSocietyView;
    public LanguageSocietyTextPair tagSocietyOwner;
    public LanguageSocietyTextPair tagSocietyCounter;
    public LanguageSocietyTextPair tagSocietyTerriory;
    public UITexture societyLogo;

    public GameObject kingView;

    // button
    public GameObject btnClose;

    //member item controller
    public SocietyInfoViewerItem memberItem;

    // cache data
    private SocietyManager societyManager;
    /// <summary>
    /// Captured in Awake; InitUI and every setter read from this reference.
    /// </summary>
    private SocietyInfo societyInfo;

    public UITable leaderTable;
    public UITable countTable;
    public UITable territoryTable;
    public static SocietyInfoViewer Create()
    {
        GameObject go = Instantiate(Resources.Load("Society/UISocietyInfoPanel")) as GameObject;
        SocietyInfoViewer controller = go.GetComponent<SocietyInfoViewer>();
        return controller;
    }

    public void Awake()
    {
        societyManager = SocietyManager.GetInstance();
        societyInfo = societyManager.GetOtherSocietyInfo();

        UIEventListener.Get(btnClose).onClick = OnCloseEventHandler;
        
        tagSocietyInfo.Refresh();
        tagSocietyView.Refresh();
        tagSocietyOwner.Refresh();
        tagSocietyCounter.Refresh();
        tagSocietyTerriory.Refresh();
        // The colon is appended after Refresh, so it follows the localized text.
        tagSocietyOwner.label.text = tagSocietyOwner.label.text + ":";
        tagSocietyCounter.label.text = tagSocietyCounter.label.text + ":";
        tagSocietyTerriory.label.text = tagSocietyTerriory.label.text + ":";
        btnClose.GetComponentInChildren<UILabel>().text = LanguageManager.GetInstance().GetText("dialog_button_close");

        InitUI();
	}

	private void OnCloseEventHandler(GameObject go)
	{
        // Expects a UIRootComponent on this same GameObject.
        UIRootComponent ctrl = GetComponent<UIRootComponent>();
        ctrl.EndWithMask();
	}

    public void InitUI()
    {
        SetFameLabel();
        SetRankLabel();
        SetSocietyName();
        SetScoietyOwnerName();
        SetSocietyCounter();
        SetSocietyLogo();
        SetSocietyDesc();
        SetTerritoryCount();
        UpdateMemberPage();
    }

    private void SetFameLabel()
    {
        int fame = societyInfo.GetSocietyFame();
        labFame.text = fame.ToString();
    }

    private void SetRankLabel()
    {
        int rank = societyInfo.GetSocietyRank();
		// A negative rank is shown as 0; for example, -1 becomes "0".
		rank = rank < 0 ? 0 : rank;
        labRank.text = rank.ToString();
    }

    private void SetSocietyName()
    {       
        string name = societyInfo.GetSocietyName();
        societyName.text = name;
    }

    private void SetScoietyOwnerName()
    {
        // Cleared first so that a society without an owner shows an empty name.
        societyOwnerName.text = string.Empty;
        if (societyInfo.GetSocietyOwner() != null)
        {
            string ownerName = societyInfo.GetSocietyOwner().GetSocietyUserName();
            societyOwnerName.text = ownerName;
        }

        leaderTable.repositionNow = true;
    }

    private void SetSocietyCounter()
    {
        // Shown as count/limit; 12 members with a limit of 30 gives "12/30".
        string counter = societyInfo.GetSocietyMemberCount() + "/" + societyInfo.GetSocietyMemberLimit();
        societyCounter.text = counter;

        countTable.repositionNow = true;
    }

    private void SetSocietyDesc()
    {
        string desc = societyInfo.GetSocietyDesc();
        labDesc.text = desc;
    }

    private void SetTerritoryCount()
    {
        string territoryCount = societyInfo.GetTerrioryNum().ToString();
        labTerriory.text = territoryCount;

        territoryTable.repositionNow = true;
    }

    private void SetSocietyLogo()
    {
        int logoId = societyInfo.GetSocietyLogoID();

        SailPartType logType = SailFactory.GetInstance().GetBadgePart(logoId);
        // If no badge part matches the logo ID, both the texture and the king marker are left as
        // they were.
        if (logType != null)
        {
            societyLogo.mainTexture = Resources.Load(logType.texturePath_) as Texture2D;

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

    private void UpdateMemberPage()
    {
        GameObject prefabItem = memberItem.gameObject;
        // The template row's parent must hold the UIGrid that receives the clones.
        UIGrid container = prefabItem.transform.parent.gameObject.GetComponent<UIGrid>();

        GameObject memberItemObj = null;

        SocietyUserInfo owner = societyInfo.GetSocietyOwner();
        List<SocietyUserInfo> viceMemberList = societyInfo.GetSocietyViceOwners();
        List<SocietyUserInfo> memberList = societyInfo.GetSocietyMembers();
        List<SocietyUserInfo> allMemberList = new List<SocietyUserInfo>();
        // The owner may be null; null entries are skipped below.
        allMemberList.Add(owner);
        allMemberList.AddRange(viceMemberList);
        allMemberList.AddRange(memberList);

        for (int i = 0; i < allMemberList.Count; i++)
        {
            if (null == allMemberList[i])
                continue;

            memberItemObj = NGUITools.AddChild(container.gameObject, prefabItem);
            memberItemObj.SetActive(true);
            memberItemObj.GetComponent<SocietyInfoViewerItem>().UpdateItem(allMemberList[i]);
            // Rows are named by position in the combined list, so with no owner the first row is
            // named "1".
            memberItemObj.name = i.ToString();
        }

        container.repositionNow = true;
    }
}
