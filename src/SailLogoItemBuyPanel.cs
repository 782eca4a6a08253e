/*
 * Purchase panel for a sail logo: Create instantiates the prefab and Init shows the logo sprite,
 * then OnBuy checks funds and sends the buy command over the socket. The server reply arrives in
 * OnBuySuccess. That method updates the owned logos, deducts the currency the reply names,
 * notifies the caller and closes the panel.
 */
using UnityEngine;
using MiniJson;

public class SailLogoItemBuyPanel : RequireBuyPanel {
	
	private const short FETCH_SAIL_LOGO_COMMAND = 21705;
	public UISprite logoSprite; 
	private SailPartType sailPartType_;
	private CallbackFun successCallback_;
	
	public static SailLogoItemBuyPanel Create(GameObject prePanel, 
	                                          RequireConfig sailLogoRequireConfig,
	                                          SailPartType sailPartType, 
	                                          CallbackFun successCallback){
		GameObject go = (GameObject)Instantiate(prePanel);
		SailLogoItemBuyPanel logoItemBuyPanel = go.GetComponent<SailLogoItemBuyPanel>();
		logoItemBuyPanel.Init(sailLogoRequireConfig, sailPartType, successCallback);
		return logoItemBuyPanel;
	}

	public void Init(RequireConfig sailLogoRequireConfig, 
	                 SailPartType sailPartType, 
	                 CallbackFun successCallback){
		Init(sailLogoRequireConfig, 1);
		NGUIUtility.SetSprite(sailPartType.id_+"", logoSprite.transform, false);
		sailPartType_ = sailPartType;
		successCallback_ = successCallback;
	}
	
	public void OnBuy(){
		// With too little money only a tip is shown, with its depth set relative to
		// UIManager.TOP_LAYER_Z, and no request is sent.
		if(!MoneyTypeHelper.CheckEnough(requireConfig_.moneyType_, requireConfig_.moneyCount_)){
			WeakTipController ctrl = WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(requireConfig_.moneyType_));
			ctrl.SetFinalDepth(UIManager.TOP_LAYER_Z-10f);
			return;
		}
		var command = new SocketNetCommand(this, FETCH_SAIL_LOGO_COMMAND, new CSharpCallbackFun(OnBuySuccess));
		command.AddField("sailLogo", requireConfig_.id_);
		SocketManager.GetInstance().Send(command);
	}
	
	public void OnBuySuccess(JsonValue json){
		WarShipManager.GetInstance().SetSailLogos(json.Get("sailLogos"));
		// The amount and currency type come from the reply, not from requireConfig_.
		MoneyTypeHelper.CutDown((MoneyType)json.Get("currencyType").GetInt(), json.Get("costCurrency").GetInt(), true);
		if(successCallback_ != null){
			// successCallback_ receives the whole reply before End runs.
			successCallback_.Call(json);
		}
		End();
	}

	protected override string GetProductName ()
	{
		return LanguageManager.GetInstance().GetText("dialog_sail_logo_name");
	}
}
