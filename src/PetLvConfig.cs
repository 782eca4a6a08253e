/*
 * Holds one row of level data read from JSON: level, star level, skill battle ratio and consumed
 * experience, set once in the constructor and exposed read-only.
 */
using UnityEngine;



public class PetLvConfig
{
    private int lv;
    private int quality;
    private int percent;
    private int upgradeLvLimit;

    public PetLvConfig(MiniJson.JsonValue jsonData)
    {
        lv = jsonData.Get("level").GetInt();
        quality = jsonData.Get("starLevel").GetInt();
        percent = jsonData.Get("skillBattleRatio").GetInt();
        // The consumeExp value is stored as the upgrade limit.
        upgradeLvLimit = jsonData.Get("consumeExp").GetInt();
        
    }

	public int Lv
	{
		get
		{
			return lv;
		}
	}

	public int Quality
	{
		get
		{
			return quality;
		}
	}

	public int Percent
	{
		get
		{
			return percent;
		}
	}

	public int UpgradeLvLimit
	{
		get
		{
			return upgradeLvLimit;
		}
	}
}
