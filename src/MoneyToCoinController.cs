/*
 * Create loads the panel prefab from Resources, takes its controller and calls Init, which sets
 * the fixed labels and the times line. OnExchange first checks the local count of remaining
 * exchanges and only then sends command 20006 with a success callback. The reply's currency is
 * applied, the server's buyTimes replaces the local count, and the times line is drawn again.
 * PlayerInfo is the shared state that both the check and the label read.
 */
using UnityEngine;
using MiniJson;

// Diamonds to coins: shows the exchanges left today and asks the server for one; the server sets
// the price and the coins, which come back as the reply's currency.
public class MoneyToCoinController : UIRootComponent
{
	private const string GUI_PATH = "GUI/Shop/MoneyToCoinPanel";
	private const short REQUEST_MONEY_TO_COIN = 20006;

	public Transform titleTrans;
	public Transform timesLabelTrans;
	public Transform exchangeLabelTrans;
	public Transform closeLabelTrans;

	public static MoneyToCoinController Create()
	{
		GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		MoneyToCoinController controller = go.GetComponent<MoneyToCoinController>();
		controller.Init();
		return controller;
	}

	public void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_money_to_coin_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_exchange"), exchangeLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeLabelTrans);
		RefreshUI();
	}

	private void RefreshUI()
	{
		// The localized format gets the remaining times as argument 0 and the total as argument 1.
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_money_to_coin_times_notify"),
			PlayerInfo.GetInstance().GetBuyCoinTimes(), PlayerInfo.GetInstance().GetBuyCoinTotalTimes()), timesLabelTrans);
	}

	public void OnExchange()
	{
		// Zero or fewer left shows a tip and sends no request.
		if (PlayerInfo.GetInstance().GetBuyCoinTimes() <= 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_cant_money_to_coin_notify"));
			return;
		}
		SocketNetCommand command = new SocketNetCommand(this, REQUEST_MONEY_TO_COIN,
			new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnExchangeSuccess)));
		SocketManager.GetInstance().Send(command);
	}

	private void OnExchangeSuccess(JsonValue jsonData)
	{
		NetUtility.ProcessCurrency(jsonData, true);
		// The server's count is stored as given rather than decremented here, so the local value
		// follows the server.
		PlayerInfo.GetInstance().SetBuyCoinTimes(jsonData.Get("buyTimes").GetInt());
		PlayerInfo.GetInstance().IncDeltaExchangeDiamondCount();
		RefreshUI();
	}

	public void OnClose()
	{
		End();
	}
}
