/*
 * Runs the slot score exchange panel. Init creates one exchange item per SlotManager config,
 * passing itself as owner, and shows the current slot score. On the next frame it requests the
 * recent trade list with signed command 23102. Success loads the reply into SlotManager before the
 * list is rebuilt, while failure rebuilds from the data already held. PostExchange updates the
 * score, asks for the list again and reactivates every exchange button.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class SlotExchangeController : UIRootComponent
{
	private const string GUI_PATH = "Slot/SlotExchangePanel";

	public LanguageSlotTextPair titleLabel;

	public LanguageBasicTextPair closeLabel;

	public UILabel scoreLabel;

	public UnityEngine.GameObject preSlotExchangeItem;

	public UnityEngine.GameObject preSlotExchangeInfoObj;
	
	public UITable exchangeTable;
	
	public UITable uiTradeTable;
	
	private List<SlotExchangeItem> exhangeItems = new List<SlotExchangeItem>();

	private bool isRequest = false;
	
	private List<StoreTradeListItemController> tradeItems_ = new List<StoreTradeListItemController>();
	
	public static SlotExchangeController Create ()
	{
		var obj = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate (UnityEngine.Resources.Load (GUI_PATH));
		var controller = obj.GetComponent<SlotExchangeController> ();
		controller.Init ();
		return controller;
	}

	public void Init(){
		SlotExchangeConfig[] configs = SlotManager.GetInstance ().GetSlotExchangeConfigs ();
		foreach (var c in configs) {
			var item = SlotExchangeItem.Create(preSlotExchangeItem, c, this);
			exhangeItems.Add(item);
		}
		titleLabel.Refresh ();
		closeLabel.Refresh ();
		scoreLabel.text = PlayerInfo.GetInstance ().GetSlotScore ().ToString();
	}
	
	public override void NextFrame(){
		base.NextFrame();
		RefreshInfo();
	}
	
	private void RefreshInfo(){
		var request = new SocketNetCommand(this, (short)23102, RequestInfoSuccess, RequestInfoFail);
		request.UseSign();
		SocketManager.GetInstance().Send(request);
	}
	
	public void RequestInfoSuccess(JsonValue json){
		SlotManager.GetInstance().Load(json);
		RefreshMsgData();
	}
	
	public void RequestInfoFail(JsonValue json){
		RefreshMsgData();
	}
	
	/// <summary>
	/// Ends and forgets old rows before adding new ones, so repeated refreshes do not stack
	/// duplicate entries. The table is repositioned after the rows change.
	/// </summary>
	private void RefreshMsgData(){
		foreach(StoreTradeListItemController controller in tradeItems_){
			controller.End();
		}
		tradeItems_.Clear();
		
		List<StoreTradeInfo> msgs = SlotManager.GetInstance().GetMsgs();
		foreach(StoreTradeInfo tradeInfo in msgs)
		{
			var obj = StoreTradeListItemController.Create(preSlotExchangeInfoObj, tradeInfo, uiTradeTable.gameObject);
			tradeItems_.Add(obj);
		}
		uiTradeTable.Reposition();		
	}
	
	
	public GameObject GetExchangeTableObj ()
	{
		return exchangeTable.gameObject;
	}

	/// <summary>
	/// Called after an exchange. It re-reads the score, fetches the trade list again and turns
	/// every exchange button back on.
	/// </summary>
	public void PostExchange()
	{
		scoreLabel.text = PlayerInfo.GetInstance().GetSlotScore().ToString();
		RefreshInfo();
		foreach(SlotExchangeItem exchangeItem in exhangeItems)
		{
			exchangeItem.ExchangeBtnActive();
		}
	}

	public void OnClose()
	{
		EndWithMask();
	}
}
