/*
 * Holds one recipe unlock task's id, current value and target value, and UpdateTask merges
 * incoming progress toward the target.
 */
using UnityEngine;
public class MetallRecipeSource
{
    private int id_;
    private int curValue_;
    private int targetValue_;

    public MetallRecipeSource()
    {
    }

    public void Load(MiniJson.JsonValue json)
    {
        id_ = json.Get("recipeTaskId").GetInt();
        targetValue_ = json.Get("targetValue").GetInt();
        curValue_ = json.Get("currentValue").GetInt();
    }

    public int ID
    {
        get
        {
            return id_;
        }
        set
        {
            id_ = value;
        }
    }

    public int CurValue
    {
        get
        {
            return curValue_;
        }
        set
        {
            curValue_ = value;
        }
    }

    public int TargetValue
    {
        get
        {
            return targetValue_;
        }
    }

    public bool UpdateTask(MetallRecipeSource source)
    {
        // Progress only grows and is then capped at the target: with current 20 and target 50, an
        // incoming 35 gives 35 and returns false, while an incoming 70 gives 50 and returns true.
        curValue_ = Mathf.Max(curValue_, source.CurValue);
        curValue_ = Mathf.Min(targetValue_, curValue_);

        // 当达成目标后再发请求，由服务器检查
        return curValue_ == targetValue_;
    }
}
