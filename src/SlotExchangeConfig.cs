/*
 * Reads one exchange offer from JSON: its score price and the knapsack item built from the type
 * and drop count.
 */
using MiniJson;
using UnityEngine;


public class SlotExchangeConfig
{
	public int score = 0;
	
	public KnapsackItem item;

	public void Init (JsonValue json)
	{
		int dropNum = json.Get ("dropNum").GetInt ();
		KnapsackType knapsackType = (KnapsackType)json.Get ("knapsackType").GetInt ();
		score = json.Get ("score").GetInt ();
		item = KnapsackItem.Create (knapsackType, dropNum);
	}
}
