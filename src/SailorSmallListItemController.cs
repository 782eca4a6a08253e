/*
 * One row of the sailor picker: it draws a sailor through SailorUtility.Assemble, tints its
 * background when selected and reports taps to its owner through a delegate. The owner builds rows
 * with Create, calls Refresh after changing the sailor's data and calls End to destroy them.
 */
using System;
using UnityEngine;

public class SailorSmallListItemController : MonoBehaviour 
{
	public Transform backgroundTrans;
	public GameObject perfectObj;

	/// <summary>
	/// Held by reference, so Refresh redraws whatever the owner has since written into this sailor.
	/// </summary>
	SailorInfo sailor_ = null;
	SailorSmallDelegate callback_ = null;

	static string	GUI_PATH		= "GUI/Sailor/SailorSmallListItem";

	public delegate void SailorSmallDelegate(SailorSmallListItemController item);

	public static SailorSmallListItemController Create( SailorInfo sailor, SailorSmallDelegate callback, GameObject parent )
	{
		GameObject go = (GameObject)GameObject.Instantiate( Resources.Load( GUI_PATH ) );
		NGUIUtility.SetParent(go, parent);
		Vector3 zDepth = go.transform.localPosition;
		// After parenting, the row is pushed to z = -1 in local space.
		zDepth.z = -1f;
		go.transform.localPosition = zDepth;
		SailorSmallListItemController baseItem = go.GetComponent<SailorSmallListItemController>();
		baseItem.Init( sailor, callback );
		
		return baseItem;
	}
	
	void Init( SailorInfo sailor, SailorSmallDelegate callback )
	{
		sailor_ = sailor;
		callback_ = callback;
		SailorUtility.Assemble(transform, sailor_);
		// perfectObj is set only here; Refresh does not update it.
		NGUITools.SetActive(perfectObj, sailor_.IsAtDreamWork());
	}
	
	public void Refresh()
	{
		SailorUtility.Assemble(transform, sailor_);
	}
	
	public void SetSelect( bool val )
	{
		if ( val ) {
			NGUIUtility.SetWidgetColor(ColorsFactory.GetInstance().listSelectedColor, backgroundTrans);
		} else {
			NGUIUtility.SetWidgetColor(Color.white, backgroundTrans);
		}
	}

	public SailorInfo GetSailor()
	{
		return sailor_;
	}
	
	#region Event
	public void OnButtonDown( GameObject sender )
	{
		if ( callback_ == null ) {
			return;
		}
		
		callback_( this );
	}
	#endregion
	
	public void End()
	{
		// Unity's Destroy is deferred to the end of the frame, so detaching first removes the row
		// from the grid right away.
		transform.parent = null;
		UnityEngine.Object.Destroy( gameObject );
	}
}
