/*
 * Builds one clickable row in the prison list. Create loads the prefab under the given parent and
 * sets its local z to -1, then Init fills it from the sailor and stores the selection callback.
 * OnButtonDown hands the item itself to that callback, and End detaches and destroys it.
 */
using UnityEngine;

public class PrisonListItemController : MonoBehaviour {
	
	private SailorInfo sailor_;
	private PrisonListItemController.PrisonDelegate callback_;
	
	private static string GUI_PATH = "GUI/Sailor/PrisonListItem";

    public Transform reputeTrans;
	
	public delegate void PrisonDelegate(PrisonListItemController item);
	
	public static PrisonListItemController Create(SailorInfo sailor,
										PrisonListItemController.PrisonDelegate callback, GameObject parent) {
        GameObject gameObject = (GameObject)Instantiate((GameObject)Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(gameObject, parent);
        Vector3 position = gameObject.transform.localPosition;
		position.z = -1.0f;
		gameObject.transform.localPosition = position;
        PrisonListItemController prisonController = gameObject.GetComponent<PrisonListItemController>();
        prisonController.Init(sailor, callback);
        return prisonController;
    }
	
	private void Init(SailorInfo sailor,
			PrisonListItemController.PrisonDelegate callback) {
		sailor_ = sailor;
		callback_ = callback;
		
        SailorUtility.Assemble(transform, sailor_);

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("prison_view"), reputeTrans);
	}		
	
	public SailorInfo GetSailor() {
		return sailor_;
	}
	
	public void OnButtonDown(GameObject sender) {
        // Without a callback, clicks do nothing.
        if (callback_ == null) {
            return;
        }
		
		callback_(this);
	}
	
	public void End() {
		// Detaching first removes the object from its parent's children at once. Destroy only
		// takes effect at frame end, so a grid repositioned in the same frame already skips it.
		transform.parent = null;
		Destroy(gameObject);
	}
}
