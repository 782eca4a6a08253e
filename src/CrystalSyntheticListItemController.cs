/*
 * Shows one crystal stack as a selectable list row with its icon, name and colored count. A click
 * is reported to the owner through the delegate, and the owner sets the highlight with SetSelect.
 * Refresh hides the row whenever the stack count is 0 or less.
 */
using UnityEngine;

public class CrystalSyntheticListItemController : MonoBehaviour
{
	const string GUI_PATH = "GUI/Crystal/CrystalSyntheticListItem";
	/// <summary>
	/// NGUI color markup: the text between the tags is drawn in the given color, and "[-]" restores
	/// the previous color.
	/// </summary>
	const string COLOR_FORMAT = "[8cc763]{0}[-]";
	
	public delegate void CrystalSyntheticDelegate(CrystalSyntheticListItemController	item);
	
	public Transform iconTrans;
	public Transform titleTrans;
	public UILabel lbName;
	public Transform backgroundTrans;
	
	private CrystalItem item_;
	private CrystalSyntheticDelegate callback_;
	
	public static CrystalSyntheticListItemController Create(CrystalItem item, CrystalSyntheticDelegate callback, GameObject parent)
	{
		GameObject go = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		NGUIUtility.SetParent(go, parent);
		// Pulls the row one unit toward the camera on z, so it draws in front of the parent grid.
		go.transform.localPosition = NGUIUtility.GetRefineVec(go.transform.localPosition, Vector3Flag.z, -1);
		CrystalSyntheticListItemController controller = go.GetComponent<CrystalSyntheticListItemController>();
		controller.Init(item, callback);
		return controller;
	}
	
	public void Init(CrystalItem item, CrystalSyntheticDelegate callback)
	{
		item_ = item;
		callback_ = callback;
		Refresh();
	}
	
	public void Refresh()
	{
		// Reads the live knapsack count, so rows for used-up stacks disappear on the next Refresh.
		if (item_.GetNum() > 0)
		{
			NGUITools.SetActive(gameObject, true);
			NGUIUtility.SetSprite(KnapsackItemHelper.Create(item_.GetItem()).GetIcon(), iconTrans, true);
			titleTrans.GetComponent<UILabel>().text = string.Format(LanguageManager.GetInstance().GetText("dialog_crystall_item_num"), string.Format(COLOR_FORMAT, item_.GetNum()));
			KnapsackItemHelper item = KnapsackItemHelper.Create(item_.GetItem());
			NGUIUtility.SetLabelText(item.GetName(), lbName.transform);
		}
		else
		{
			NGUITools.SetActive(gameObject, false);
		}
	}
	
	public void SetSelect(bool val)
	{
		if (val)
		{
			NGUIUtility.SetWidgetColor(ColorsFactory.GetInstance().listSelectedColor, backgroundTrans);
		}
		else
		{
			NGUIUtility.SetWidgetColor(Color.white, backgroundTrans);
		}
	}
	
	public CrystalItem GetItem()
	{
		return item_;
	}
	
	/// <summary>
	/// Passes the row itself, so the owner can read its CrystalItem and highlight it.
	/// </summary>
	public void OnButtonDown(GameObject sender)
	{
		if (callback_ == null)
		{
			return;
		}
		callback_(this);
	}
	
	public void End()
	{
		// Detaching first removes the row from the grid's children right away, because Destroy
		// only takes effect at the end of the frame.
		transform.parent = null;
		GameObject.Destroy(gameObject);
	}
}
