/*
 * Shows the current ship's sailors as a scrolling grid of items for one cabin, with the mask layer
 * kept. Each item is told to call End when it finishes, so acting on any item closes the list.
 * NextFrame runs ResetShineAnchor and DetectDragPanelMove.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CabinSailorListController : UIRootComponent
{
	private static string LIST_PATH = "GUI/Sailor/CabinSailorListPanel";
	
	public Transform titleTrans;
	public UIGrid uiGrid;
	public Transform closeTrans;

	private CabinSailorListItemController currentItem_;
	private CabinInfo cabin_;
	
	protected List<CabinSailorListItemController> sailorItems_ = new List<CabinSailorListItemController> ();

	public static CabinSailorListController Create (CabinInfo cabin)
	{
		GameObject obj = Instantiate (Resources.Load (LIST_PATH)) as GameObject;
		CabinSailorListController controller = obj.GetComponent<CabinSailorListController> ();
		controller.Init (cabin);
		return controller;
	}

	private void Init (CabinInfo cabin)
	{
		cabin_ = cabin;
		SetIsHideMaskLayer (false);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_employ_sailor_list_title"), titleTrans);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_button_close"), closeTrans);
		RefreshSailors ();
	}

	public override void NextFrame ()
	{
		ResetShineAnchor ();
		DetectDragPanelMove ();
	}
	
	public void OnEmployFirst ()
	{
		// Needs at least one sailor item. The first item is the top of the sorted list.
		sailorItems_ [0].OnSelectItem (null);
	}

	private void RefreshSailors ()
	{
		// Sorts a new list so the ship's own list keeps its order.
		List<SailorInfo> sorts = new List<SailorInfo> (PlayerInfo.GetInstance ().GetCurShip ().GetSailorList ());
		// Sort order is highest star first, then idle before working, then highest level first.
		// Example: star 5 sorts before star 3, and at equal stars an idle level-2 sailor sorts
		// before a working level-9 one.
		sorts.Sort ((SailorInfo a, SailorInfo b) => {
			if (a.GetStar () < b.GetStar ()) {
				return 1;
			} else if (a.GetStar () == b.GetStar ()) {
				if (a.IsWorking () && !b.IsWorking ()) {
					return 1;
				} else if (!a.IsWorking () && b.IsWorking ()) {
					return -1;
				} else if (a.GetLevel () < b.GetLevel ()) {
					return 1;
				} else if (a.GetLevel () == b.GetLevel ()) {
					return 0;
				}
			}
			return -1; 
		});
		foreach (SailorInfo sailor in sorts) {
			CabinSailorListItemController item = CabinSailorListItemController.Create (sailor, cabin_, uiGrid.gameObject);
			item.SetFinalCallback (End);
			sailorItems_.Add (item);
		}
		// Lays out the grid after all items have been added.
		uiGrid.Reposition ();
	}

	public void OnClose (GameObject target)
	{
		End ();
	}
}
