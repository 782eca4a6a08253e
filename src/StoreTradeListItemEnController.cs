/*
 * Another form of the trade message row, derived from ListItemController. Init writes the verb
 * text for verbInfoKey with the trade name and an empty second argument, writes the item's name,
 * and hands the item to iconController for its icon.
 */
using UnityEngine;

public class StoreTradeListItemEnController : ListItemController {
    public enum languageStoreInfoKey {
        dialog_store_buy_thing_notify,
        dialog_exchange_thing_notify
    }
	private Transform nameTrans;
	private Transform valueTrans;
    private StoryRewardController iconController;
    public languageStoreInfoKey verbInfoKey;
	
	private StoreTradeInfo item_;
	
	/// <summary>
	/// Clones preItem under parent, refines its local z with -1 and fills the clone from item.
	/// </summary>
	private static StoreTradeListItemEnController Create(GameObject preItem, StoreTradeInfo item, GameObject parent) {
		GameObject gameObj = (GameObject)GameObject.Instantiate(preItem);
		NGUIUtility.SetParent(gameObj, parent);
		gameObj.transform.localPosition = NGUIUtility.GetRefineVec(gameObj.transform.localPosition, Vector3Flag.z, -1);
		
		StoreTradeListItemEnController controller = gameObj.GetComponent<StoreTradeListItemEnController>();
		controller.Init(item);
		return controller;
	}
	
	public void Init(StoreTradeInfo item) {
		item_ = item;
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText(verbInfoKey.ToString()), item_.GetName(), string.Empty), nameTrans);
		NGUIUtility.SetLabelText(KnapsackItemHelper.Create(item_.GetItem()).GetName(), valueTrans);
        iconController.Init(item_.GetItem());
	}
	
	public StoreTradeInfo GetItem() {
		return item_;
	}
}
