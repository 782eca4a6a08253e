/*
 * Builds one trade row from a prefab per StoreTradeInfo. The row is parented and pushed to z -1,
 * then filled with a localized name line and the item's knapsack name before its widget sequence
 * is refreshed. End detaches the row and destroys it.
 */
using UnityEngine;

public class ExchangeTradeListItemController : MonoBehaviour
{
	public enum languageStoreInfoKey
	{
		dialog_store_buy_thing_notify = 0,
		dialog_exchange_thing_notify = 1,
	}

	public UILabel nameLabel;
	public UILabel valueLable;

	public WidgetsSequence widgetsSequence;

	public ExchangeTradeListItemController.languageStoreInfoKey verbInfoKey;

	private StoreTradeInfo item_;

	public static ExchangeTradeListItemController Create(GameObject preItem, StoreTradeInfo item, GameObject parent)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(preItem) as GameObject;
		NGUIUtility.SetParent(gameObject, parent);

		Vector3 localPosition = gameObject.transform.localPosition;
		// Only z changes. The x and y the row has after parenting are kept.
		localPosition.z = -1f;

		gameObject.transform.localPosition = localPosition;

		var controller = gameObject.GetComponent<ExchangeTradeListItemController>();

		controller.Init(item);

		return controller;
	}

	private void Init(StoreTradeInfo item)
	{
		item_ = item;

		// The enum name of verbInfoKey is the language key. The format receives the item name and
		// an empty string as its arguments.
		nameLabel.text = string.Format(LanguageManager.GetInstance().GetText(verbInfoKey.ToString()),
		                               item_.GetName(), string.Empty);

		valueLable.text = GUIHelpManager.GetInstance().CreateKnapsackItemName(item_.GetItem());

		widgetsSequence.Refresh();
	}

	public StoreTradeInfo GetItem()
	{
		return item_;
	}

    public void End()
    {
        // Unity's Destroy takes effect later in the frame, so the row is detached first to leave
        // its parent right away.
        transform.parent = null;
        Destroy(gameObject);
    }
}
