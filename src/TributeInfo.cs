/*
 * Holds one tribute entry read from JSON: id, item, price, currency type, state and vip value.
 * Help and Fetch change only the local state, which the Is queries read.
 */
using UnityEngine;




public class TributeInfo {
	private int id_;
	private KnapsackItem item_;
	private int currency_;
	private MoneyType currencyType_;
	private TributeState state_;
	private int vip_;

	public TributeInfo(){
	}

	/// <summary>
	/// The whole entry is passed to KnapsackItem.Init, so the item fields come from the same
	/// object; currencyType and state are cast straight from their integers.
	/// </summary>
	public void Init(MiniJson.JsonValue jsonData){
		id_ = jsonData.Get("id").GetInt();
		item_ = new KnapsackItem();
		item_.Init(jsonData);
		currency_ = jsonData.Get("currency").GetInt();
		currencyType_ = (MoneyType)jsonData.Get("currencyType").GetInt();
		state_ = (TributeState)jsonData.Get("state").GetInt();
		vip_ = jsonData.Get("vip").GetInt();
	}

	public int GetID(){
		return id_;
	}

	public KnapsackItem GetItem(){
		return item_;
	}
	/// <summary>
	/// Delegates to the item, so Init must have run first.
	/// </summary>
	public int GetNum(){
		return item_.GetNum();
	}

	public int GetCurrency(){
		return currency_;
	}

	public bool IsCoinType(){
		return MoneyType.Coin == currencyType_;
	}

	public bool IsDiamondType(){
		return MoneyType.Diamond == currencyType_;
	}

	public MoneyType GetCurrencyType(){
		return currencyType_;
	}

	public void Help(){
		state_ = TributeState.helped;
	}

	public void Fetch(){
		state_ = TributeState.fetched;
	}

	public int GetVip(){
		return vip_;
	}
	//the state
	public bool IsNoHelp(){
		return state_ == TributeState.noHelp;
	}
	public bool IsHelped(){
		return state_ == TributeState.helped;
	}
	public bool IsFetch(){
		return state_ == TributeState.fetched;
	}

}
