/*
 * Holds one daily task definition read from a JSON entry: its id, type, target value, title and
 * content text keys, and a reward that RewardInfo parses from the same entry. Title and content
 * are localised each time they are read.
 */
using UnityEngine;

/// <summary>
/// 主动任务信息
/// </summary>
public class DailyTaskInfo
{
    private int id_ = 0;
    private int type_ = 0;
    /// <summary>
    /// Progress value that the manager compares against when it marks the task finished.
    /// </summary>
    private int targetValue_ = 0;
    private string title_;
    private string content_;

    private RewardInfo reward_ = null;

    public DailyTaskInfo()
    {
    }

    public void Init(MiniJson.JsonValue jsonData)
    {
        id_ = jsonData.Get("taskId").GetInt();
        type_ = jsonData.Get("type").GetInt();
        targetValue_ = jsonData.Get("targetValue").GetInt();
        title_ = jsonData.Get("taskTarget").GetString();
        content_ = jsonData.Get("taskContent").GetString();

        reward_ = new RewardInfo();
        reward_.Init(jsonData);
    }

    public int GetID()
    {
        return id_;
    }

    public int GetTargetValue()
    {
        return targetValue_;
    }

    public string GetTitle()
    {
        return LanguageManager.GetInstance().GetText(title_);
    }

    public string GetContent()
    {
        return LanguageManager.GetInstance().GetText(content_);
    }

    public RewardInfo GetReward()
    {
        return reward_;
    }
}
