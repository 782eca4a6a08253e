/*
 * Requirement config for a ship cloth that also tracks whether the cloth has been bought and gives
 * the order used for sorting.
 */
using UnityEngine;

public class ShipClothInfo : RequireConfig {
	
	private bool isBought_ = false;
	
	public void Bought(){
		isBought_ = true;
	}
	
	public bool IsBought(){
		return isBought_;
	}

	public override int GetId ()
	{
		return id_;
	}
	
	public override MoneyType GetCurrencyType ()
	{
		return moneyType_;
	}
	
	public override int GetCurrencyCount ()
	{
		return moneyCount_;
	}
	
	public override int GetLimitLevel ()
	{
		return limitLevel_;
	}
	
	public override int GetVipLevel ()
	{
		return vipLevel_;
	}
	
	public override int GetOrder ()
	{
		return order_;
	}

	/// <summary>
	/// The score is order_ plus 100 if bought, and lower scores sort first. An unbought cloth with
	/// order 5 (score 5) sorts before a bought one with order 2 (score 102).
	/// </summary>
	public override int CompareTo (object other)
	{
		var o = (ShipClothInfo)other;
		int i1 = o.IsBought() ? 100 : 0;
		i1 += o.GetOrder();
		int i2 = isBought_ ? 100 : 0;
		i2 += order_;
		if(i2 < i1){
			return -1;
		}
		if(i2 == i1){
			return 0;
		}
		return 1;
	}
}
