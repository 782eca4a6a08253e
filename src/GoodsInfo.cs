/*
 * Holds one purchasable item read from a JSON object. Init copies seven keyed values into private
 * fields, and the getters only return them afterward. Before Init runs, every getter returns its
 * field's default: 0, 0f or null.
 */
using UnityEngine;
using MiniJson;

//没有实现IComparable好像也没有关系
public class GoodsInfo {

	
	//json {“id":101(计费点),"name”:”1000元宝”,“desc":"说明暂定","price":0.99(RMB),"money":1000(兑换出来的东西类型),"icon":701(Icon的编号),“iapId":(谷歌和apple的商品编号)}
	private int id_;
	private string name_;
	private string desc_;
	private float price_;
	private int money_;
	private int icon_;
	private string iapId_;
	
	public GoodsInfo() {
		
	}

	/// <summary>
	/// Each key is read with a typed getter, so "price" is read as a float while "id", "money" and
	/// "icon" are read as ints.
	/// </summary>
	public void Init(JsonValue jsonData) {
		id_ = jsonData.Get("id").GetInt();
		name_ = jsonData.Get("name").GetString();
		desc_ = jsonData.Get("desc").GetString();
		price_ = jsonData.Get("price").GetFloat();
		money_ = jsonData.Get("money").GetInt();
		icon_ = jsonData.Get("icon").GetInt();
		iapId_ =  jsonData.Get("iapId").GetString();
	}
	
	public int GetID() {
		return id_;
	}
	
	public string GetName() {
		return name_;
	}
	
	public string GetDesc() {
		return desc_;
	}
	
	public float GetPrice() {
		return price_;
	}
	
	public int GetMoney() {
		return money_;
	}
	
	public int GetIcon() {
		return icon_;
	}
	
	public string GetIapId() {
		return iapId_;
	}
}
