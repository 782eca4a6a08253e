/*
 * Builds and drives one row of the training list for a SailorInfo. Create loads the prefab,
 * parents it and calls Init, which fills the row through SailorUtility.Assemble and sets
 * perfectObj from IsAtDreamWork. A press is passed back through the callback with the row itself,
 * and End removes the row.
 */
using UnityEngine;

public class SailorTrainListItemController : MonoBehaviour {
    
    public delegate void SailorTrainDelegate (SailorTrainListItemController item);

    static string GUI_PATH = "GUI/Sailor/SailorTrainListItem";

    public Transform backgroundTrans;
    public GameObject perfectObj;

    SailorInfo sailor_;
    SailorTrainDelegate callback_;
    
    public static SailorTrainListItemController Create(SailorInfo sailor, SailorTrainDelegate callback, GameObject parent) {
        GameObject guiGo = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(guiGo, parent);
        
        // Only z is changed, after SetParent, which sets the row to local depth -1 while keeping
        // its parented x and y.
        Vector3 tmp = guiGo.transform.localPosition;
        tmp.z = -1;
        guiGo.transform.localPosition = tmp;
        
        SailorTrainListItemController controller = guiGo.GetComponent<SailorTrainListItemController>();
        controller.Init(sailor, callback);
        return controller;
    }
    
    public void Init(SailorInfo sailor, SailorTrainDelegate callback) {
        sailor_ = sailor;
        callback_ = callback;
        
        SailorUtility.Assemble(transform, sailor_);
        // Refresh only reassembles the row, so perfectObj keeps the state set here.
        NGUITools.SetActive(perfectObj, sailor_.IsAtDreamWork());
    }
    
    public void Refresh() {
        // Called after a save so the row shows the sailor's updated stats.
        SailorUtility.Assemble(transform, sailor_);
    }
    
    public void SetSelect(bool val) {
        if (val) {
            NGUIUtility.SetWidgetColor(ColorsFactory.GetInstance().listSelectedColor, backgroundTrans);
        } else {
            NGUIUtility.SetWidgetColor(Color.white, backgroundTrans);
        }
    }
    
    public SailorInfo GetSailor () {
        return sailor_;
    }
    
    public void OnButtonDown(GameObject sender) {
        // If no callback was given, a press is ignored.
        if (callback_ == null) {
            return;
        }

        callback_ (this);
    }
    
    public void End() {
        // The row is detached first because Destroy only takes effect at the end of the frame, so
        // it leaves its parent's children at once.
        transform.parent = null;
        Destroy(gameObject);
    }
}
