/*
 * One floor entry in the endless sea skip list. Init stores the floor number and a cost text, then
 * fills the labels. OnSkip shows a confirm dialog and, once the player confirms, sends request
 * 29006 to skip to that floor. On success the currency is processed, the new total reward and
 * current floor go to EndlessSeaManager, and the close callback receives the new floor.
 */
using UnityEngine;

public class FloorItemController : MonoBehaviour
{
	public delegate void FloorItemDelegate (int num);

	public Transform floorTitleTrans;
	public Transform skipTrans;
	public Transform spendTrans;
	public Transform coinObj;
	public WidgetsSequence sequence;
	
	private int floorCount_ = 1;
	private string costMoney_ = string.Empty;
	private bool isReset;
	private MiniJson.JsonValue totalRewardInfo;
	private int curFloor = -1;
	public FloorItemDelegate closeCallback_;

	private int CAN_SKIP_NUM = GlobalConfigManager.NormalNumOfEndlessSea;

	public void Init(int floorCount, int costMoney)
	{
		floorCount_ = floorCount;
		costMoney_ = costMoney.ToString();
		// Costs of 10000 and above are shortened by CutDownNum before display, and smaller ones
		// show as plain digits.
		if (costMoney >= 10000) 
		{
			costMoney_ = CurrencyUtility.CutDownNum(costMoney).ToString();	
		}
		RefreshUI ();
	}

	private void RefreshUI()
	{
		NGUIUtility.SetLabelText (string.Format(LanguageManager.GetInstance ().GetText ("endless_sea_level_name"), floorCount_),floorTitleTrans);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("endless_sea_skip"), skipTrans);
		NGUIUtility.SetLabelText (costMoney_, spendTrans);
		// Floor 1 shows no coin icon and an empty cost, and its dialog in OnSkip quotes no cost.
		if (floorCount_ == 1) 
		{
			NGUITools.SetActive (coinObj.gameObject, false);
			NGUIUtility.SetLabelText (string.Empty, spendTrans);
		} 
		else 
		{
			sequence.Refresh ();
		}
	}

	/////////////////////////// NET ///////////////////////////
	public void OnSkip()
	{
		Debug.Log ("skip");
		// Both branches send the same request and differ only in the dialog: a plain confirm for
		// floor 1, and an HTML one quoting the cost for any other floor.
		if (floorCount_ == 1) 
		{
			ConfirmDlg confirmDlg = ConfirmDlg.CreateConfirm (delegate(GameObject sender)
				{
					SocketNetCommand command = new SocketNetCommand ((short)29006, OnReqSuccess, OnReqFail);
					command.AddField ("gpId", PlayerInfo.GetInstance().GetUserId ());
					command.AddField ("targetSeaId", floorCount_);
					SocketManager.GetInstance ().Send (command);
				}, null, LanguageManager.GetInstance().GetText("endless_sea_sure_to_skip"), true);
		}
		else 
		{
			ConfirmDlg confirmDlg = ConfirmDlg.CreateHtmlConfirm (delegate(GameObject sender)
				{
					SocketNetCommand command = new SocketNetCommand ((short)29006, OnReqSuccess, OnReqFail);
					command.AddField ("gpId", PlayerInfo.GetInstance().GetUserId ());
					command.AddField ("targetSeaId", floorCount_);
					SocketManager.GetInstance ().Send (command);
				}, null, string.Format(LanguageManager.GetInstance().GetText("endless_sea_html_spend_coin"), costMoney_), true);
		}
	}

	private void OnReqSuccess(MiniJson.JsonValue jsonData)
	{
		NetUtility.ProcessCurrency (jsonData, true);

		totalRewardInfo = jsonData.Get ("totalRewardInfo");
		MiniJson.JsonValue json = new MiniJson.JsonValue ();
		// Wrapped under "rewardInfo" before storing, the same shape
		// EndlessSeaTotalRewardController stores after claiming.
		json.Add ("rewardInfo", totalRewardInfo);

		curFloor = jsonData.Get ("curSeaId").GetInt ();

		EndlessSeaManager.GetInstance ().SetTotalRewardInfo (json);
		// SetCurFloor maps 0 to the default id and sets the pass flag for a floor beyond the last
		// id, while the callback still receives the raw server value.
		EndlessSeaManager.GetInstance ().SetCurFloor (curFloor);

		if (closeCallback_ != null) 
		{
			closeCallback_ (curFloor);
		}
	}

	private void OnReqFail(MiniJson.JsonValue jsonData)
	{

	}

	public void SetCloseCallback(FloorItemDelegate closeCallback)
	{
		closeCallback_ = closeCallback;
	}
}
