/*
 * Holds one skill definition read from JSON: id, icon id, type, the minimum and maximum battle
 * values, and a name and description translated through LanguageManager when the object is built.
 * All values are exposed read-only.
 */
using UnityEngine;

public class PetSkillConfig
{
    private int skillID;
    private int skillIconID;
    private string skillName;
    private int skillMaxNum;
    private int skillMinNum;
    private int skillType;
    private string skillDesc;


    /// <summary>
    /// Leaves every number at zero and both strings null, and no member shown sets them afterwards.
    /// </summary>
    public PetSkillConfig() { }

    public PetSkillConfig(MiniJson.JsonValue jsonData)
    {
        skillID = jsonData.Get("id").GetInt();
        skillName = LanguageManager.GetInstance().GetText(jsonData.Get("name").GetString());
        skillIconID = jsonData.Get("iconId").GetInt();
        // Both bounds are stored as read, with no check that the minimum is not above the maximum.
        skillMinNum = jsonData.Get("minBattleProp").GetInt();
        skillMaxNum = jsonData.Get("maxBattleProp").GetInt();
        skillType = jsonData.Get("type").GetInt();
        skillDesc = LanguageManager.GetInstance().GetText(jsonData.Get("desc").GetString());
    }

    public int SkillID
    {
        get
        {
            return skillID;
        }
    }

    public int SkillIconID
    {
        get
        {
            return skillIconID;
        }
    }

    public string SkillName
    {
        get
        {
            return skillName;
        }
    }

    public int SkillMaxNum
    {
        get
        {
            return skillMaxNum;
        }
    }

    public int SkillMinNum
    {
        get
        {
            return skillMinNum;
        }
    }

    public int SkillType
    {
        get
        {
            return skillType;
        }
    }

    public string SkillDesc
    {
        get
        {
            return skillDesc;
        }
    }

}
