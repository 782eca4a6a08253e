/*
 * Builds one reward row in the gift grid. Create instantiates the item prefab under a parent and
 * sets its local z to -1, and Init writes the amount text and the icon.
 */
using UnityEngine;

public class GiftItemController : MonoBehaviour
{
	private const string GUI_PATH = "GUI/Gift/GiftItem";
	private const string VALUE_FORMAT = "+ {0}";
	/// <summary>
	/// Non-basic items show a name and a count. For example, an item named "Key" with count 3 gives
	/// "+ Key x3".
	/// </summary>
	private const string DETAIL_VALUE_FORMAT = "+ {0} x{1}";
	
    public Transform iconTrans;
	public Transform valueTrans;

	private KnapsackItem item_;
	
	public static GiftItemController Create(KnapsackItem item, GameObject parent)
	{
		GameObject obj = Object.Instantiate(Resources.Load(GUI_PATH)as GameObject)as GameObject;
		NGUIUtility.SetParent(obj, parent);
		Vector3 pos = obj.transform.localPosition;
		pos.z = -1;
		obj.transform.localPosition = pos;
		GiftItemController controller = obj.GetComponent<GiftItemController>();
		controller.Init(item);
		return controller;
	}
	
	public void Init(KnapsackItem item)
	{
		item_ = item;
		// Basic currencies show only the amount, for example "+ 500".
		if (item_.IsBasicCurrency())
		{
			NGUIUtility.SetLabelText(string.Format(VALUE_FORMAT, item_.GetNum()), valueTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(string.Format(DETAIL_VALUE_FORMAT, KnapsackItemHelper.Create(item_).GetName(), item_.GetNum()), valueTrans);
		}		
		NGUIUtility.SetSprite(KnapsackItemHelper.Create(item_).GetIcon(), iconTrans, true);
	}
	
	/// <summary>
	/// GiftController calls this when it rebuilds rows. Detaching first takes the row out of the
	/// grid before Destroy runs at the end of the frame.
	/// </summary>
	public void End()
	{
		transform.parent = null;
		Destroy(gameObject);
	}
}
