/*
 * Shows one trade message row cloned from a prefab that the caller passes in. The verbInfoKey enum
 * name selects the text key, which is formatted with the trade name and an empty second argument.
 * The item's name goes to valueTrans.
 */
using UnityEngine;

public class StoreTradeListItemController : MonoBehaviour {
    public enum languageStoreInfoKey {
        dialog_store_buy_thing_notify,
        dialog_exchange_thing_notify
    }
	public Transform nameTrans;
	public Transform valueTrans;
    public WidgetsSequence widgetsSequence;
    public languageStoreInfoKey verbInfoKey;

	private StoreTradeInfo item_;
	
	public static StoreTradeListItemController Create(GameObject preItem, StoreTradeInfo item, GameObject parent) {
		GameObject gameObj = (GameObject)GameObject.Instantiate(preItem);
		NGUIUtility.SetParent(gameObj, parent);
		gameObj.transform.localPosition = NGUIUtility.GetRefineVec(gameObj.transform.localPosition, Vector3Flag.z, -1);
		
		StoreTradeListItemController controller = gameObj.GetComponent<StoreTradeListItemController>();
		controller.Init(item);
		return controller;
	}
	
	public void Init(StoreTradeInfo item) {
		item_ = item;
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText(verbInfoKey.ToString()), item_.GetName(), string.Empty), nameTrans);
		NGUIUtility.SetLabelText(KnapsackItemHelper.Create(item_.GetItem()).GetName(), valueTrans);
        // widgetsSequence is refreshed only after both labels hold their new text.
        widgetsSequence.Refresh();
	}
	
	public StoreTradeInfo GetItem() {
		return item_;
	}
	
	public void End() {
		// The row is detached before the deferred Destroy, so the parent stops counting it as a
		// child in this frame.
		transform.parent = null;
		Destroy(gameObject);
	}
}
