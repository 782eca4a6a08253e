/*
 * Holds one store trade message: a name plus the KnapsackItem parsed from the same JSON object.
 */
using UnityEngine;
using MiniJson;

public class StoreTradeInfo {
	private string name_;
	private KnapsackItem item_;

	public StoreTradeInfo() {
	}

	public void Init(JsonValue jsonData) {
		name_ = jsonData.Get("name").GetString();
		item_ = new KnapsackItem();
		item_.Init(jsonData);
	}

	public string GetName() {
		return name_;
	}

	public KnapsackItem GetItem() {
		return item_;
	}
}
