/*
 * Holds one reward config entry: its type, a reward JSON and an optional cost JSON, both parsed
 * from strings.
 */
using UnityEngine;
using MiniJson;

public class GVGRewardConfig : MonoBehaviour
{
	int type_;

	JsonValue rewardInfo_;
	JsonValue costInfo_;

	public void Load (JsonValue json)
	{
		type_ = json.Get ("type").GetInt ();

		// If rewardInfo can't be parsed, Load returns before setting either JSON field. A costInfo
		// of "0" means no cost and leaves costInfo_ null.
		JsonValue rewardJson = MiniJson.JsonUtility.ToObjectFromJS (json.Get ("rewardInfo").GetString ());
		if (rewardJson == null || rewardJson.IsNull ()) {
			return;
		}
		rewardInfo_ = rewardJson;
		if (json.Get ("costInfo").GetString () == "0") {
			costInfo_ = null;
		} else {
			JsonValue costJson = MiniJson.JsonUtility.ToObjectFromJS (json.Get ("costInfo").GetString ());
			if (costJson == null || costJson.IsNull ()) {
				return;
			}
			costInfo_ = costJson;
		}
	}

	public int GetGVGType ()
	{
		return type_;
	}

	public JsonValue GetCostInfo ()
	{
		return costInfo_;
	}

	public JsonValue GetJsonRewardInfo ()
	{
		return rewardInfo_;
	}

	public RewardInfo GetRewardInfo ()
	{
		// Wraps the rewards under "rewardInfo", the key RewardInfo.Init is given.
		JsonValue json = JsonValue.Object ();
		json.Add ("rewardInfo", rewardInfo_);
		RewardInfo ret = new RewardInfo ();
		ret.Init (json);
		return ret;
	}

}
