/*
 * Holds the settings of one fishing scene, which Init reads from a JSON object, plus a cost table
 * that GetCountCostMoney indexes by the number of purchases already made. Init must run before any
 * lookup: the table starts empty, and an empty table gives 0 for every purchase.
 */
using System.Collections.Generic;
using MiniJson;

public class FishSceneConfig
{
	public int id_;
	public int costCoin_;
	public int addCoin_;
	public int addMoney_;
	public int bulletMaxCount_;
	public int maxFishTime_;
	public int treasureCount_;
	public float generateTime_;
	public float sceneDampFactor_;
	public float sceneSpeedRate_;

	private List<int> countCostMoney_ = new List<int>();

	public void Init(JsonValue json)
	{
		// The id is read from the sceneId key, not from id.
		id_ = json.Get("sceneId").GetInt();
		costCoin_ = json.Get("costCoin").GetInt();
		addCoin_ = json.Get("addCoin").GetInt();
		addMoney_ = json.Get("addMoney").GetInt();
		bulletMaxCount_ = json.Get("bulletMaxCount").GetInt();
		maxFishTime_ = json.Get("maxFishTime").GetInt();
		treasureCount_ = json.Get("treasureCount").GetInt();
		generateTime_ = json.Get("generateTime").GetFloat();
		sceneDampFactor_ = json.Get("sceneDampFactor").GetFloat();
		sceneSpeedRate_ = json.Get("sceneSpeedRate").GetFloat();

		// The price list may arrive as an array or as a string holding one.
		JsonValue costJson = JsonUtility.ToObjectFromJS(json.Get("countCostMoney").GetString());
		JsonUtility.CopyJsonToIntList(costJson, countCostMoney_);
	}

	public int GetCountCostMoney(int buyCount)
	{
		if (countCostMoney_.Count == 0)
		{
			return 0;
		}

		if (buyCount < 0)
		{
			buyCount = 0;
		}

		// Purchases past the end of the list keep the last price.
		if (buyCount >= countCostMoney_.Count)
		{
			buyCount = countCostMoney_.Count - 1;
		}

		// With the costs 10, 20, 50: buyCount -1 gives 10, 1 gives 20 and 7 gives 50.
		return countCostMoney_[buyCount];
	}
}
