/*
 * Holds one elite story stage: its chapter id, its reward and power cost read from JSON, the
 * enemies added afterwards, and a counter of remaining fights. The counter starts at the
 * configured maximum, is gated by CouldFight and is lowered by DecAvailableCount.
 */
using System.Collections.Generic;
using MiniJson;
using System;

public class EliteStory
{
    private int chapterId_;
    private RewardInfo reward_;
    private int maxCount_;
    private int availableCount_;

    private List<StoryEnemy> enemies_ = new List<StoryEnemy>();

    public const string MAX_COUNT_KEY = "availableCount";
    public const string ID_KEY = "chapterId";

    public void Init(JsonValue jsonData)
    {
        chapterId_ = jsonData.Get(ID_KEY).GetInt();
        maxCount_ = jsonData.Get(MAX_COUNT_KEY).GetInt();
        reward_ = new RewardInfo();
        // The reward is read from the same JSON object as the id and count.
        reward_.InitWithConfig(jsonData);
        // A new stage starts with the full number of fights available.
        availableCount_ = maxCount_;
    }

    public int GetChapterId()
    {
        return chapterId_;
    }

    public List<StoryEnemy> GetEnemies()
    {
        return enemies_;
    }

    public RewardInfo GetRewardInfo()
    {
        return reward_;
    }

    public int GetRewardCoin()
    {
        return reward_.GetCoin();
    }

    public int GetRewardExp()
    {
        return reward_.GetExp();
    }

    public int GetCostPhysicalPower()
    {
        return reward_.GetCostPp();
    }

    public void AddEnemy(StoryEnemy enemy)
    {
        enemies_.Add(enemy);
    }

    public void SortEnemy()
    {
        // List.Sort uses StoryEnemy's default comparer, so StoryEnemy must be comparable;
        // otherwise Sort throws InvalidOperationException.
        enemies_.Sort();
    }

    /// <summary>
    /// Overwrites the counter directly, without checking it against maxCount_.
    /// </summary>
    public void SetAvailaleCount(int availableCount)
    {
        availableCount_ = availableCount;
    }

    public int GetAvailableCount()
    {
        return availableCount_;
    }

    public bool CouldFight()
    {
        return availableCount_ > 0;
    }

    public void DecAvailableCount()
    {
        // Not clamped: calling this at zero yields -1, and CouldFight stays false.
        availableCount_ --;
    }
}
