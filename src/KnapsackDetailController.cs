/*
 * Opens a panel that lists knapsack items in a table. Every Create overload instantiates the
 * prefab. One fills the table from a RewardInfo through InitWithReward; the others use Init with
 * an item list, given directly or taken from KnapsackManager by group type. Each row is created
 * with its name label hidden, and ActiveTableName shows all the names on a later frame, after the
 * table has been told to reposition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KnapsackDetailController : UIComponent
{
	private const string GUI_PATH = "GUI/Global/KnapsackDetailPanel";
	
	public Transform emptyLabelTrans;
	public UITable uiTable;
    public UILabel lbTitle;
	
	public static KnapsackDetailController Create(RewardInfo reward)
	{
		GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH)as GameObject)as GameObject;
		KnapsackDetailController controller = obj.GetComponent<KnapsackDetailController>();
		controller.InitWithReward(reward);
		return controller;
	}
	
	/// <summary>
	/// Loads the default prefab and lists the items in the given group.
	/// </summary>
	public static KnapsackDetailController Create(KnapsackGroupType type)
	{
		return Create(Resources.Load (GUI_PATH)as GameObject, KnapsackManager.GetInstance().GetItemsByGroup (type));
	}

	public static KnapsackDetailController Create(List<KnapsackItem> data)
	{
		return Create(Resources.Load (GUI_PATH)as GameObject, data);
	} 

	/// <summary>
	/// preObj lets a caller supply a different prefab, which must carry this component.
	/// </summary>
	public static KnapsackDetailController Create(GameObject preObj, List<KnapsackItem> data)
	{
		GameObject obj = UnityEngine.Object.Instantiate(preObj)as GameObject;
		KnapsackDetailController controller = obj.GetComponent<KnapsackDetailController>();
		controller.Init(data);
		return controller;
	}
	public static KnapsackDetailController Create(GameObject preObj, KnapsackGroupType type)
	{
		return Create(preObj, KnapsackManager.GetInstance().GetItemsByGroup (type));
	}

    /// <summary>
    /// Replaces the title set by Init or InitWithReward, so it must be called after Create.
    /// </summary>
    public void SetTitle(string strTitle)
    {
        lbTitle.text = strTitle;
    }

	public void Init(List<KnapsackItem> data)
	{
        lbTitle.text = LanguageManager.GetInstance().GetText("dialog_knapscak_detail_title_have");

		foreach (KnapsackItem k in data)
		{
			// Only items whose type value is below 100000 become rows.
			if ((int)k.GetItemType() < 100000) 
			{
				AddItem(k);
			}			
		}

		// The empty notice depends on the size of the list passed in, not on the number of rows
		// added.
		if (data.Count <= 0) 
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_knapsack_no_group_item_notify"), emptyLabelTrans);
			NGUITools.SetActive (emptyLabelTrans.gameObject, true);
		} 
		else 
		{			
			NGUITools.SetActive (emptyLabelTrans.gameObject, false);
		}
		uiTable.repositionNow = true;
        StartCoroutine(ActiveTableName());
	}
	
	public void InitWithReward(RewardInfo reward)
	{
        lbTitle.text = LanguageManager.GetInstance().GetText("dialog_knapscak_detail_title_have");

        NGUITools.SetActive (emptyLabelTrans.gameObject, false);

		// Currencies come first and appear only when positive, followed by any extra items. For
		// example, coin 0 and money 5 adds one money row.
		if (reward.GetCoin() > 0)
		{
			AddItem(KnapsackItem.Create(KnapsackType.Coin, reward.GetCoin())); 
		}
		if (reward.GetMoney() > 0)
		{
			AddItem(KnapsackItem.Create(KnapsackType.Money, reward.GetMoney())); 
		}
		if (reward.GetRepute() > 0)
		{
			AddItem(KnapsackItem.Create(KnapsackType.Repute, reward.GetRepute())); 
		}
		if (reward.GetPhysicalPower() > 0)
		{
			AddItem(KnapsackItem.Create(KnapsackType.PhysicalPower, reward.GetPhysicalPower()));
		}
		
		if (reward.HasExtraItems())
		{
			foreach (KnapsackItem k in reward.GetItems())
			{
				AddItem(k);
			}
		}
		uiTable.repositionNow = true;
        StartCoroutine(ActiveTableName());
	}

    private IEnumerator ActiveTableName()
    {
        // Resumes on a later frame, then turns on the name label of every table child. Each child
        // is expected to carry a KnapsackListItemController.
        yield return 2;

        List<Transform> children = uiTable.children;
        foreach (Transform trans in children)
        {
           KnapsackListItemController itemController = trans.gameObject.GetComponent<KnapsackListItemController>();
           itemController.ActiveNameLabel(true);
        }
    }
	
	private void AddItem(KnapsackItem k)
	{
		KnapsackListItemController item = KnapsackListItemController.Create(k, uiTable.gameObject);
        item.ActiveNameLabel(false);
	}
	
	/// <summary>
	/// target is unused; End closes the panel.
	/// </summary>
	public void OnClose(GameObject target)
	{
		End();
	}
}
