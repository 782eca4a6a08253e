/*
 * One entry in the sailor pick list. Create parents it to the grid and pushes it to z = -1. Init
 * fills in the sailor's details and the send label. A click on the send button passes the stored
 * sailor back to the list's delegate.
 */
using UnityEngine;

public class AdventureSailorListItem : MonoBehaviour
{
	public delegate void SailorItemDelegate(SailorInfo info);
	public Transform employTrans;
	
	private SailorInfo sailor_;
	private SailorItemDelegate infoCallBack_;

	private static string GUI_PATH = "Maze/Prefabs/AdventureSailorListItem";
	public static AdventureSailorListItem Create(SailorInfo sailor, SailorItemDelegate infoCallBack, GameObject parent)
	{
    	GameObject dlgObj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(dlgObj, parent);
		Vector3 temp = dlgObj.transform.localPosition;
		// Only the local z is changed after parenting; x and y are left for the grid to set.
		temp.z = -1;
		dlgObj.transform.localPosition = temp;
    	AdventureSailorListItem dlgCtrl = dlgObj.GetComponent<AdventureSailorListItem>();
    	dlgCtrl.Init(sailor,infoCallBack);
    	return dlgCtrl;
	}
	
	private void Init(SailorInfo sailor, SailorItemDelegate infoCallBack)
	{
		sailor_ = sailor;
		infoCallBack_ = infoCallBack;
		SailorUtility.Assemble(transform, sailor_);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_send_sailor_adventure"), employTrans);
		NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().employSailorColor, employTrans);
	}
	
	public void OnSendSailor(GameObject target)
	{
		if(null != infoCallBack_)
		{
			infoCallBack_(sailor_);
		}	
		
	}
}
