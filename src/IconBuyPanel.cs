/*
 * Purchase dialog for an icon. Create clones the given panel object and initializes the shared buy
 * panel with the icon config. OnBuy checks the balance locally and shows a top-layer tip if it is
 * short; otherwise it sends a buy request with the icon id. On success, the icon list and the
 * charged currency from the server are applied and the panel ends.
 */
using UnityEngine;

public class IconBuyPanel : RequireBuyPanel {

	private const short ICON_BUY = 21703;

	public LanguageTitlesTextPair titleLabel;
	
	public static IconBuyPanel Create(GameObject prePanel, RequireConfig iconConfig) {
		GameObject go = Instantiate(prePanel) as GameObject;
		
		IconBuyPanel controller = go.GetComponent<IconBuyPanel>();
		controller.Init(iconConfig);
		
		return controller;
	}
	
	public void Init(RequireConfig iconConfig) {
		base.Init(iconConfig, 0);

		titleLabel.Refresh();
	}
	
	public void OnBuy() {
		if(!MoneyTypeHelper.CheckEnough(requireConfig_.moneyType_, requireConfig_.moneyCount_)) {
			WeakTipController controller = WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(requireConfig_.moneyType_));
			controller.SetFinalDepth(UIManager.TOP_LAYER_Z - 10f);

			return;
		}
		
		SocketNetCommand command = new SocketNetCommand(this, ICON_BUY, new CSharpCallbackFun(this.OnBuySuccess));
		
		command.AddField("icon", requireConfig_.id_);
		
		SocketManager.GetInstance().Send(command);
	}
	
	public void OnBuySuccess(MiniJson.JsonValue json) {
		PlayerInfo.GetInstance().SetIcons(json.Get("icons"));
		
		// The deduction uses the currency type and the amount that the server reports, not the
		// price in the config.
		MoneyTypeHelper.CutDown((MoneyType)json.Get("currencyType").GetInt(), json.Get("costCurrency").GetInt(), true);

		End();
	}
	
	protected override string GetProductName() {
		return LanguageManager.GetInstance().GetText("dialog_icon_name");
	}
}
