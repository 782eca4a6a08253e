/*
 * One row in the upgrade panel's sailor list. Create instantiates the prefab under the given
 * parent, pulls it to z = -1 and lets SailorUtility.Assemble fill its SailorDetail child. Clicks
 * go to the delegate, which SailorUpgradeController uses to select the row.
 */
using UnityEngine;

public class SailorUpgradeListItemController : MonoBehaviour
{
    public Transform backgroundTrans;
    public GameObject perfectObj;

	public delegate void SailorUpgradeDelegate(SailorUpgradeListItemController item);
	
    static string GUI_PATH = "GUI/Sailor/SailorUpgradeListItem";
    private SailorInfo sailor_;
    private SailorUpgradeDelegate callback_;

    public static SailorUpgradeListItemController Create(SailorInfo sailor, SailorUpgradeDelegate callback, GameObject parent)
    {
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(go, parent);
        Vector3 pos = go.transform.localPosition;
        pos.z = -1;
        go.transform.localPosition = pos;
        SailorUpgradeListItemController sailorUpgradeListItemController = go.GetComponent<SailorUpgradeListItemController>(); 
        sailorUpgradeListItemController.Init(sailor, callback);
        return sailorUpgradeListItemController;
    }

    private void Init(SailorInfo sailor, SailorUpgradeDelegate callback)
    {
        sailor_ = sailor;
        callback_ = callback;
        SailorUtility.Assemble(transform, sailor_);
		// The perfect marker is set only here; Refresh redraws the detail but leaves the marker as
		// it was at creation.
		NGUITools.SetActive(perfectObj, sailor_.IsAtDreamWork());
    }

    public void Refresh()
    {
        SailorUtility.Assemble(transform, sailor_);
    }
	
	public void SetSelect(bool val)
	{
		if(val){
            NGUIUtility.SetWidgetColor(ColorsFactory.GetInstance().listSelectedColor, backgroundTrans);
		}else{
            NGUIUtility.SetWidgetColor(Color.white, backgroundTrans);
		}
	}

    public SailorInfo GetSailor()
    {
        return sailor_;
    }

    public void OnButtonDown(GameObject sender)
    {
        if(callback_ == null)
        {
            return ;
        }
        callback_(this);
    }
	
	public void End()
	{
		// Detaching first takes the row out of the grid at once, because Destroy only removes the
		// object at the end of the frame and a Reposition in the same frame would still lay it
		// out.
		transform.parent = null;
		GameObject.Destroy(gameObject);
	}
}
