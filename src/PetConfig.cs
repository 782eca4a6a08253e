/*
 * Holds one pet's fixed definition, read from a JSON record when the object is built: id, star
 * level, species, model id and the minimum and maximum skill counts as integers, plus a name and a
 * battle-place text translated through LanguageManager. Every field is set once in the constructor
 * and exposed through read-only properties.
 */
using UnityEngine;

public class PetConfig
{
    private int petID;
    private string petName;
    private int quality;
    private int petType;
    private int petModelID;
    private string petEnvironmentDesc;
    private int curSkillSlotNum;
    private int maxSkillSlotNum;

    public PetConfig(MiniJson.JsonValue jsonData)
    {
        petID = jsonData.Get("id").GetInt();
        petName = LanguageManager.GetInstance().GetText(jsonData.Get("name").GetString());
        quality = jsonData.Get("starLevel").GetInt();
        petType = jsonData.Get("species").GetInt();
        petModelID = jsonData.Get("modelId").GetInt();
        // The battlePlace string is used as a key into PetManager.Instance.PetEnvironment, and the
        // mapped value is then translated, so PetManager must be set up before any PetConfig is
        // built.
        petEnvironmentDesc = LanguageManager.GetInstance().GetText(PetManager.Instance.PetEnvironment[jsonData.Get("battlePlace").GetString()]);
        // The minimum skill count in the data is stored as the current slot count.
        curSkillSlotNum = jsonData.Get("minSkillCount").GetInt();
        maxSkillSlotNum = jsonData.Get("maxSkillCount").GetInt();
    }

    public int PetID
    {
        get
        {
            return petID;
        }
    }

    public string PetName
    {
        get
        {
            return petName;
        }
    }
    public int Quality
    {
        get
        {
            return quality;
        }
    }

    public int PetType
    {
        get
        {
            return petType;
        }
    }

    public int PetModelID
    {
        get
        {
            return petModelID;
        }
    }

    public string PetEnvironmentDesc
    {
        get
        {
            return petEnvironmentDesc;
        }
    }

    public int CurSkillSlotNum
    {
        get
        {
            return curSkillSlotNum;
        }
    }

    public int MaxSkillSlotNum
    {
        get
        {
            return maxSkillSlotNum;
        }
    }

}
