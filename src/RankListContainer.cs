/*
 * Instantiates a rank list under a parent and adjusts its local z through GetRefineVec. The first
 * three ranks fill fixed podium items, and every later rank becomes a new item in the grid, which
 * is then repositioned.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankListContainer : MonoBehaviour
{
	public UIGrid container_;
	public GameObject preRankListItem;
    public RankListItemController[] podiumRankListItems;
	private RankType type_;
	private List<RankListItemController> rankInfoList_ = new List<RankListItemController>();

	public static RankListContainer Create(GameObject preRankListContainer, GameObject parent, RankType type)
	{
		GameObject container = (GameObject)Instantiate(preRankListContainer);
		NGUIUtility.SetParent(container, parent);
		container.transform.localPosition = NGUIUtility.GetRefineVec(container.transform.localPosition, Vector3Flag.z, -1.0f);
		RankListContainer content = container.GetComponent<RankListContainer>();
		content.Init(type);

		return content;
	}

    /// <summary>
    /// Needs at least three podium items; they stay hidden until FetchRanks fills them.
    /// </summary>
    public void Init(RankType type)
    {
        type_ = type;
        for (int i = 0; i < 3; i++)
        {
            podiumRankListItems[i].gameObject.SetActive(false);
        }
    }

	public void FetchRanks(MiniJson.JsonValue ranksJson)
	{
        rankInfoList_.Clear();
        // Only as many podium slots are shown as there are ranks: two entries show slots 0 and 1.
        for (int i = 0; i < 3; i++)
        {
            if (ranksJson.GetLength() <= i)
            {
                break;
            }
            MiniJson.JsonValue rankJson = ranksJson.Get(i);
            podiumRankListItems[i].gameObject.SetActive(true);
            ArenaRankData rankInfo = new ArenaRankData();
            rankInfo.Init(rankJson);
            podiumRankListItems[i].Init(rankInfo, type_);
        }
        // Ranks from index 3 onward become grid items; with three or fewer entries the grid gets
        // none.
        for (int i = 3; i < ranksJson.GetLength(); i++)
        {
            if (ranksJson.GetLength() <= i)
            {
                break;
            }
            MiniJson.JsonValue rankJson = ranksJson.Get(i);

            ArenaRankData rankInfo = new ArenaRankData();
            rankInfo.Init(rankJson);
            RankListItemController item = RankListItemController.Create(preRankListItem, rankInfo, container_.gameObject, type_);
            rankInfoList_.Add(item);
        }

        // Lays out the newly added grid items.
        container_.Reposition();
	}

	public RankType GetRankType()
	{
		return type_;
	}
	
	public GameObject GetContainerObj()
	{
		return container_.gameObject;
	}
}
