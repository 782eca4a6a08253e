/*
 * Purchase panel for a ship suit: OnBuy checks funds and sends the buy command, and OnBuySuccess
 * handles the reply. With social features on, the panel hides and a screenshot is taken. In that
 * case the currency is deducted and the panel closed only in TakeScreenshot, after the share panel
 * is created; otherwise this happens at once.
 */
using UnityEngine;
using MiniJson;

public class SuitBuyPanel : RequireBuyPanel {

	private const short FETCH_SUIT_COMMAND = 21701;
	private int money_;
	private int moneyType_;
	public LanguageTitlesTextPair titleLabel;
	private CallbackFun successCallback_;
	
	public static SuitBuyPanel Create(GameObject prePanel, 
	                                          RequireConfig suitConfig, 
	                                          CallbackFun successCallback){
		GameObject go = (GameObject)Instantiate(prePanel);
		SuitBuyPanel cntr = go.GetComponent<SuitBuyPanel>();
		cntr.Init(suitConfig, successCallback);
		return cntr;
	}

	public void Init(RequireConfig suitConfig, CallbackFun successCallback){
		Init(suitConfig, 0);
		successCallback_ = successCallback;
		titleLabel.Refresh();
	}
	
	public void OnBuy(){
		if(!MoneyTypeHelper.CheckEnough(requireConfig_.moneyType_, requireConfig_.moneyCount_)){
			WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(requireConfig_.moneyType_));
			return;
		}
		var command = new SocketNetCommand(this, FETCH_SUIT_COMMAND, new CSharpCallbackFun(OnBuySuccess));
		command.AddField("suit", requireConfig_.id_);
		SocketManager.GetInstance().Send(command);
	}
	
	public void OnBuySuccess(JsonValue json){
		// Kept in fields because TakeScreenshot needs them after the reply handler has returned.
		moneyType_ = json.Get("currencyType").GetInt();
		money_ = json.Get("costCurrency").GetInt();
		if(SessionManager.GetInstance().IsOpenSocial()){
			gameObject.SetActive(false);
			ScreenshotManager.GetInstance().TakeScreenshot(new CSharpTextureCallbackFun(TakeScreenshot));
		}else{
			MoneyTypeHelper.CutDown((MoneyType)moneyType_, money_, true);
			End();
		}
		
		// Runs after either branch, so in the social path the caller may be notified before the
		// currency is deducted.
		if(successCallback_ != null){
			successCallback_.Call(json);
		}
	}
	
	private void TakeScreenshot(Texture2D tex){
		// The share text is filled in with the suit's localized name.
		var suitName = LanguageManager.GetInstance().GetText(
			GlobalConfig.GetSuitName(requireConfig_.id_));
		GUIHelpManager.GetInstance().CreateSocialSharePanel(
			tex,
			string.Format(LanguageManager.GetInstance().GetFBShareText(
				LanguageSocial.dialog_default_share_ship_fetch.ToString()),
				suitName));
		
		MoneyTypeHelper.CutDown((MoneyType)moneyType_, money_, true);
		End();
	}

	protected override string GetProductName ()
	{
		return LanguageManager.GetInstance().GetText("dialog_ship_suit_name");
	}
}
