/*
 * Instantiates one knapsack list row and fills its icon, count and name from a KnapsackItem, then
 * destroys the row later. Both factory methods put the new object under a parent, set its local z
 * to -1 and call Init. Init stores the item, so it must run before ActiveNameLabel, which reads
 * that stored item again.
 */
using UnityEngine;


public class KnapsackListItemController : MonoBehaviour{
	private const string GUI_PATH = "GUI/Global/KnapsackListItem";
	private const string NUM_FORMAT = "x{0}";
	public Transform iconTrans;
	public Transform numLabelTrans;
	public Transform nameLabelTrans;

	private KnapsackItem item_;

	/// <summary>
	/// Loads the row from the resources path. CreateWithPrefab below does the same steps with a
	/// prefab passed in.
	/// </summary>
	public static KnapsackListItemController Create(KnapsackItem item, GameObject parent) {
		var obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(obj, parent);
		obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1f);
		var c = obj.GetComponent<KnapsackListItemController>();
		c.Init(item);
		return c;
	}

	public static KnapsackListItemController CreateWithPrefab(KnapsackItem item, GameObject prefab, GameObject parent) {
		var obj = (GameObject)Instantiate(prefab);
		NGUIUtility.SetParent(obj, parent);
		obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1f);
		var c = obj.GetComponent<KnapsackListItemController>();
		c.Init(item);
		return c;
	}

	public void Init(KnapsackItem item) {
		item_ = item;
		var helper = KnapsackItemHelper.Create(item_);
		NGUIUtility.SetSprite(helper.GetIcon(), iconTrans, true);
        // Coin counts go through CurrencyUtility.CutDownNum before being formatted as "x{n}".
        // Other items show the raw count, so 5 becomes "x5".
        if (item_.IsCoin()) {
            NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, CurrencyUtility.CutDownNum(item_.GetNum())), numLabelTrans);
        }
        else {
            NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, item_.GetNum()), numLabelTrans);
        }
		NGUIUtility.SetLabelText(helper.GetName(), nameLabelTrans);
	}

	/// <summary>
	/// Rewrites the count and name from the stored item, then blanks both when isActive is false.
	/// This lets the row be shown again without calling Init.
	/// </summary>
	public void ActiveNameLabel(bool isActive) {
        if (item_.IsCoin()) {
            NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, CurrencyUtility.CutDownNum(item_.GetNum())), numLabelTrans);
        }
        else {
            NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, item_.GetNum()), numLabelTrans);
        }
        var helper = KnapsackItemHelper.Create(item_);
        NGUIUtility.SetLabelText(helper.GetName(), nameLabelTrans);

		if (!isActive) {
			NGUIUtility.SetLabelText(string.Empty, numLabelTrans);
			NGUIUtility.SetLabelText(string.Empty, nameLabelTrans);
		}
	}

	public void End() {
		// Detaching first takes the row out of its parent's children at once, even though Destroy
		// only completes later in the frame.
		this.transform.parent = null;
		Destroy(gameObject);
	}
}
