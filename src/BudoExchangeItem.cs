/*
 * Shows one exchange offer as a row: the item name and count, the discounted price, an icon, and
 * either an exchange button, a not-enough-coin label or an already-owned label. Pressing exchange
 * checks the coin balance and ship ownership locally, then sends the item's type, data and count
 * to the server. On either reply the row calls its controller's PostExchange, which refreshes
 * every row, and then refreshes itself again.
 */
using System;
using UnityEngine;
using MiniJson;

public class BudoExchangeItem : MonoBehaviour
{
	private BudoExchangeConfig budoExchangeConfig_;

	public UILabel nameLabel;

	public UILabel valueLabel;

	public GameObject iconObj;

	public LanguageBudoTextPair exchangeLabel;

	public GameObject exchangeButtonObj;

	public LanguageBudoTextPair noScoreLabel;

	public LanguageBudoTextPair alreadyOwnLabel;

	public GameObject discountObj;

	public UILabel lbDisCountLabel;

	private BudoExchangeController budoExchangeController_;

	private SocketNetCommand loadCommand_;

	/// <summary>
	/// Item name followed by the count inside an NGUI colour tag; [-] ends the colour.
	/// </summary>
	private static string NAME_FORMATE = "{0} [34e23c]x{1}[-]";

	public static BudoExchangeItem Create(GameObject preObj, BudoExchangeConfig budoExchangeConfig, BudoExchangeController budoExhangeController)
	{
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(preObj);
		NGUIUtility.SetParent(obj, budoExhangeController.GetExchangeTableObj());
		Vector3 pos = obj.transform.localPosition;
		// After parenting, only the local z is changed to -1; x and y stay as the prefab set them.
		pos.z = -1;
		obj.transform.localPosition = pos;
		BudoExchangeItem item = obj.GetComponent<BudoExchangeItem>();
		item.Init(budoExchangeConfig, budoExhangeController);
		return item;
	}
	
	private void Init(BudoExchangeConfig budoExchangeConfig, BudoExchangeController budoExhangeController)
	{
		budoExchangeConfig_ = budoExchangeConfig;
		budoExchangeController_ = budoExhangeController;
		exchangeLabel.Refresh();
		nameLabel.text = string.Format(NAME_FORMATE, GUIHelpManager.GetInstance().CreateKnapsackItemName(budoExchangeConfig_.item), 
		                               budoExchangeConfig_.item.GetNum());
		// The shown price is the config score passed through the session discount for key 12.
		// ExchangeBtnActive and OnExchange price it the same way, so the label, the button and the
		// request agree.
		int newScore = SessionManager.GetInstance().GetDiscountResult(12, budoExchangeConfig_.score);
		valueLabel.text = newScore.ToString();
		ExchangeBtnActive();
		GUIHelpManager.GetInstance().CreateStoryRewardController(budoExchangeConfig_.item, iconObj);
	}

	public void ExchangeBtnActive()
	{
		int newScore = SessionManager.GetInstance().GetDiscountResult(12, budoExchangeConfig_.score);
		// An owned suit ship takes precedence over the price check: the button hides and the owned
		// label shows even when the coin would be enough. Otherwise the button shows only when the
		// discounted price is at most the pirate coin balance.
		if((budoExchangeConfig_.item.IsSuitShip()) && (WarShipManager.GetInstance().HasWarship(budoExchangeConfig_.item.GetSuitShipId())))
		{
			exchangeButtonObj.SetActive(false);
			alreadyOwnLabel.label.gameObject.SetActive(true);
			alreadyOwnLabel.Refresh();
		}
		else
		{
			if(newScore <= PlayerInfo.GetInstance().GetPirateCoin())
			{
				exchangeButtonObj.SetActive(true);
				noScoreLabel.label.gameObject.SetActive(false);
			}
			else
			{
				noScoreLabel.label.gameObject.SetActive(true);
				exchangeButtonObj.SetActive(false);
				noScoreLabel.Refresh();
			}
		}

		RefreshDisCountObj();
	}


	private void RefreshDisCountObj()
	{
		int discount = SessionManager.GetInstance().GetDiscount(12);
		
		string tip = LanguageManager.GetInstance().GetText("dialog_discount_ribbon_intro");
		
		if(discount < 100)
		{
			discountObj.SetActive(true);
			// The discount value is divided by ten for the ribbon text, e.g. 80 gives "8" and 75
			// gives "7.5". At 100 or more the ribbon is hidden.
			lbDisCountLabel.text = string.Format(tip,(discount/10.0f).ToString());
		}
		else
		{

			discountObj.SetActive(false);
			
		}
		
	}

	public void OnExchange(GameObject go)
	{
		// Repeats the button's rules at press time, since the balance or ownership may have
		// changed after the button was last refreshed.
		int newCost = SessionManager.GetInstance().GetDiscountResult(12, budoExchangeConfig_.score);
		if(!PlayerInfo.GetInstance().IsEnoughPirateCoin(newCost))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_exchange_no_enough_pirate_coin.ToString()));
			return;
		}
		if((budoExchangeConfig_.item.IsSuitShip()) && (WarShipManager.GetInstance().HasWarship(budoExchangeConfig_.item.GetSuitShipId())))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_knapsack_already_have"));
			return;
		}
		loadCommand_ = new SocketNetCommand(this,24015, new CSharpCallbackFun(OnExchangeSuccess), new CSharpCallbackFun(OnExchangeFail));
		loadCommand_.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		loadCommand_.AddField("knapsackType",(int)budoExchangeConfig_.item.GetItemType());
		loadCommand_.AddField("data",budoExchangeConfig_.item.GetData());
		loadCommand_.AddField("num",budoExchangeConfig_.item.GetNum());
		SocketManager.GetInstance().Send(loadCommand_);
	}
	
	private void PostExchange()
	{
		budoExchangeController_.PostExchange();
		ExchangeBtnActive();
	}


	private void OnExchangeSuccess(JsonValue json)
	{
		NetUtility.ProcessCurrency(json,true);
		PostExchange();
		RecipeTaskManager.GetInstance().UpdateTaskAdd(12,1);
	}
	
	private void OnExchangeFail(JsonValue json)
	{
		// A failed exchange still refreshes, so the buttons are recomputed whatever the outcome.
		PostExchange();
	}

	public void End()
	{
		// Detaches before Destroy, because Destroy takes effect later in the frame and a table
		// repositioned in the same frame could otherwise still count this row.
		this.transform.parent = null;
		UnityEngine.Object.Destroy(this.gameObject);
	}

}
