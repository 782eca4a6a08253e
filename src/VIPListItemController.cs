/*
 * Builds one row of the VIP list for one level. The row gets a localized heading with the level
 * number, a numbered line for each item marked for display, and for levels above 1 a line that
 * refers to the level below. Each line is a VIPListSubItemController placed in the row's own grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class VIPListItemController : MonoBehaviour
{
	public Transform descLabelTrans;
	public UIGrid uiGrid;
	
	private static string GUI_PATH = "GUI/User/VIPListItem";
	
	private static string LABLE_FORMAT = "{0}.{1}";
	
	public static VIPListItemController Create(int index,List<VipItemConfig> items,GameObject parent)
	{
		GameObject itemObj = Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		NGUIUtility.SetParent(itemObj,parent);
		itemObj.transform.localPosition = NGUIUtility.GetRefineVec(itemObj.transform.localPosition,Vector3Flag.z,-1);
		
		VIPListItemController controller = itemObj.GetComponent<VIPListItemController>();
		controller.Init(index,items);
		return controller;
	}
	
	private void Init(int index,List<VipItemConfig> items)
	{
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_vip_desc_notify"),index),descLabelTrans);
		
		int localIndex = 1;
		// A null item list counts as empty. Hidden items are skipped without using a number, so
		// the shown lines stay numbered 1, 2, 3 with no gaps.
		foreach(VipItemConfig item in items ?? new List<VipItemConfig>())
		{
			if(!item.IsDisplay())
			{
				continue;
			}
			VIPListSubItemController.Create(string.Format(LABLE_FORMAT,localIndex,item.GetLocalName()),uiGrid.gameObject);
			localIndex ++;
		}
		
		if(index > 1)
		{
			// Level 1 gets no such line, since there is no level 0 to refer to.
			VIPListSubItemController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_vip_contain_notify"),index-1),uiGrid.gameObject);
		}
	}
}
