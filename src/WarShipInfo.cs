/*
 * Holds one entry of the ship list, either a suit or a warship (ids above 100), with its level,
 * step, mesh and logo look, bought flag and optional boss id. Load(JsonValue) fills an owned entry
 * from JSON, Load(int) makes an unowned placeholder at level 1 step 0, and ToJson writes the look
 * and progress back out. GetHashId combines id, level and step and is what callers use to match
 * entries.
 */
using UnityEngine;

using MiniJson;

public class WarShipInfo
{
    public const int DEFAULT_SUIT_ID = 1;
    private int meshId_;
    private int logoId_;
    private int meshColor_;
    private int logoColor_;
    /// <summary>
    /// Defaults to 1, the same value as DEFAULT_SUIT_ID.
    /// </summary>
    private int id_ = 1;
    private int level_;
    private int step_;
    private bool isBought_;
    private string bossId_ = string.Empty;
    public string GetBossId()
    {
        Debug.Log("bossId_:" + bossId_);
        return bossId_;
    }
    public WarShipInfo()
    { }

    public void Load(JsonValue json)
    {
        // The boss key is optional; when it is null, bossId_ stays empty.
        if (!json.Get("boss").IsNull())
        {
            bossId_ = json.Get("boss").GetString();
        }
        id_ = json.Get("id").GetInt();
        // Level, step, mesh and meshColor go through the helper with fallbacks 1, 0, 0 and 0,
        // while id, logo and logoColor are read directly.
        level_ = MiniJson.JsonUtility.GetInt(json, "level", 1);
        step_ = MiniJson.JsonUtility.GetInt(json, "step", 0);
        meshId_ = MiniJson.JsonUtility.GetInt(json, "mesh", 0);
        logoId_ = json.Get("logo").GetInt();
        meshColor_ = MiniJson.JsonUtility.GetInt(json, "meshColor", 0);
        logoColor_ = json.Get("logoColor").GetInt();
        Debug.Log("logoColor is " + logoColor_);
        // Any entry loaded from JSON counts as bought.
        isBought_ = true;
        
    }
    public void Load(int id)
    {
        id_ = id;
        level_ = 1;
        step_ = 0;
        isBought_ = false;
    }
    /// <summary>
    /// The bought flag and boss id are not written.
    /// </summary>
    public JsonValue ToJson()
    {
        JsonValue json = new JsonValue();
        json.Add("id", id_);
        json.Add("mesh", meshId_);
        json.Add("logo", logoId_);
        json.Add("meshColor", meshColor_);
        json.Add("logoColor", logoColor_);
        json.Add("level", level_);
        json.Add("step", step_);

        return json;
    }

    public void SetupData()
    {

        id_ = 1;
        isBought_ = true;
    }

    /// <summary>
    /// Copies look, level and step; the copy's bought flag is false and its boss id empty.
    /// </summary>
    public WarShipInfo Copy()
    {
        return new WarShipInfo() {id_ = id_, meshId_ = meshId_, meshColor_ = meshColor_ , 
            logoId_ = logoId_, logoColor_ = logoColor_, step_ = step_, 
            level_ = level_ };
    }
    
    public int GetId()
    {
        return id_;
    }

    public bool IsWarShip()
    {
        return id_ > 100;
    }

    public int GetHashId()
    {
        return ShipUtility.GetHashId( id_, level_, step_);
    }
    public int GetStep()
    {
        return step_;
    }
    public int GetLevel()
    {
        return level_;
    }

    public int GetMeshId()
    {
        return meshId_;
    }

    public int GetLogoId()
    {
        return logoId_;
    }


    public int GetMeshColor()
    {
        return meshColor_;
    }

    public int GetLogoColor()
    {
        return logoColor_;
    }

    public int IncLevel()
    {
        level_++;
        return level_;
    }

    public void SetLevel(int level)
    {
        level_ = level;
    }

    public int IncStep()
    {
        step_++;
        return step_;
    }

    public void SetStep(int step)
    {
        step_ = step;
    }
    /// <summary>
    /// Back to level 1, step 0, the same start values as Load(int).
    /// </summary>
    public void Deplete()
    {
        level_ = 1;
        step_ = 0;
    }

    public void Bought()
    {
        isBought_ = true;
    }

    public bool IsBought()
    {
        return isBought_;
    }

    public void UseLogo(int logoId, int logoColor)
    {
        logoId_ = logoId;
        logoColor_ = logoColor;
    }
}
