/*
 * Maps fish ids to group prefabs and instantiates them. Start fills a table where each entry is
 * repeated proRate times, so a uniform pick in GetGroup becomes a weighted pick: proRate 3 and 1
 * under one id give chances of 3/4 and 1/4. A pair with proRate 0 or less is never added to the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FishGroupItemPair :FactoryItemPair{
	public int proRate;
}
public class FishGroupManager : MonoBehaviour {

	public FishGroupItemPair[] groupsModels;
	private Dictionary<int, List<FishGroupItemPair>> fishToGroupMap_ = new Dictionary<int, List<FishGroupItemPair>>();
	public void Start () {
		foreach (FishGroupItemPair pair in groupsModels) {
			List<FishGroupItemPair> list = null;
			if (fishToGroupMap_.ContainsKey(pair.id)) {
				list = fishToGroupMap_[pair.id];
			}
			else {
				list = new List<FishGroupItemPair>();
				fishToGroupMap_[pair.id] = list;
			}

			for (int i = 0; i < pair.proRate; ++i) {
				list.Add(pair);
			}
		}
	}
	// 用于预加载
	public FishGroupItemPair GetPreGroup () {
		// Picks uniformly over all models and ignores ids and proRate.
		int randIndex = Random.Range(0, groupsModels.Length);
		return groupsModels[randIndex];
	}

	public GameObject GetGroup(int selectFish) {
		// Depends on Start having filled the map. An id with no entry logs an error and falls back
		// to the first model.
		if (!fishToGroupMap_.ContainsKey(selectFish)) {
			Debug.LogError("[error] no fish group models found " + selectFish);
			return Instantiate(Resources.Load(groupsModels[0].modelPath)) as GameObject;
		}

		List<FishGroupItemPair> list = fishToGroupMap_[selectFish];
		int randIndex = Random.Range(0, list.Count);

		return Instantiate(Resources.Load(list[randIndex].modelPath)) as GameObject;
	}
}
