/*
 * Shows the accumulated endless sea reward and lets the player claim it. Create instantiates the
 * prefab, and Init sets the label texts, removes the table's existing children and adds one reward
 * item per entry of EndlessSeaManager's stored total reward. OnGetReward sends request 29004; on
 * success the currency is processed, the server's new total is stored back in the manager, the
 * callback runs and the panel ends. OnClose runs the callback and ends without any request.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndlessSeaTotalRewardController : UIRootComponent {

	private static string GUI_PATH = "GUI/EndlessSea/EndlessSeaTotalRewardPanel";

	public Transform titleTrans;
	public UITable uiTable;
	public Transform rewardTxt;
	public Transform backTxt;

	private SystemDelegate.GoDelegate callBack_;
	/////////////////////内部流程控制接口//////////////////////

	public static EndlessSeaTotalRewardController Create(SystemDelegate.GoDelegate callBack)
	{
		GameObject go = GameObject.Instantiate (Resources.Load(GUI_PATH)) as GameObject;
		EndlessSeaTotalRewardController component = go.GetComponent<EndlessSeaTotalRewardController> ();
		component.Init (callBack);
		return component;
	}	
	
	private void Init(SystemDelegate.GoDelegate callBack)
	{
		callBack_ = callBack;

		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("endless_sea_get_reward"), rewardTxt);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_button_back"), backTxt);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("endless_sea_total_reward"), titleTrans);

		// Clearing first keeps items from the prefab or from an earlier fill from sitting beside
		// the new ones.
		ResetTotalRewardItems ();
		InitTotalReward ();
	}

	public override void Start()
	{
		base.Start ();
		CloseMaskLayer ();
	}

	private void InitTotalReward()
	{
		RewardInfo rewardInfo = EndlessSeaManager.GetInstance ().GetTotalRewardInfo ();
		List<KnapsackItem> itemList = rewardInfo.GetItems ();
		foreach (KnapsackItem item in itemList) 
		{
			StoryRewardController controller = StoryRewardController.Create(item);
			NGUIUtility.SetParent (controller.gameObject, uiTable.gameObject);
		}
		// Asks the table to lay out the children that were just added.
		uiTable.repositionNow = true;
	}

	private void ResetTotalRewardItems()
	{	
		// DestroyImmediate removes the child at once, so childCount drops on each pass; Destroy
		// would keep the count unchanged until the end of the frame, and the loop would not
		// finish.
		while (uiTable.transform.childCount > 0) 
		{
			GameObject.DestroyImmediate(uiTable.transform.GetChild (0).gameObject);
		}
	}

	////////////////////ui响应接口//////////////////////
	public void OnGetReward()
	{
		SocketNetCommand command = new SocketNetCommand ((short)29004, OnGetRewardSuccess, OnGetRewardFail);
		command.AddField ("gpId", PlayerInfo.GetInstance().GetUserId ());
		SocketManager.GetInstance ().Send (command);
	}

	private void OnGetRewardSuccess(MiniJson.JsonValue jsonData)
	{
		RewardInfo rewardInfo = NetUtility.ProcessCurrency (jsonData, true);
		PlayerInfo.GetInstance ().ReceiveRewardForQuickBattle (rewardInfo);

		MiniJson.JsonValue json = jsonData.Get ("totalRewardInfo");
		// The server's object is wrapped under a "rewardInfo" key, the same shape
		// FloorItemController stores after a skip.
		MiniJson.JsonValue totalRewardInfo = new MiniJson.JsonValue ();
		totalRewardInfo.Add ("rewardInfo", json);
		EndlessSeaManager.GetInstance ().SetTotalRewardInfo (totalRewardInfo);
		if ( callBack_ != null ) 
		{
			callBack_( gameObject);
		}	
		End ();
	}

	/// <summary>
	/// A failed claim leaves the panel open and the stored reward unchanged.
	/// </summary>
	private void OnGetRewardFail(MiniJson.JsonValue jsonData)
	{
	}

	public void OnClose()
	{
		if ( callBack_ != null ) 
		{
			callBack_( gameObject);
		}
		End ();
	}
}
