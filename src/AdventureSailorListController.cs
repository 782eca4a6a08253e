/*
 * Pop-up list of sailors that can be sent on an adventure. Create instantiates the panel and Init
 * fills in its labels and builds one AdventureSailorListItem per candidate in the grid. The
 * candidates come from AdventureManager, sorted by star, then by whether the sailor is working,
 * then by level. Picking an entry forwards the sailor to the caller's delegate and closes the
 * panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdventureSailorListController : UIRootComponent
{
	public delegate void SailorItemDelegate(SailorInfo info);
	public Transform titleTrans;
	public UIGrid uiGrid;
	public Transform closeTrans;
	
	private SailorItemDelegate callBack_;
	private SailorInfo sailorInfo_;	
	
	
	private static string LIST_PATH = "Maze/Prefabs/AdventureSailorListPanel";
	public static AdventureSailorListController Create(SailorInfo sailorInfo, SailorItemDelegate callBack)
	{
    	GameObject dlgObj = (GameObject)Instantiate(Resources.Load(LIST_PATH));
		AdventureSailorListController dlgCtrl = dlgObj.GetComponent<AdventureSailorListController>();
		dlgCtrl.Init(sailorInfo,callBack);
		return dlgCtrl;
	}	
	
	public override void NextFrame()
	{
		ResetShineAnchor();
		DetectDragPanelMove();
	}
	
	private void Init(SailorInfo sailorInfo, SailorItemDelegate callBack)
	{
		sailorInfo_ = sailorInfo;
		callBack_ = callBack;
		SetIsHideMaskLayer(false);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_select_sailor_adventure"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeTrans);
		RefreshSailors();
	}
	
	private void RefreshSailors()
	{		
		List<SailorInfo> tmpList = new List<SailorInfo>();
		// The candidate list is passed the current slot's sailor, which may be null for an empty
		// slot.
		tmpList = AdventureManager.GetInstance().GetCanAdventureSaiLors(sailorInfo_);
		// Descending by star. On equal stars a sailor that is not working goes first, then the
		// higher level goes first, and 0 is returned only when all three tie. For example, stars 3
		// against 5 returns 1, so the 5-star sailor comes first.
		tmpList.Sort(delegate(SailorInfo a, SailorInfo b)
		{
			//星级最高的排前面
	    	if(a.GetStar() < b.GetStar())
	    	{
	    		return 1;
	    	}
	    	else if(a.GetStar() == b.GetStar())
	    	{
	    		//状态为“空闲”的
	    		if(a.IsWorking() && !b.IsWorking())
	    		{
	    			return 1;    			
	    		}
	    		else if(!a.IsWorking() && b.IsWorking())
	    		{
	    			return -1;    		
	    		}	    		
    			else 
    			{
		    		// 等级最高的排上面   		
		    		if(a.GetLevel() < b.GetLevel())
		    		{
		    			return 1;
		    		}
		    		else if(a.GetLevel() == b.GetLevel())
		    		{
		    			return 0;
		    		}
    			}
	    	}
	    	
    		return -1;
    	});	
		foreach(SailorInfo value in tmpList)
		{
			AdventureSailorListItem item = AdventureSailorListItem.Create(value, SetSendSailor, uiGrid.gameObject);
		}
		// Items are only parented to the grid when created, so Reposition lays them out after the
		// last one is added.
		uiGrid.Reposition();

	}
	
	private void SetSendSailor(SailorInfo info)
	{
		//调用item的Init
		if(null != callBack_)
		{
			// The caller's delegate runs before End, so the slot is updated before the panel
			// closes.
			callBack_(info);
		}
		End();
	}
	
	public void OnClose()
	{
		End();		
	}
}
