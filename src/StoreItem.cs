/*
 * Holds one store offer parsed from JSON: its id, a KnapsackItem built from the same JSON object,
 * a price with its money type, and a buy state that Buy updates locally after a purchase.
 */
using UnityEngine;
using MiniJson;

public class StoreItem {
	private int id_;
	private KnapsackItem item_;
	private int currency_;
	private MoneyType currencyType_;
	private StoreItemBuyState buyState_;

	public StoreItem() {
	}

	public void Init(JsonValue jsonData) {
		id_ = jsonData.Get("id").GetInt();
		item_ = new KnapsackItem();
		item_.Init(jsonData);
		currency_ = jsonData.Get("currency").GetInt();
		currencyType_ = (MoneyType)jsonData.Get("currencyType").GetInt();
		buyState_ = (StoreItemBuyState)jsonData.Get("isBuy").GetInt();
	}

	public int GetID() {
		return id_;
	}

	public KnapsackItem GetItem() {
		return item_;
	}

	public int GetNum () {
		return item_.GetNum ();
	}

	public int GetCurrency() {
		// The price goes through SessionManager.GetDiscountResult with 2 on every read, so a
		// change in discount shows up without reloading the item.
		return SessionManager.GetInstance().GetDiscountResult(2, currency_);
	}

	public bool IsCoinType() {
		return MoneyType.Coin == currencyType_;
	}

	public bool IsDiamondType() {
		return MoneyType.Diamond == currencyType_;
	}

	public string GetCurrencyIcon() {
		return CurrencyUtility.GetIcon(currencyType_);
	}

	public MoneyType GetCurrencyType () {
		return currencyType_;
	}

	public StoreItemBuyState GetBuyState() {
		return buyState_;
	}

	public void Buy(bool isFriend) {
		if (isFriend) {
			buyState_ = StoreItemBuyState.boughtByOthers;
		}
		else {
			buyState_ = StoreItemBuyState.bought;
		}
	}

	public bool IsBuy() {
		// True for both bought states, whichever player made the purchase.
		return buyState_ == StoreItemBuyState.bought || buyState_ == StoreItemBuyState.boughtByOthers;
	}
}
