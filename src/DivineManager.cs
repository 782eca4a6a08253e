/*
 * Loads the divination configs for signs, stars and enemies from three JSON files into lookup
 * tables, and moves the player's progress through them. That progress is a single star id kept in
 * PlayerInfo. InitConfig must run before any lookup, and it reads signs, then stars, then enemies,
 * because each enemy is attached to its already loaded star. Sign ids step by 100 and a sign's
 * first star is the sign id plus one. So a stored progress of 203 puts star 203 next, and every
 * lower star id counts toward the summed battle bonus.
 */
using UnityEngine;
using System.Collections.Generic;

public class DivineManager : MonoBehaviour {

	private static DivineManager instance_;

	/// <summary>
	/// Highest sign and star ids seen by InitConfig. Both start at 0 and only grow through
	/// Mathf.Max; GetNextSignConfig and GetPreSignConfig wrap around at endSignId_.
	/// </summary>
	private int endSignId_ = 0;
	private int endStarId_ = 0;

    private static string SIGN_CONFIG_FILE_NAME = "GameConfigStarSign";
    private static string STAR_CONFIG_FILE_NAME = "GameConfigStar";
    private static string ENEMY_CONFIG_NAME = "GameConfigStarEnemy";

    /// <summary>
    /// Last sign in config file order, which is not necessarily the one with the highest id.
    /// </summary>
    private SignConfig lastSign_ = null;
    private bool isTouchStar_ = false;

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so sign ids, star ids, star game object ids and
    /// enemy ids must each be unique in their config.
    /// </summary>
    private Dictionary<int, SignConfig> signData_ = new Dictionary<int, SignConfig>();
    private Dictionary<int, List<StarConfig>> starGroupData_ = new Dictionary<int,List<StarConfig>>();
    private Dictionary<string, StarConfig> starData_ = new Dictionary<string, StarConfig>();
    private Dictionary<int, StarConfig> starIdMap_ = new Dictionary<int, StarConfig>();
    private Dictionary<int, StarEnemy> enemyConfigDic_ = new Dictionary<int, StarEnemy>();
    private List<StarConfig> starList = new List<StarConfig>();

    private static int SIGN_START_INDEX = 100;
    private static int STAR_START_INDEX = 101;

    public Texture[] signBg;
    public Texture[] signLight;

	/// <summary>
	/// A second instance logs an error but still takes over instance_, so GetInstance returns the
	/// most recently awakened manager.
	/// </summary>
	public void Awake()
	{
		if(instance_!=null)
		{
			Debug.LogError("Constructor twice!!!");
		}
		instance_=this;
	}
	
	public static DivineManager GetInstance()
	{
		return instance_;
	}

    /// <summary>
    /// Empties every table and the touch flag so that InitConfig can run again without
    /// duplicate-key exceptions. The end ids are left as they are.
    /// </summary>
    public void Clear()
    {
        signData_.Clear();
        starGroupData_.Clear();
        starData_.Clear();
        starIdMap_.Clear();
        enemyConfigDic_.Clear();
        starList.Clear();
        lastSign_ = null;
        isTouchStar_ = false;
    }

    public void InitConfig()
    {
        MiniJson.JsonValue json = HTUtility.LoadJsonConfig(SIGN_CONFIG_FILE_NAME);
        MiniJson.JsonValue signCnf = json.Get("root");

        for (int i = 0; i < signCnf.GetLength(); i++)
        {
            MiniJson.JsonValue jsonData = signCnf.Get(i);
            SignConfig cfg = new SignConfig();
            cfg.SetIndex(i);
            cfg.Init(jsonData);
            signData_.Add(cfg.GetSignId(), cfg);
            lastSign_ = cfg;
            this.endSignId_ = Mathf.Max(this.endSignId_, cfg.GetSignId());
        }

        json = HTUtility.LoadJsonConfig(STAR_CONFIG_FILE_NAME);
        MiniJson.JsonValue starCnf = json.Get("root");

        for (int i = 0; i < starCnf.GetLength(); i++)
        {
            MiniJson.JsonValue jsonData = starCnf.Get(i);
            StarConfig cfg = new StarConfig();

            cfg.Init(jsonData);

            this.endStarId_ = Mathf.Max(this.endStarId_, cfg.GetStarId());
            AddStarToGroup(cfg);
            starData_.Add(cfg.GetGameObjectId(), cfg);
            starIdMap_.Add(cfg.GetStarId(), cfg);
            starList.Add(cfg);

        }

        json = HTUtility.LoadJsonConfig(ENEMY_CONFIG_NAME);

        MiniJson.JsonValue enemyCnf = json.Get("root");

        for (int i = 0; i < enemyCnf.GetLength(); i++)
        {
            MiniJson.JsonValue jsonData = enemyCnf.Get(i);
            StarEnemy cfg = new StarEnemy();
            cfg.Init(jsonData);

            // GetStar returns null for an unknown id and the result is used directly, so every
            // enemy's star id must exist in the star config loaded just above.
            StarConfig star = GetStar(cfg.GetStarId());

            star.AddEnemy(cfg);

            this.enemyConfigDic_.Add(cfg.GetEnemyId(), cfg);
        }
    }

    public int GetEndSignId()
    {
        return this.endSignId_;
    }

    public int GetEndStarId()
    {
        return this.endStarId_;
    }

    public Texture GetSignBgIcon(int signId)
    {
        // The array slot comes from GlobalConfig.CalSignIndex, so signBg and signLight need an
        // entry for every index it can return.
        return signBg[GlobalConfig.CalSignIndex(signId)];
    }


    public Texture GetSignLightIcon(int signId)
    {
        return signLight[GlobalConfig.CalSignIndex(signId)];
    }
    public void CheckStarId()
    {
        int current;

        current = PlayerInfo.GetInstance().GetStarId();

        // A stored star id of 0 means no progress yet, and it becomes the first star of sign 100,
        // that is 100 + 1 = 101. The indexer throws if sign 100 was not loaded.
        if (current == 0)
        {
            SignConfig cfg = this.signData_[SIGN_START_INDEX];
            PlayerInfo.GetInstance().SetStarId(cfg.GetSignId() + 1);
        }
    }

    public bool OpenNextStar(StarConfig star) 
    {
        // Progress only moves forward. With stored id 105, winning star 105 stores 106, while
        // replaying star 103 returns false and changes nothing.
        if (star.GetStarId() < PlayerInfo.GetInstance().GetStarId())
        {
            return false;
        }

        PlayerInfo.GetInstance().SetStarId(star.GetStarId() + 1);

        Debug.Log("starId: " + PlayerInfo.GetInstance().GetStarId());

        return true;
    }

    public bool OpenNextSign(SignConfig sign) 
    {
        // The next sign is this id plus 100. When it is absent, the stored star id is set to the
        // fixed value 1301 and the call returns false.
        if(!this.signData_.ContainsKey(sign.GetSignId() + 100)){
            PlayerInfo.GetInstance().SetStarId(1301);
            return false;
        }

        SignConfig nextSign = this.signData_[sign.GetSignId() + 100];

        if (nextSign == null)
        {
            return false;
        }

        // Progress jumps to the next sign's first star but never moves back; after sign 100 it
        // becomes 201 unless already at or past 201.
        int nextStarId = nextSign.GetSignId() + 1;

        if (nextStarId <= PlayerInfo.GetInstance().GetStarId())
        {
            return false;
        }

        Debug.Log("signid: " + nextStarId);

        PlayerInfo.GetInstance().SetStarId(nextStarId);

        return true;
    }

    /// <summary>
    /// Throws for a name no star uses; map nodes are renamed with GetGameObjectId so their names
    /// resolve here.
    /// </summary>
    public StarConfig GetStarWithGameObjectId(string key)
    {
        return this.starData_[key];
    }
    
    /// <summary>
    /// Wraps to 100 past the end. With endSignId_ 1200, 1200 + 100 = 1300 exceeds it and gives 100.
    /// </summary>
    public int GetNextSignConfig(int signId) 
    {
        signId += 100;
        if (signId > this.endSignId_)
        {
            signId = 100;
        }

        return signId;
    }

    /// <summary>
    /// Wraps to endSignId_. For example, 100 - 100 = 0 is not positive, so the result is
    /// endSignId_.
    /// </summary>
    public int GetPreSignConfig(int signId)
    {
        signId -= 100;
        if (signId <= 0)
        {
            signId = this.endSignId_;
        }

        return signId;
    }

    public StarConfig GetStar(int starId) 
    {
        StarConfig cfg = null;
        this.starIdMap_.TryGetValue(starId, out cfg);
        return cfg;
    }

    /// <summary>
    /// Returns null for a sign without stars, otherwise the stored list itself, which callers
    /// share.
    /// </summary>
    public List<StarConfig> GetStars(int signId) {
        if (!this.starGroupData_.ContainsKey(signId))
        {
            return null;
        }
        return this.starGroupData_[signId];
    }

    public SignConfig GetSign(int key) {
        return this.signData_[key];
    }

    public SignConfig GetSignByStarId(int starId)
    {
        SignConfig signCnf = null;
        int signId = GlobalConfig.CalSignId(starId);
        this.signData_.TryGetValue(signId, out signCnf);
        return signCnf;
    }

    public Dictionary<int, SignConfig> GetSigns() 
    {
        return this.signData_;
    }

    /// <summary>
    /// A sign's list is created on its first star, so each list keeps config file order, which the
    /// map uses as node slot index.
    /// </summary>
    public void AddStarToGroup(StarConfig starConfig) 
    {
        List<StarConfig> list;
        if (!this.starGroupData_.TryGetValue(starConfig.GetSignId(), out list))
        {
            list = new List<StarConfig>();
            this.starGroupData_.Add(starConfig.GetSignId(), list);
        }

        list.Add(starConfig);
    }

    public SignConfig GetLastSign()
    {
        return this.lastSign_;
    }

    public bool GetIsTouchStar() {
        return this.isTouchStar_;
    }

    public void SetTouchStar(bool val) {
        this.isTouchStar_ = val;
    }

    /// <summary>
    /// Sums the stats of every star below the stored progress, across all signs. With progress 203,
    /// star 202 and each star of sign 100 count, but star 203 does not.
    /// </summary>
    public BattleInfo GetAddBattleInfo() {
        BattleInfo info = new BattleInfo();

        foreach (StarConfig item in this.starList)
        {
            if (item.GetStarId() >= PlayerInfo.GetInstance().GetStarId())
            {
                continue;
            }
            info.attack_ += item.GetAttack();
            info.armor_ += item.GetArmor();
            info.hp_ += item.GetHp();
            info.motion_ += item.GetMotion();

            info.critical_ += item.GetCritical();
            info.tenacity_ += item.GetTenacity();
            info.dodge_ += item.GetDodge();
            info.hit_ += item.GetHit();
        }

        return info;
    }
}
