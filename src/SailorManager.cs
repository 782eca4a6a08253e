/*
 * Keeps sailor data that lives apart from the scene. This includes level tables loaded from the
 * GameConfigSailor JSON and grouped by star, the scene controller built for each sailor, the bar
 * and prison sailor lists parsed from server JSON, and the player's sailor rank. Init must run
 * before CalSailorExp or IsSailorUpgrade can find any table. Recruit, employ, fire and expel
 * change the ship and cabin models and then create, rebuild or destroy the sailor's
 * SailorController. Clear empties the cached collections and resets the rank fields, and
 * CreateModel builds controllers for the current ship's sailors.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using MiniJson;

public class SailorManager : RootManager 
{
    /// <summary>
    /// Level rows keyed by star. Each list keeps the order in which rows were added, and the level
    /// lookups scan it as if ascending by required exp.
    /// </summary>
    private Dictionary<int, List<SailorLevelInfo>> sailorLevelConfig_ = new Dictionary<int,List<SailorLevelInfo>>();
    /// <summary>
    /// Maps a sailor to its scene controller. BuildSailorController writes the entries, and the
    /// refresh and remove paths delete them. Keys are matched with SailorInfo's Equals and
    /// GetHashCode.
    /// </summary>
    private Dictionary<SailorInfo, SailorController> sailorObjectMap_ = new Dictionary<SailorInfo, SailorController>();
    /// <summary>
    /// Null after Clear and after an empty bar reply.
    /// </summary>
    private SailorInfo[] barSailors_;
    private List<SailorInfo> prisonSailors_ = new List<SailorInfo>();



    /*============ rank data ============*/
    protected int sailorRank_;
    protected int sailorCount_;
    protected JsonValue sailorRanks_;
    /// <summary>
    /// Game time of the last LoadSailorRank, or 0 after Clear. At 0, IsRequireRefreshRank is true
    /// as soon as the current time exceeds the refresh interval.
    /// </summary>
    protected long lastFetchRankTime_;
    /*============ rank data ============*/
    
    private UserEntity playerEntity_;

    private static string SAILOR_PREFAB_PATH = "Character/Sailor";
    private static SailorManager instance_;
    private static string SAILOR_LEVEL_CONFIG_FILE = "GameConfigSailor";
    private static string CONFIG_JSON_ROOT = "root";

    /// <summary>
    /// Created on first call and not tied to any scene.
    /// </summary>
    public static SailorManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new SailorManager();
        }
        return instance_;
    }

    public override void Clear()
    {
        sailorLevelConfig_.Clear();
        sailorObjectMap_.Clear();
        barSailors_ = null;
        prisonSailors_.Clear();

        lastFetchRankTime_ = 0;
        sailorRanks_ = null;
        sailorCount_ = 0;
        sailorRank_ = 0;
    }

    public SailorController GetSailorObject(SailorInfo sailor)
    {
        // The dictionary indexer throws KeyNotFoundException when the sailor has no entry.
        return sailorObjectMap_[sailor];
    }

    public override void Init()
    {
        // The config's root must be an array of level entries; each one is filed under its star.
        JsonValue json = HTUtility.LoadJsonConfig(SAILOR_LEVEL_CONFIG_FILE);
        JsonValue confJson = json.Get(CONFIG_JSON_ROOT);
        
        for (int i = 0; i < confJson.GetLength(); i++) {
            SailorLevelInfo sailor = new SailorLevelInfo();
            sailor.Init(confJson.Get(i));
            AddSailorLevelConfig(sailor);
        }
    }

    public void LoadSailorRank(JsonValue json) {
        sailorRank_ = json.Get("rank").GetInt();
        sailorCount_ = json.Get("bossSailorCount").GetInt();
        sailorRanks_ = json.Get( "players" );
        lastFetchRankTime_ = GameManager.GetInstance().GetCurrentTime();

    }

    public bool IsRequireRefreshRank() {
        // Example: with a refresh interval of 60 and the last fetch at 100, a refresh is needed
        // once the current time passes 160.
        return (GameManager.GetInstance().GetCurrentTime()-lastFetchRankTime_) > GlobalConfigManager.RefreshTimeOfSailorRank;
    }
    

    public void CreateModel()
    {
        CreateModel(PlayerInfo.GetInstance());
    }

    /// <summary>
    /// Remembers the entity and builds a controller for each sailor on its current ship.
    /// </summary>
    public void CreateModel(UserEntity playerEntity)
    {
        playerEntity_ = playerEntity;
        ShipInfo ship = playerEntity_.GetCurShip();
        foreach (SailorInfo sailor in ship.GetSailors())
        {
            CreateSailor(sailor);
        }
    }

    public void ReleaseModel(){
        // Removes the map entries only; this method does not destroy the controllers' GameObjects.
        sailorObjectMap_.Clear();
    }


    public void AddSailorLevelConfig(SailorLevelInfo sailorLevel)
    {
        List<SailorLevelInfo> sailorLevels;
        // The star's list is created on first use, so rows for one star collect in the order they
        // are added.
        if (!sailorLevelConfig_.TryGetValue(sailorLevel.GetStar(), out sailorLevels))
        {
            sailorLevels = new List<SailorLevelInfo>();
            sailorLevelConfig_.Add(sailorLevel.GetStar(), sailorLevels);
        }
        sailorLevels.Add(sailorLevel);
    }

    /// <summary>
    /// Walks the star's rows in order. The last row whose exp the sailor has reached becomes the
    /// current level, and the scan stops at the first row above it. Example: with rows at 0, 100
    /// and 250, a sailor with 120 exp gets the 100 row's level and stats, with prev exp 100 and
    /// next exp 250. If no row is above, the last row applies, next exp is 0 and the sailor is
    /// marked max level. A star with no table leaves the sailor unchanged.
    /// </summary>
    public void CalSailorExp(SailorInfo sailor)
    {
        List<SailorLevelInfo> sailorLevels;
        SailorLevelInfo curSailorLeveInfo = null;
        SailorLevelInfo nextSailorLeveInfo = null;
        if (sailorLevelConfig_.TryGetValue(sailor.GetStar(), out sailorLevels))
        {

            foreach (SailorLevelInfo sailorLevel in sailorLevels)
            {
                if (sailor.GetExp() < sailorLevel.GetExp())
                {
                    nextSailorLeveInfo = sailorLevel;
                    break;
                }
                curSailorLeveInfo = sailorLevel;
            }
            if (nextSailorLeveInfo != null)
            {
                sailor.SetLevel(curSailorLeveInfo.GetLevel());
                sailor.SetPrevExp(curSailorLeveInfo.GetExp());
                sailor.SetNextExp(nextSailorLeveInfo.GetExp());
                sailor.SetMilitary(curSailorLeveInfo.GetMilitary());
                sailor.SetBusiness(curSailorLeveInfo.GetBusiness());
                sailor.SetTrainMaxCount(curSailorLeveInfo.GetTrainMaxCount());


            }
            else
            {
                sailor.SetLevel(curSailorLeveInfo.GetLevel());
                sailor.SetNextExp(0);
                sailor.SetIsMaxLevel(true);
                sailor.SetMilitary(curSailorLeveInfo.GetMilitary());
                sailor.SetBusiness(curSailorLeveInfo.GetBusiness());
                sailor.SetTrainMaxCount(curSailorLeveInfo.GetTrainMaxCount());
            }
        }
    }

    /// <summary>
    /// Runs the same scan as CalSailorExp on the current exp plus the gain. Returns true only when
    /// the reached row's level is higher than the sailor's stored level, and false when the star
    /// has no table. Example: with rows at 0, 100 and 250, a sailor at 90 exp gaining 20 reaches
    /// 110, so the 100 row is compared.
    /// </summary>
    public bool IsSailorUpgrade(SailorInfo sailor, int exp)
    {
        bool is_level_up = false;
        List<SailorLevelInfo> sailorLevels;
        SailorLevelInfo curSailorLeveInfo = null;
        SailorLevelInfo nextSailorLeveInfo = null;
        if (sailorLevelConfig_.TryGetValue(sailor.GetStar(), out sailorLevels))
        {

            foreach (SailorLevelInfo sailorLevel in sailorLevels)
            {
                if (sailor.GetExp() + exp < sailorLevel.GetExp())
                {
                    nextSailorLeveInfo = sailorLevel;
                    break;
                }
                curSailorLeveInfo = sailorLevel;
            }

            Debug.Log("Next Level:" + curSailorLeveInfo.GetLevel());
            if (curSailorLeveInfo != null && curSailorLeveInfo.GetLevel() > sailor.GetLevel())
            {
                is_level_up = true;
            }
        }
        return is_level_up;
    }

    /// <summary>
    /// Returns null and leaves the map alone while the cabin scene is not loaded. Otherwise any
    /// existing controller object is destroyed and its entry removed, then a new controller is
    /// built from the sailor's current data.
    /// </summary>
    public SailorController RefreshSailorView(SailorInfo sailor)
   {
       if(!CabinManager.GetInstance().IsLoaded()){
           return null;
       }
        Debug.Log("refresh the sailor view");
        if (sailorObjectMap_.ContainsKey(sailor))
        {

            SailorController sailorCtrl = sailorObjectMap_[sailor];
            GameObject sailorObj = null;
            // Unity's overloaded == reports a destroyed component as null, so an entry whose
            // object is gone is just replaced.
            if (sailorCtrl == null)
            {
                sailorObjectMap_.Remove(sailor);
                return  CreateSailor(sailor);
            }
            sailorObj = sailorCtrl.gameObject;
            sailorObjectMap_.Remove(sailor);
            GameObject.Destroy(sailorObj);
            Debug.Log("try to destry the sailor controller");
            return CreateSailor(sailor);
        }
        else
        {
            return CreateSailor(sailor);
        }
    }

    //因为员工和实际对象是分开存储的，所以移除员工是需要移除相应的对象
    public void RemoveSailorObject(SailorInfo sailor)
    {
        if (!sailorObjectMap_.ContainsKey(sailor))
        {
            return;
        }
        Debug.Log("remove sailor "+sailor.GetIcon());
        SailorController sailorCtrl = sailorObjectMap_[sailor];
        if (sailorCtrl != null)
        {
            sailorObjectMap_.Remove(sailor);
            GameObject.Destroy(sailorCtrl.gameObject);
        }
    }

    /// <summary>
    /// Adds the sailor to the current ship and, through FoundHome, to cabin 0 with a new
    /// controller. It then plays the employ sound and reports the controller count to the recipe
    /// task system. Always returns true.
    /// </summary>
    public bool RecruitSailor(SailorInfo sailor)
    {
        PlayerInfo player = PlayerInfo.GetInstance();
        player.GetCurShip().AddSailor(sailor);
        Debug.Log("recruit the sailors id:" + sailor.GetID() + " name:" + sailor.GetLocalName());
        ShipInfo shipInfo = PlayerInfo.GetInstance().GetCurShip();
       
        CabinInfo cabin = shipInfo.GetCabin(0);
        FoundHome(sailor, cabin);

        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Employ);
        // The count is the number of map entries, taken after FoundHome has registered this
        // sailor.
        RecipeTaskManager.GetInstance().UpdateTask((int)TaskIndex.COUNT, sailorObjectMap_.Count);

        return true;
        
    }
    /// <summary>
    /// Links sailor and cabin in both directions, then rebuilds the view. That rebuild returns null
    /// without building anything if the cabin scene is not loaded. Always returns true.
    /// </summary>
    public bool EmploySailor(SailorInfo sailor, CabinInfo cabin)
    {
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Employ);
        PlayerInfo player = PlayerInfo.GetInstance();
        sailor.SetWorkCabin(cabin);
        cabin.AddSailor(sailor);
        RefreshSailorView(sailor);
        return true;
    }

    /// <summary>
    /// Unlike RefreshSailorView, creates a controller without checking for an existing one or for a
    /// loaded cabin scene.
    /// </summary>
    public void FoundHome(SailorInfo sailor,CabinInfo cabin)
    {
        cabin.AddSailor(sailor);
        CreateSailor(sailor);
    }

	//解雇某个指定的船员
    public void FireSailor(SailorInfo sailor)
    {
        // Only a working sailor is changed; any other sailor is just logged as an error.
        if (sailor.IsWorking())
        {
			CabinInfo se = sailor.GetWorkCabin();
            sailor.GetWorkCabin().RemoveSailor(sailor);
            // The work-cabin link is cleared on both sides before the view is rebuilt, so the new
            // controller is built from a sailor with no work cabin.
            sailor.SetWorkCabin(null);
            RefreshSailorView(sailor);
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Fire);
        }
        else
        {
            Debug.LogError("this sailor are capable to find a sailor"+sailor);
        }

    }

    /// <summary>
    /// Looks up each id in the cabin on the current ship and fires that sailor.
    /// </summary>
    public void FireAllSailors(CabinInfo cabin)
    {
        long[] sailorIds = cabin.GetSailors();
        PlayerInfo playerInfo = PlayerInfo.GetInstance();
        foreach (long sailorId in sailorIds)
        {
           SailorInfo sailor = playerInfo.GetCurShip().GetSailor(sailorId);
            FireSailor(sailor);
        }
    }
    //遣返船员
    public void ExpelSailor(SailorInfo sailor)
    {
        PlayerInfo player = PlayerInfo.GetInstance();
        // A sailor that is not on the current ship is logged and left as it is.
        if (!player.GetCurShip().IsSailorIn(sailor.GetID()))
        {
            Debug.LogError("could not find the sailor "+sailor);
            return;
        }
        // Removes the sailor from the living cabin, then from its work cabin if it has one, then
        // from the ship, and finally destroys its scene object.
        CabinManager.GetInstance().GetLivingCabin().RemoveSailor(sailor);
        if (sailor.IsWorking())
        {
            CabinInfo cabin = sailor.GetWorkCabin();
            sailor.GetWorkCabin().RemoveSailor(sailor);
        }
        player.GetCurShip().RemoveSailor(sailor);
        RemoveSailorObject(sailor);
    }

    /// <summary>
    /// Instantiates the shared sailor prefab and adds the model for the sailor's icon as a child
    /// named sailor, at three times the model's scale and at local zero. It then attaches and
    /// registers a SailorController. Unknown icons get SailorModelFactory's first model.
    /// </summary>
    private SailorController CreateSailor (SailorInfo sailor)
    {

        GameObject sailor_obj = GameObject.Instantiate(Resources.Load(SAILOR_PREFAB_PATH) as GameObject) as GameObject;

        sailor_obj.transform.localScale = new Vector3(1, 1, 1);

        GameObject sailorModel = SailorModelFactory.GetInstance().GetSailorModel(sailor.GetIcon());
        Debug.Log((sailorModel == null) + " sailor icon is " + sailor.GetIcon());
        GameObject sailorModelObject = GameObject.Instantiate(sailorModel) as GameObject;
        sailorModelObject.transform.parent = sailor_obj.transform;
        sailorModelObject.name = "sailor";
        Vector3 scale = sailorModelObject.transform.localScale;
        sailorModelObject.transform.localScale = new Vector3(scale.x * 3, scale.y * 3, scale.z * 3);
        sailorModelObject.transform.localPosition = new Vector3(0, 0, 0);
        SailorController sailorCtrl = BuildSailorController(sailor, sailor_obj);
        if (sailorCtrl == null)
        {
            GameObject.Destroy(sailor_obj);
            return null;
        }

        return sailorCtrl;
    }

    private SailorController BuildSailorController(SailorInfo sailor, GameObject characterObject)
    {
        SailorController sailorCtrl = null;
        sailorCtrl = characterObject.AddComponent<SailorController>();
        sailorCtrl.Init(sailor);
        sailorObjectMap_[sailor] = sailorCtrl;
        return sailorCtrl;
    }

    /// <summary>
    /// An empty array stores null, not an empty array, so GetBarSailors can return null.
    /// </summary>
    public void SetBarSailors(JsonValue jsonData)
    {
        if (jsonData.GetLength() > 0)
        {
            barSailors_ = ParseSailors(jsonData);
        }
        else
        {
            barSailors_ = null;
        }
    }

    public SailorInfo[] GetBarSailors()
    {
        return barSailors_;

    }
    /// <summary>
    /// True when any non-null bar sailor has 4 or more stars; false when the bar list is null.
    /// </summary>
    public bool DoBarHasHightStarSailor() {
        bool ret = false;
		if(barSailors_ != null){
			for(int i = 0; i < barSailors_.Length; i++){
				if(barSailors_[i] != null){
					if(barSailors_[i].GetStar() >= 4){
						ret = true;
						break;
					}
				}
			}
		}
        return ret;
    }
    
    public void SetPrisonSailors(JsonValue jsonData)
    {
        // A null payload keeps the current prison list. Otherwise the list is replaced and sorted
        // with SailorInfo's default comparison.
        if(jsonData.IsNull()){
            return;
        }
        prisonSailors_.Clear();

        for (int i = 0; i < jsonData.GetLength(); i++)
        {
            SailorInfo sailor = ParseSailor(jsonData.Get(i));
            prisonSailors_.Add(sailor);
        }
        prisonSailors_.Sort();
    }
    /// <summary>
    /// Parses the array into a new list on each call. Unlike SetPrisonSailors, it stores nothing
    /// and does not sort.
    /// </summary>
    public List<SailorInfo> GetRewardSailors(JsonValue jsonData)
    {
        List<SailorInfo> prisonSailors = new List<SailorInfo>();

        for (int i = 0; i < jsonData.GetLength(); i++)
        {
            SailorInfo sailor = ParseSailor(jsonData.Get(i));
            prisonSailors.Add(sailor);
        }
        return prisonSailors;
    }
    

    private SailorInfo ParseSailor(JsonValue jsonData)
    {
        SailorInfo sailor = new SailorInfo();
       
        
        sailor.Init(jsonData);
        return sailor;
    }

    private SailorInfo[] ParseSailors(JsonValue jsonData)
    {
        // The array is sized to the JSON length, and the loop fills every slot.
        SailorInfo[] sailors = new SailorInfo[jsonData.GetLength()];

        for (int i = 0; i < jsonData.GetLength(); i++)
        {
            SailorInfo sailor = new SailorInfo();
            sailor.Init(jsonData.Get(i));
            sailors[i] = sailor;
        }

        return sailors;
    }

    public List<SailorInfo> GetPrisonSailors(){
        return prisonSailors_;
    }
    public void RemovePrisonSailor(SailorInfo sailor) {
        prisonSailors_.Remove(sailor);
    }

    /// <summary>
    /// Keeps only prison sailors with 4 or more stars. This is the same threshold used by the expel
    /// confirmation and the bar check.
    /// </summary>
    public void RemoveLowStarSailors() {

        prisonSailors_.RemoveAll(delegate(SailorInfo sailor) {
            return sailor.GetStar() <= 3;
        });
    }

    public int GetSailorRank() {
        return sailorRank_;
    }

    public string GetSailorRankStr() {

        // A rank of 0 or below gets the no-rank text; otherwise the rank number fills the
        // localized template.
        if (sailorRank_ <= 0) {
            return LanguageManager.GetInstance().GetText("dialog_sailor_no_rank");
        }

        string content = LanguageManager.GetInstance().GetText("dialog_my_sailor_rank");
        return string.Format(content, sailorRank_.ToString() );
    }

    public int GetSailorCount() {
        return sailorCount_;
    }

    public JsonValue GetSailorRanksJson() {
        return sailorRanks_;
    }
}
