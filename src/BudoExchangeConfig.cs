/*
 * Reads one exchange entry from JSON into a cost score and a knapsack item, treating a data value
 * of "0" as no data.
 */
using MiniJson;

public class BudoExchangeConfig
{
	public int score;
	
	public string data;
	
	public KnapsackItem item;

	public void Init(JsonValue json)
	{
		int num = json.Get("num").GetInt();
		KnapsackType itemType = (KnapsackType)json.Get("knapsackType").GetInt();
		score = json.Get("score").GetInt();
		data = json.Get("data").GetString();
		if(data == "0")
		{
			data = string.Empty;
		}
		item = KnapsackItem.Create(itemType, num, data);
	}

}
