/*
 * One row in the dream work reset list. Create instantiates the prefab under the given parent at z
 * = -1 and fills it through SailorUtility.Assemble. A click hands the row to the owner's delegate,
 * which selects it.
 */
using UnityEngine;

public class SailorWorkResetListItemController : MonoBehaviour
{
    public Transform backgroundTrans;
    public GameObject perfectObj;
	
	public delegate void SailorWorkDelegate(SailorWorkResetListItemController item);
	
    static string GUI_PATH = "GUI/Sailor/SailorWorkResetListItem";
    private SailorInfo sailor_;
    private SailorWorkDelegate callback_;

    public static SailorWorkResetListItemController Create(SailorInfo sailor, SailorWorkDelegate callback, GameObject parent)
    {
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(go, parent);
        Vector3 pos = go.transform.localPosition;
        pos.z = -1;
        go.transform.localPosition = pos;
        SailorWorkResetListItemController sailorUpgradeListItemController = go.GetComponent<SailorWorkResetListItemController>(); 
        sailorUpgradeListItemController.Init(sailor, callback);
        return sailorUpgradeListItemController;
    }

    private void Init(SailorInfo sailor, SailorWorkDelegate callback)
    {
        sailor_ = sailor;
        callback_ = callback;
        SailorUtility.Assemble(transform, sailor_);
		NGUITools.SetActive(perfectObj, sailor_.IsAtDreamWork());
    }

    public void Refresh()
    {
        SailorUtility.Assemble(transform, sailor_);
		// The perfect marker is re-read from IsAtDreamWork, so after a saved dream work change the
		// row shows the sailor's new state.
		NGUITools.SetActive(perfectObj, sailor_.IsAtDreamWork());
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
	
	/// <summary>
	/// Virtual, so a subclass can extend teardown. Detaching before Destroy takes the row out of
	/// the grid in the current frame, since Destroy takes effect only at the end of it.
	/// </summary>
	public virtual void End()
	{
		transform.parent = null;
		GameObject.Destroy(gameObject);
	}
}
