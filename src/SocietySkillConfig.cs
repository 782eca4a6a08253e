/*
 * Holds one society skill level entry, loaded from JSON by InitJson and read through properties;
 * until InitJson runs every field is zero.
 */
using UnityEngine;
using MiniJson;

public class SocietySkillConfig
{
    private int id_ = 0;
    private int level_ = 0;
    private int maxStep_ = 0;
    private int moneyType_ = 0;
    private int moneyNums_ = 0;
    private float percent_ = 0.0f;

    public SocietySkillConfig()
    {
    }

    public void InitJson(JsonValue json)
    {
        // Some JSON keys differ from the property names: buffId fills ID, times fills MaxStep,
        // currencyType and currency fill MoneyType and MoneyNums, and ratio fills Percent.
        this.id_ = json.Get("buffId").GetInt();
        this.level_ = json.Get("level").GetInt();
        this.maxStep_ = json.Get("times").GetInt();
        this.moneyType_ = json.Get("currencyType").GetInt();
        this.moneyNums_ = json.Get("currency").GetInt();
        this.percent_ = json.Get("ratio").GetFloat();
    }

    public int ID { get { return id_; } }
    public int Level { get { return level_; } }
    public int MaxStep { get { return maxStep_; } }
    public int MoneyType { get { return moneyType_; } }
    public int MoneyNums { get { return moneyNums_; } }
    public float Percent { get { return percent_; } }
}
