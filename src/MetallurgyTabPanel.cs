/*
 * Builds a two-tab panel (element and metallurgy) from prefabs and swaps which instance is shown.
 * Awake instantiates both tabs hidden, replaces each prefab field with its instance, and
 * subscribes NextSecFrame to the root. NextSecFrame makes the element tab the first curTab. The
 * tab handlers deactivate curTab and activate the other instance, and AssignTabs gives each button
 * its sprite by comparing curTab's object with each field. The handlers use curTab, so they depend
 * on NextSecFrame having run first.
 */
using UnityEngine;

[RequireComponent(typeof(UIRootComponent))]
public class MetallurgyTabPanel : MonoBehaviour 
{
	public LanguageMetallTextPair lbElement;
	public LanguageMetallTextPair lbMetall;
	public LanguageBasicTextPair lbCloseBtn;
	
	public UISprite sptElement;
	public UISprite sptMetall;
	public GameObject preElementObj;
	public GameObject preMetallObj;
	
	UIRootComponent root_;
	/// <summary>
	/// Unset until NextSecFrame runs.
	/// </summary>
	TabItemController curTab;	
	
	void Awake()
	{
		RecipeTaskManager.GetInstance().OnRequest();
		
		root_ = gameObject.GetComponent<UIRootComponent>();
		
		// The listener is keyed by this component's instance ID.
		root_.AddEventListener("NextSecFrame",NextSecFrame,GetInstanceID().ToString());
		
		// The fields now hold the live instances, which AssignTabs compares against. A missing
		// prefab leaves the field null, and the matching handler then returns early.
		preMetallObj=AddTab(preMetallObj);
		preElementObj=AddTab(preElementObj);
		
		InitGUI();
		
		RecipeTaskManager.GetInstance().OnRequest();
	}
	
	void OnClose()
	{
		root_.End();
	}
	
	void OnTabElement()
	{
		if(preElementObj==null)return;
		
		// The old tab is hidden before the new one is shown, so only one tab instance is active at
		// a time.
		curTab.InActiveTab();
		curTab.gameObject.SetActive(false);
		curTab=preElementObj.GetComponent<TabItemController>();
		curTab.gameObject.SetActive(true);
		curTab.ActiveTab();
		AssignTabs();
	}
	
	void OnTabMetall()
	{
		if(preMetallObj==null)return;
		
		curTab.InActiveTab();
		curTab.gameObject.SetActive(false);
		curTab=preMetallObj.GetComponent<TabItemController>();
		curTab.gameObject.SetActive(true);
		curTab.ActiveTab();
		AssignTabs();
	}
	
	void InitGUI()
	{	
		lbElement.Refresh();
		lbMetall.Refresh();
	}
	
	void NextSecFrame(GameObject go)
	{
		curTab=preElementObj.GetComponent<TabItemController>();
		curTab.ActiveTab();
		curTab.gameObject.SetActive(true);
		AssignTabs();
	}
	
	GameObject AddTab(GameObject preObj)
	{
		if(preObj==null)return null;
		
		TabItemController controller=TabItemController.Create(preObj,gameObject);
		// Instances start hidden until a tab is selected.
		controller.gameObject.SetActive(false);
		return controller.gameObject;
	}

	void AssignTabs()
	{
		// A button gets the selected sprite only if its instance is curTab; otherwise it gets the
		// normal sprite.
		NGUIUtility.SetSprite(curTab.gameObject==preElementObj?NGUIUtility.SPRITE_TAB_SELECTED:NGUIUtility.SPRITE_TAB_NORMAL,sptElement.transform);
		NGUIUtility.SetSprite(curTab.gameObject==preMetallObj?NGUIUtility.SPRITE_TAB_SELECTED:NGUIUtility.SPRITE_TAB_NORMAL,sptMetall.transform);
	}
}
