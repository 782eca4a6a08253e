/*
 * Edit window for society settings with two tab pages, audit and description, each created by its
 * own controller and parented under this window. One tab is active at a time: ShowIab deactivates
 * the current tab before activating the next, then updates the tab sprites.
 */
using UnityEngine;

public class SocietyEditController : UIRootComponent
{
    private static string GUI_PATH = "Society/SocietyEditPanel";

    public LanguageTitlesTextPair lbTitleAudit;
    public LanguageTitlesTextPair lbTitleBadge;
    public LanguageTitlesTextPair lbTitleDesc;
    public UISprite sptBGAudit;
    public UISprite sptBGBadge;
    public UISprite sptBGDesc;
    public LanguageBasicTextPair lbClose;
    public GameObject preLogoPanelObj;

    private TabItemController curTab_ = null;

    private TabItemController auditPanel_ = null;
    private TabItemController descPanel_ = null;
    
    public static SocietyEditController Create()
    {
        GameObject go = (GameObject)Instantiate(UnityEngine.Resources.Load(GUI_PATH));
        SocietyEditController me = go.GetComponent<SocietyEditController>();
        me.Init();
        return me;
    }
	
	private void Init()
	{
		auditPanel_ = SocietyAuditController.Create();
		descPanel_ = SocietyDescribeController.Create();

		AddTab(auditPanel_);
		AddTab(descPanel_);

		// curTab_ must be set before the first ShowIab, which calls InActiveTab on it; the audit
		// page is deactivated there and then reactivated.
		curTab_ = auditPanel_;
		ShowIab(auditPanel_);

        ReGUI();
	}
	
	public void ReGUI()
	{
        lbTitleAudit.Refresh();
        lbTitleBadge.Refresh();
        lbTitleDesc.Refresh();
        lbClose.Refresh();
	}
	
	public void OnAudit()
	{
		ShowIab(auditPanel_);
	}
	
	public void OnSocietyDesc()
	{
		ShowIab(descPanel_);
	}
	
	public void ShowIab(TabItemController tab)
	{
		curTab_.InActiveTab();
		curTab_.gameObject.SetActive(false);
		curTab_ = tab;
		tab.gameObject.SetActive(true);
		tab.ActiveTab();
		
		ChgIabBtn();
	}
	
	public void ChgIabBtn()
	{
        // Only the audit and description tab backgrounds are switched here; sptBGBadge is not
        // changed.
        NGUIUtility.SetSprite(curTab_ == auditPanel_ ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL, sptBGAudit.transform);
        NGUIUtility.SetSprite(curTab_ == descPanel_ ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL, sptBGDesc.transform);
	}


	private void AddTab(TabItemController tabItem)
	{
		// Each tab page is placed under this window at z -1 and starts inactive until ShowIab
		// picks it.
		NGUIUtility.SetParent(tabItem.gameObject, gameObject);

		Vector3 tmpPos = tabItem.transform.localPosition;
		tmpPos.z = -1;
		tabItem.transform.localPosition = tmpPos;
		
		tabItem.InActiveTab();
		tabItem.gameObject.SetActive(false);
	}

    public void OnClose()
    {
        EndWithMask();
    }
}
