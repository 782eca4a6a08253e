/*
 * Drives the exchange tab. On the tab's NextFrame event it rebuilds one exchange row per config
 * held by BudoManager, shows the player's pirate coin and asks the server for the trade message
 * list. Both the success and the failure reply rebuild the message rows from BudoManager, so the
 * list is redrawn even when the request fails. Rows call PostExchange after an exchange reply to
 * refresh the balance, the messages and every row's buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class BudoExchangeController :MonoBehaviour
{

	public GameObject preBudoExchangeItem;
	
	public GameObject preBudoExchangeInfoObj;
	
	public UILabel scoreLabel;
	
	public UITable uiExchangeTable;
	
	public UITable uiTradeTable;
	
	bool isReques;

	private TabItemController root_;

	private List<BudoExchangeItem> exchangeItems = new List<BudoExchangeItem>();

	private List<ExchangeTradeListItemController> tradeItems_ = new List<ExchangeTradeListItemController>();

	/// <summary>
	/// Listeners are keyed by this instance's id on the tab. NextFrame does all the building, and
	/// ActiveTab does nothing.
	/// </summary>
	void Awake()
	{
		root_ = gameObject.GetComponent<TabItemController>();
		root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
		root_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
	}

	public void NextFrame(GameObject go)
	{
		BudoExchangeConfig[] budoExchangeConfigs = BudoManager.GetInstance().GetBudoExchangeConfigs();
		// Old rows are destroyed before new ones are made, so repeated NextFrame events do not
		// stack duplicate rows.
		foreach(BudoExchangeItem item in exchangeItems)
		{
			item.End();
		}
		exchangeItems.Clear();
		foreach(BudoExchangeConfig config in budoExchangeConfigs)
		{
			BudoExchangeItem exchangeItem = BudoExchangeItem.Create(preBudoExchangeItem, config,this);
			exchangeItems.Add(exchangeItem);
		}
		uiExchangeTable.Reposition();
		scoreLabel.text = PlayerInfo.GetInstance().GetPirateCoin().ToString();
		RefreshInfo();
	}

	void ActiveTab(GameObject go)
	{

	}

	private void RefreshInfo()
	{
		SocketNetCommand loadCommand = new SocketNetCommand(this,24016,new CSharpCallbackFun(RequestInfoSuccess),new CSharpCallbackFun(RequestInfoFail));
		loadCommand.AddField("gpId",PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(loadCommand);
	}

	private void RequestInfoSuccess(JsonValue json)
	{
		// The reply is loaded into BudoManager first, so RefreshMsgData reads the new messages.
		BudoManager.GetInstance().Load(json);
		RefreshMsgData();
	}

	private void RequestInfoFail(JsonValue json)
	{
		// On failure the rows are rebuilt from whatever BudoManager already held.
		RefreshMsgData();
	}

	void RefreshMsgData()
	{
		foreach(ExchangeTradeListItemController item in tradeItems_)
		{
			item.End();
		}
		
		tradeItems_.Clear();
		
		List<StoreTradeInfo> storeTradeInfos = BudoManager.GetInstance().GetMsgs();
		foreach(StoreTradeInfo info in storeTradeInfos)
		{
			tradeItems_.Add(ExchangeTradeListItemController.Create(this.preBudoExchangeInfoObj,info, uiTradeTable.gameObject));
		}
		
		uiTradeTable.Reposition();
	}

	public GameObject GetExchangeTableObj()
	{
		
		return uiExchangeTable.gameObject;
		
	}

	public void PostExchange()
	{
		scoreLabel.text = PlayerInfo.GetInstance().GetPirateCoin().ToString();
		RefreshInfo();
		foreach(BudoExchangeItem item in exchangeItems)
		{
			item.ExchangeBtnActive();
		}
	}

}
