/*
 * Purchase dialog for a suit. It checks the discounted price against the player's balance and
 * sends a buy request; on the server's reply it deducts the charged currency and closes. When
 * social features are on, the panel first hides itself, takes a screenshot and opens a share
 * panel, and only then deducts and closes. The caller's success callback is invoked right after
 * the reply is handled, without waiting for the screenshot.
 */
using UnityEngine;

public class ClothBuyPanel : RequireBuyPanel
{
	private int money_;
	private int moneyType_;
	
	public LanguageTitlesTextPair titleLabel;
	
	private CallbackFun successCallback_;
	
	public static ClothBuyPanel Create(GameObject prePanel, RequireConfig suitConfig, CallbackFun successCallback)
	{
		GameObject go = (GameObject)MonoBehaviour.Instantiate( prePanel );
		ClothBuyPanel clothBuyPanel = go.GetComponent<ClothBuyPanel>();
		clothBuyPanel.Init(suitConfig,successCallback);
		
		return clothBuyPanel;
	}
	
	public void Init(RequireConfig suitConfig, CallbackFun successCallback)
	{ 
		base.Init(suitConfig, 0);
		successCallback_ = successCallback;
		titleLabel.Refresh();
	}
	
	public void OnBuy()
	{
		// The price is the configured amount after discount type 9, the same value
		// GetCurrencyCount returns.
		int buySuitCost = SessionManager.GetInstance().GetDiscountResult (9, requireConfig_.moneyCount_);
		
		if(!MoneyTypeHelper.CheckEnough(requireConfig_.moneyType_,buySuitCost)){
			WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(requireConfig_.moneyType_));
			
			return;
		}
		SocketNetCommand command = new SocketNetCommand(this, 23601, new CSharpCallbackFun(OnBuySuccess));
		command.AddField("cloth", requireConfig_.id_);
		SocketManager.GetInstance().Send(command);
	}
	
	protected override int GetCurrencyCount ()
	{
		return SessionManager.GetInstance().GetDiscountResult (9, requireConfig_.moneyCount_);
	}
	
	public void OnBuySuccess(MiniJson.JsonValue json)
	{
		// The charged type and amount come from the reply and are kept so that TakeScreenshot can
		// deduct them later.
		moneyType_ = json.Get("currencyType").GetInt();		
		money_ 	   = json.Get("costCurrency").GetInt();		
		
		if(SessionManager.GetInstance().IsOpenSocial())
		{
			gameObject.SetActive(false);	//截屏
			ScreenshotManager.GetInstance().TakeScreenshot(new CSharpTextureCallbackFun(TakeScreenshot));
		}
		else
		{
			MoneyTypeHelper.CutDown((MoneyType)moneyType_, money_, true);
			End();
		}
		
		// Runs at once, before the screenshot path has deducted and closed.
		if(successCallback_ != null)
			successCallback_.Call(json);
	}
	
	private void TakeScreenshot(Texture2D tex)
	{
		string suitName = LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(requireConfig_.id_));
		
		GUIHelpManager.GetInstance().CreateSocialSharePanel(tex, string.Format(LanguageManager.GetInstance().GetFBShareText(LanguageSocial.dialog_default_share_cloth_fetch.ToString()),suitName));
		MoneyTypeHelper.CutDown((MoneyType)moneyType_, money_, true);
		End();
	}
	
	protected override string GetProductName ()
	{
		return LanguageManager.GetInstance().GetText("dialog_ship_suit_name");
	}
}
