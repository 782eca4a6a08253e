/*
 * Holds one owned pet, read from a JSON record: instance id, definition id, level, fight flag,
 * current and total experience, and a list of skill slots. PetSkillInfo reads one slot's id, skill
 * id and battle value. Level, fight flag and experience can be set after loading, and RefreshSkill
 * rewrites slots in place by slot id.
 */
using UnityEngine;
using System.Collections.Generic;

public class PetInfo
{
    private string id;
    private int petID;
    private int lv;
    private bool isFight;
    private int curExp;
    private int totalExp;
    private int curSkillSlotNum;
	/// <summary>
	/// Created empty with the object, so a null record still leaves a usable empty list.
	/// </summary>
	private List<PetSkillInfo> skillList = new List<PetSkillInfo>();

    public PetInfo(MiniJson.JsonValue jsonData)
    {
        // A null record leaves every field at its default and the skill list empty.
        if (jsonData.IsNull())
        {
            return;
        }
        id = jsonData.Get("id").GetString();
        petID = jsonData.Get("pet_id").GetInt();
        lv = jsonData.Get("level").GetInt();
        // Only the value 1 counts as fighting; any other number gives false.
        isFight = jsonData.Get("fight").GetInt() == 1 ? true : false;
        curExp = jsonData.Get("exp").GetInt();
        totalExp = jsonData.Get("total_exp").GetInt();
        MiniJson.JsonValue skills = jsonData.Get("skills");
        skillList.Clear();
        for (int i = 0; i < skills.GetLength(); i++)
        {
            MiniJson.JsonValue skillJson = skills.Get(i);
           
            // Null entries are skipped, so the list can be shorter than the JSON array.
            if (skillJson == null) { continue; }
            PetSkillInfo petSkill = new PetSkillInfo(skillJson);
            skillList.Add(petSkill);
			
        }
    }

    public string ID
    {
        get
        {
            return id;
        }
    }

    public int PetID
    {
        get
        {
            return petID;
        }
    }

    public int Lv
    {
        get
        {
            return lv;
        }
        set
        {
            lv = value;
        }
    }

    public bool IsFight
    {
        get
        {
            return isFight;
        }
        set
        {
            isFight = value;
        }
    }

    public int CurExp
    {
        get
        {
            return curExp;
        }
        set
        {
            curExp = value;
        }
    }

    public int TotalExp
    {
        get
        {
            return totalExp;
        }
        set
        {
            totalExp = value;
        }
    }

    /// <summary>
    /// Counts the loaded skills; the curSkillSlotNum field is not used here.
    /// </summary>
    public int CurSkillSlotNum
    {
        get
        {
            return skillList.Count;
        }
    }

    /// <summary>
    /// Returns the live list, so changes made by callers change this pet's skills.
    /// </summary>
    public List<PetSkillInfo> SkillList
    {
        get
        {
            return skillList;
        }
    }

    /// <summary>
    /// Updates the skill id and value of every entry whose slot id matches. When none match,
    /// nothing changes and no entry is added.
    /// </summary>
    public void RefreshSkill(int skillSlotId,int skillId,int propValue)
    {
        Debug.Log("skillList.Count == " + skillList.Count);
        for (int i = 0; i < skillList.Count; i++)
        {
            if (skillSlotId == skillList[i].SkillSlotID)
            {
                skillList[i].SkillID = skillId;
                skillList[i].PropNum = propValue;
            }
        }
    }
}

public class PetSkillInfo
{
    private int skillSlotID;
    private int skillID;
    private int propNum;

    /// <summary>
    /// Leaves every field at zero, for callers that fill it through Init or the setters.
    /// </summary>
    public PetSkillInfo() { }

    public PetSkillInfo(MiniJson.JsonValue jsonData)
    {
        Init(jsonData);
    }
	
	public int SkillSlotID
	{
		get
		{
			return skillSlotID;
		}
		set
		{
			skillSlotID = value;
		}
	}
	
	public int SkillID
	{
		get
		{
			return skillID;
		}
		set
		{
			skillID = value;
		}
	}
	
	public int PropNum
	{
		get
		{
			return propNum;
		}
		set
		{
			propNum = value;
		}
	}
	
	/// <summary>
	/// Overwrites all three fields from the record, so it can reload an existing entry.
	/// </summary>
	public void Init(MiniJson.JsonValue jsonData)
	{
        skillSlotID = jsonData.Get("id").GetInt();
        skillID = jsonData.Get("skill_id").GetInt();
        propNum = jsonData.Get("battle_prop").GetInt();
	}
}
