/*
 * Holds one unit's display and combat stats read from a JSON object, and writes them back out.
 * Init fills each field from a key of the object and builds the skill list. Save writes the same
 * keys except vip and fame, and always writes skills as an array of id/level objects. Virtual
 * accessors let subclasses override the user id, info type, star, level and icon.
 */
using System;

using MiniJson;

/// <summary>
/// A skill id and its level; the level is 0 when the source listed only a bare id.
/// </summary>
public class SkillPair
{
    public int id_;
    public int level_;

    public SkillPair(int id, int level)
    {
        id_ = id;
        level_ = level;
    }
}

public class AbilityInfo
{
    protected string name_;
    protected int level_;
    protected int icon_;
    protected int vip_;
    protected int fame_;

    protected int attack_;
    protected int armor_;
    protected int hp_;
    protected int motion_;
    protected int hit_;
    protected int dodge_;
    protected int critical_;
    protected int tenacity_;

    protected SkillPair[] skills_;

    private const string ATTACK_NAME = "attack";
    private const string ARMOR_NAME = "armor";
    private const string MOTION_NAME = "motion";
    private const string HP_NAME = "hp";
    private const string CRIT_NAME = "crit";
    private const string TENACITY_NAME = "tenacity";
    private const string DODGE_NAME = "dodge";
    private const string HIT_NAME = "hit";
    private const string HPMAX_NAME = "hpMax";
    private const string SKILLS_NAME = "skills";
    private const string SKILL_LEVEL_NAME = "level";
    private const string SKILL_ID_NAME = "id";

    public AbilityInfo()
    { }

    /// <summary>
    /// Reads each scalar by key through GetInt or GetString. The skills key may hold a JSON array
    /// or a string, which JsonUtility.ToObjectFromJS parses into one.
    /// </summary>
    public virtual void Init(JsonValue json)
    {
        icon_ = json.Get("icon").GetInt();
        level_ = json.Get(SKILL_LEVEL_NAME).GetInt();
        name_ = json.Get("name").GetString();

        vip_ = json.Get("vip").GetInt();
        fame_ = json.Get("fame").GetInt();

        hp_ = json.Get(HP_NAME).GetInt();
        armor_ = json.Get(ARMOR_NAME).GetInt();
        attack_ = json.Get(ATTACK_NAME).GetInt(); ;
        motion_ = json.Get(MOTION_NAME).GetInt();
        hit_ = json.Get(HIT_NAME).GetInt();
        critical_ = json.Get(CRIT_NAME).GetInt();
        dodge_ = json.Get(DODGE_NAME).GetInt();
        tenacity_ = json.Get(TENACITY_NAME).GetInt();

        JsonValue skillArray = json.Get(SKILLS_NAME);
        // The null and length checks come before the array check, so a null or empty skills value
        // leaves skills_ as it was (null on a fresh object).
        if (!skillArray.IsNull() && skillArray.GetLength() > 0)
        {
            if (!skillArray.IsArray())
            {
                // The string form is parsed here, and the parsed value's length, not the string's,
                // sizes the array below.
                skillArray = JsonUtility.ToObjectFromJS(json.Get(SKILLS_NAME).GetString());
            }

            skills_ = new SkillPair[skillArray.GetLength()];
            for (int i = 0; i < skillArray.GetLength(); ++i)
            {
                JsonValue item = skillArray.Get(i);
                // Entries may be objects or plain numbers: [5, {"id":7,"level":2}] gives the pairs
                // (5,0) and (7,2).
                if (item.IsObject())
                {
                    skills_[i] = new SkillPair(item.Get(SKILL_ID_NAME).GetInt(), item.Get(SKILL_LEVEL_NAME).GetInt());
                }
                else
                {
                    skills_[i] = new SkillPair(item.GetInt(), 0);
                }
            }
        }
    }

    /// <summary>
    /// vip and fame are read by Init but not written here. A null skills_ is written as an empty
    /// array, so Init on the output leaves skills_ unset.
    /// </summary>
    public virtual JsonValue Save()
    {
        JsonValue json = new JsonValue();

        json.Add("icon", icon_);
        json.Add(SKILL_LEVEL_NAME, level_);
        json.Add("name", name_);

        json.Add(HP_NAME, hp_);
        json.Add(ARMOR_NAME, armor_);
        json.Add(ATTACK_NAME, attack_);
        json.Add(MOTION_NAME, motion_);
        json.Add(HIT_NAME, hit_);
        json.Add(CRIT_NAME, critical_);
        json.Add(DODGE_NAME, dodge_);
        json.Add(TENACITY_NAME, tenacity_);

        JsonValue skills = JsonValue.Array();
        if (skills_ != null)
        {
            for (int i = 0; i < skills_.Length; ++i)
            {
                JsonValue item = new JsonValue();
                item.Add(SKILL_ID_NAME, skills_[i].id_);
                item.Add(SKILL_LEVEL_NAME, skills_[i].level_);
                skills.Add(item);
            }
        }
        json.Add(SKILLS_NAME, skills);

        return json;
    }

    public virtual string GetUserId()
    {
        return string.Empty;
    }

    public virtual AbilityInfoType GetInfoType()
    {
        return AbilityInfoType.other;
    }

    /// <summary>
    /// The base class reports -1 so callers can tell that no star applies; subclasses override it.
    /// </summary>
    public virtual int GetStar()
    {
        return -1;
    }

    public string GetName()
    {
        return name_;
    }

    public virtual int GetLevel()
    {
        return level_;
    }

    public virtual int GetIcon()
    {
        return icon_;
    }

    public int GetVip()
    {
        return vip_;
    }

    public int GetFame()
    {
        return fame_;
    }

    public int GetAttack()
    {
        return attack_;
    }

    public int GetHp()
    {
        return hp_;
    }

    public int GetMotion()
    {
        return motion_;
    }

    public int GetArmor()
    {
        return armor_;
    }

    public int GetCritical()
    {
        return critical_;
    }

    public int GetHit()
    {
        return hit_;
    }

    public int GetTenacity()
    {
        return tenacity_;
    }

    public int GetDodge()
    {
        return dodge_;
    }

    public SkillPair[] GetSkills()
    {
        return skills_;
    }
}
