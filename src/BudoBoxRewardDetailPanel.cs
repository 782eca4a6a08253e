/*
 * Builds a reward detail popup from a prefab loaded by resource path. Create instantiates it and
 * calls Init, which sets the title, shows the received marker only when isRecieve is true, and
 * creates one row per reward item under the table.
 */
using System;
using UnityEngine;
using MiniJson;

[RequireComponent(typeof(UIComponent))]
public class BudoBoxRewardDetailPanel : MonoBehaviour
{
	private static string GUI_PATH = "Budo/BudoBoxRewardDetailPanel";

	public UILabel lbTitle;

	public UILabel lbRecieve;

	public UITable uiTable;

	public GameObject preObj;
	

	public static BudoBoxRewardDetailPanel Create(string title,bool isRecieve,RewardInfo rewardInfo)
	{
		GameObject g = UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		BudoBoxRewardDetailPanel panel = g.GetComponent<BudoBoxRewardDetailPanel>();
		panel.Init(title,isRecieve,rewardInfo);

		return panel;
	}
	

	public void Init(string title,bool isRecieve,RewardInfo rewardInfo)
	{
		lbTitle.text = title;
		lbRecieve.text = LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_box_reward_recieved.ToString());
		lbRecieve.gameObject.SetActive(isRecieve);

		foreach(KnapsackItem item in rewardInfo.GetItems())
		{
			KnapsackListItemController.CreateWithPrefab(item,preObj,uiTable.gameObject);
		}

		// The template row is hidden only after every row has been created from it, then the table
		// lays the rows out.
		preObj.SetActive(false);
		uiTable.Reposition();

	}

	public void OnClose()
	{
		this.gameObject.GetComponent<UIComponent>().End();
	}
}
