/*
 * Describes one winning combination of three slot ids, where 0 acts as a wildcard, and matches
 * results against it. Init reads the score, the reward id and a comma-separated target list,
 * counts the wildcards and sorts the ids so zeros come first. IsEqual compares three given ids as
 * a digit string, trying each wildcard arrangement from DirMatrix's tables. GenRealIds replaces
 * wildcards with random icons.
 */
using UnityEngine;
using MiniJson;

public class SlotProPair
{
    public int slotId;
    /// <summary>
    /// Start of the slot's interval in the cumulative weight table that SlotInfo.Init builds.
    /// </summary>
    public float weight;
}

public class SlotRewardConfig{
    private const string SLOT_ID_KEY = "target";
    private const string SLOT_SCORE_KEY = "score";
    private const string SLOT_REWARD_ID_KEY = "id";

    public int slotScore;
    public int rewardId;
    public int[] slotIds = new int[3];
    public int wildCardCount = 0;

    public void Init(JsonValue json)
    {
        slotScore = json.Get(SLOT_SCORE_KEY).GetInt();
        wildCardCount = 0;
        // "1,0,3" becomes {0,1,3} after sorting, with wildCardCount 1. The array holds three ids,
        // so a longer list throws.
        string[] idStrs = json.Get(SLOT_ID_KEY).GetString().Split(","[0]);
        for (int i = 0; i < idStrs.Length; i++)
        {
            slotIds[i] = int.Parse(idStrs[i]);
            if (slotIds[i] == 0)
                wildCardCount++;
        }
        Sort();

        rewardId = json.Get(SLOT_REWARD_ID_KEY).GetInt();
    }

    public bool IsEqual(int[] ids)
    {
        // Three wildcards never match.
        if (wildCardCount > 2)
            return false;

        // Keys are the digits joined without separators, so {1,2,3} gives "123".
        string inputKey = ids[0] + "" + ids[1] + "" + ids[2];
        if(wildCardCount <= 0)
        {
            string configKey =  slotIds[0]+""+slotIds[1]+""+slotIds[2];
            return configKey == inputKey;
        }
        // Each table row gives, for output column j, which stored id to read. A stored 0 takes the
        // input's digit at that column.
        int[,] space = wildCardCount == 1 ? DirMatrix.wildcard1Pos : DirMatrix.wildcard2Pos;
        for (int i = 0; i < space.GetLength(0); i++)
        {
            string configKey = string.Empty;
            for (int j = 0; j < slotIds.Length; j++)
            {
                int index = space[i, j];
                if (slotIds[index] == 0)
                {
                    configKey += ids[j];
                }
                else
                {
                    configKey += slotIds[index];
                }
            }
            if (configKey == inputKey)
                return true;
        }
        return false;
    }

    public int[] GenRealIds()
    {
        int[] realIds = new int[slotIds.Length];
        for (int i = 0; i < slotIds.Length; i++)
        {
            realIds[i] = slotIds[i];
            if (slotIds[i] == 0)
            {
                realIds[i] = SlotManager.GetInstance().RanIcon();
            }
        }
        // Sorted again because the random icons can break the ascending order.
        System.Array.Sort(realIds);
        return realIds;
    }

    public bool IsWildcard()
    {
        return wildCardCount > 0;
    }

    private void Sort()
    {
        System.Array.Sort(slotIds);
    }


}
