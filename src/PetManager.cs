/*
 * Keeps the client-side pet state: static pet, level and skill tables read from JSON config, plus
 * the player's pets cached from the server keyed by instance ID. Each player action (upgrade,
 * hatch, free, feed, refresh or learn a skill, fight or rest, add a skill slot) is sent as a
 * socket command. The send step stores what the reply handler will need in a pending field, so
 * requests of one kind are matched to replies by that field. Success handlers patch the cache,
 * update recipe tasks or currency, then broadcast an event named after the command. Refreshing a
 * skill must come before learning it, because learning sends the skill and property that the
 * refresh reply stored.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;
using static SystemDelegate;

public class PetManager : MonoBehaviour
{
    public const string EVENT_DELAY_REFRESH_PET_EGG = "event_delay_refresh_pet_egg";

    private const string petConfigPath = "GameConfigPet";
    private const string petLvConfigPath = "GameConfigPetLevel";
    private const string petSkillConfigPath = "GameConfigPetSkill";

    /// <summary>
    /// Matched against PetSkillConfig.SkillIconID in GetAddBattleInfo to pick which BattleInfo
    /// field a skill adds to.
    /// </summary>
    private const int ATTACK_KEY = 101;         //攻击力增加(物理/法术)
    private const int ARMOR_KEY = 102;          //护甲
    private const int HP_KEY = 103;             //生命
    private const int CRIT_KEY = 105;           //致命
    private const int TENACITY_KEY = 106;       //坚韧
    private const int DODGE_KEY = 107;          //躲闪
    private const int HIT_KEY = 108;            //命中

    /// <summary>
    /// Assigned in Awake, so Instance returns null until this component has woken.
    /// </summary>
    private static PetManager instance;
    public static PetManager Instance { get { return instance; } }

    /// <summary>
    /// Set by PullRefreshPetSkillInfo and read later by OnPullLearnPetSkillInfoSuccess to find
    /// which pet receives the learned skill.
    /// </summary>
    private string curRefreshPetID = null;      //上一次刷新技能的宠物id
    /// <summary>
    /// Holds the food kind of the pending feed request so the success handler knows which knapsack
    /// item to decrement and which exp amount to show; reset to 0 after a handled reply.
    /// </summary>
    private int curFeedType = 0;                //上一次喂养宠物的食物类型
    /// <summary>
    /// 0 means rest and any other value means fight, as OnPullFightPetInfoSuccess reads it.
    /// </summary>
    private int curFightStatus = 0;             //战斗 还是默认

    private Dictionary<string, string> petEnvironment = new Dictionary<string, string>();          //所属环境；
    private Dictionary<int, string> petTypeDesc = new Dictionary<int, string>();                    //类型;
    private Dictionary<int, PetConfig> petConfigTable = new Dictionary<int, PetConfig>();           //宠物配置表；
    private List<PetLvConfig> petLvConfigTable = new List<PetLvConfig>();                           //宠物升级配置表;
    private Dictionary<int, PetSkillConfig> petSkillConfigTable = new Dictionary<int, PetSkillConfig>();    //宠物技能配置表;

    /// <summary>
    /// -1 means no pending slot or skill; learn success checks the slot against -1 and resets the
    /// skill and property back to -1.
    /// </summary>
    private int curRefreshSkillSlot = -1;       //刷新获得的目标技能所在孔;
    private int curRefreshSkillID = -1;         //刷新获得的目标技能;
    private int curRefreshSkillProp = -1;        //刷新获得的目标技能加成属性;

    /// <summary>
    /// Keyed by the pet instance ID (PetInfo.ID), not by the config PetID, so two pets of the same
    /// kind are separate entries.
    /// </summary>
    private Dictionary<string, PetInfo> petsCache = new Dictionary<string, PetInfo>();
    private Dictionary<int, int> petFoods = new Dictionary<int, int>();     //宠物食物

    /// <summary>
    /// Non-empty while a free request is in flight; it blocks a repeat request for the same pet and
    /// tells the reply handler which pet to remove.
    /// </summary>
    private string curFreePetID = string.Empty;

    /// <summary>
    /// Pet ID and target status of the last fight request, read by the reply handler because the
    /// reply itself is not parsed.
    /// </summary>
    private string curFighterID = string.Empty;

    /// <summary>
    /// Pet whose slot request is pending; the reply's new skill is appended to this pet.
    /// </summary>
    private string curAddedSkillPet = string.Empty;

    #region public member properties;
    public Dictionary<string, string> PetEnvironment { get { return petEnvironment; } }
    public Dictionary<int, string> PetTypeDesc { get { return petTypeDesc; } }
    public Dictionary<int, PetConfig> PetConfigTable { get { return petConfigTable; } }
    public List<PetLvConfig> PetLvConfigTable { get { return petLvConfigTable; } }
    public Dictionary<int, PetSkillConfig> PetSkillConfigTable { get { return petSkillConfigTable; } }
    public string CurRefreshPetID { get { return curRefreshPetID; } set { curRefreshPetID = value; } }
    public int CurRefreshSkillSlot { get { return curRefreshSkillSlot; } set { curRefreshSkillSlot = value; } }
    public int CurRefreshSkillID { get { return curRefreshSkillID; } set { curRefreshSkillID = value; } }
    public int CurRefreshSkillProp { get { return curRefreshSkillProp; } set { curRefreshSkillProp = value; } }
    public Dictionary<string, PetInfo> PetsCache { get { return petsCache; } }
    public Dictionary<int, int> PetFoods { get { return petFoods;} }
    #endregion

    /// <summary>
    /// Sets the singleton before Init so other components can reach the manager from their own
    /// Start.
    /// </summary>
    void Awake()
    {
        instance = this;
        Init();
    }

    /// <summary>
    /// Uses Dictionary.Add, which throws on an existing key, so this runs once per instance; Clear
    /// leaves these two tables alone, so a reset does not need Init again.
    /// </summary>
    public void Init() 
    {
        PetTypeDesc.Add(1, "pet_type_fly");
        PetTypeDesc.Add(2, "pet_type_climb");
        PetTypeDesc.Add(3, "pet_type_swim");

        PetEnvironment.Add("0", "pet_fight_in_sea");
        PetEnvironment.Add("1", "pet_fight_in_sea");
        PetEnvironment.Add("2", "pet_fight_in_land");
    }

    #region 网络模块
    /// <summary>
    /// Replaces the whole pet cache with the "pets" array; a null payload or a missing array
    /// returns early and keeps the old cache. Add throws if two pets share an ID.
    /// </summary>
    public void Load(MiniJson.JsonValue jsonData)
    {
        if (jsonData.IsNull())
        {
            return;
        }
        jsonData = jsonData.Get("pets");
        if (jsonData.IsNull())
        {
            return;
        }
        petsCache.Clear();
        PetInfo info = null;
        for (int i = 0; i < jsonData.GetLength(); i++)
        {
            info = new PetInfo(jsonData.Get(i));
            petsCache.Add(info.ID, info);
        }
    }
    #endregion

    /// <summary>
    /// Loads the three config tables; each loader clears its table first, so calling this again
    /// after Clear reloads cleanly.
    /// </summary>
    public void InitConfig()
    {
        LoadPetConfig();
        LoadPetLvConfig();
        LoadPetSkillConfig();
    }

    public void Clear()
    {
        petConfigTable.Clear();
        petLvConfigTable.Clear();
        petSkillConfigTable.Clear();
        petsCache.Clear();
        petFoods.Clear();
    }

    public void LoadPetConfig()
    {
        // Rows are stored with the indexer, so a later row with the same PetID overwrites an
        // earlier one instead of throwing.
        JsonValue jsondData = HTUtility.LoadJsonConfig(petConfigPath).Get("root");
        petConfigTable.Clear();
        for (int i = 0; i < jsondData.GetLength(); i++)
        {
            PetConfig config = new PetConfig(jsondData.Get(i));
            petConfigTable[config.PetID] = config;
        }
    }

    public void LoadPetLvConfig()
    {
        // Level rows go into a list in file order; lookups scan it linearly and take the first row
        // whose level and quality match.
        JsonValue jsondData = HTUtility.LoadJsonConfig(petLvConfigPath).Get("root");
        petLvConfigTable.Clear();
        for (int i = 0; i < jsondData.GetLength(); i++)
        {
            PetLvConfig config = new PetLvConfig(jsondData.Get(i));
            petLvConfigTable.Add(config);
        }
    }

    public void LoadPetSkillConfig()
    {
        JsonValue jsondData = HTUtility.LoadJsonConfig(petSkillConfigPath).Get("root");
        petSkillConfigTable.Clear();
        for (int i = 0; i < jsondData.GetLength(); i++)
        {
            PetSkillConfig config = new PetSkillConfig(jsondData.Get(i));
            petSkillConfigTable[config.SkillID] = config;
        }
    }

    /// <summary>
    /// Builds a new list of cached pets flagged IsFight, in dictionary enumeration order; an empty
    /// cache yields an empty list.
    /// </summary>
    public List<PetInfo> GetPetFighters()
    {
        List<PetInfo> fighters = new List<PetInfo>();

        foreach (KeyValuePair<string, PetInfo> pairs in petsCache)
        {
            if (pairs.Value.IsFight)
            {
                fighters.Add(pairs.Value);
            }
        }

        return fighters;
    }

    /// <summary>
    /// Collects the model ID of each fighting pet; a pet whose PetID has no config row is skipped,
    /// so the result can be shorter than GetPetFighters.
    /// </summary>
    public List<int> GetPetFightersModels()
    {
        List<int> models = new List<int>();

        foreach (KeyValuePair<string, PetInfo> pairs in petsCache)
        {
            if (pairs.Value.IsFight)
            {
                if (petConfigTable.ContainsKey(pairs.Value.PetID))
                {
                    PetConfig config = petConfigTable[pairs.Value.PetID];

                    int modelId = config.PetModelID;
                    models.Add(modelId);
                }
            }
        }
        return models;
    }

    /// <summary>
    /// Returns the first level row with this exact level and quality, or null when none matches.
    /// </summary>
    public PetLvConfig GetLvConfig(int lv, int quality)
    {
        foreach (PetLvConfig config in PetLvConfigTable)
        {
            if (config.Lv == lv && config.Quality == quality)
            {
                return config;
            }
        }
        return null;
    }

    #region 宠物升级

    /// <summary>
    /// Checks locally that the pet has enough exp for the next level before asking the server, so
    /// an obvious shortfall shows a tip without a round trip.
    /// </summary>
    public void PullUpgradePetInfo(string id)
    {

        PetInfo petInfo = petsCache[id];
        if (petInfo == null)
        {
            return;
        }

        // Targets the next level but caps at 10: Lv 4 checks the row for level 5, while Lv 10
        // checks level 10 again.
        int lv = (petInfo.Lv + 1) > 10 ? petInfo.Lv : (petInfo.Lv + 1);

        PetLvConfig needCfg = GetLvConfig( lv, petConfigTable[petInfo.PetID].Quality);
        // If no level row matches, the exp check is skipped and the request is sent anyway,
        // leaving the decision to the server.
        if (needCfg != null)
        {
            // Example: CurExp 80 and UpgradeLvLimit 100 gives -20, so the tip is shown and nothing
            // is sent.
            if (petInfo.CurExp - needCfg.UpgradeLvLimit < 0)
            {
                Debug.Log(petInfo.CurExp + "//" + needCfg.UpgradeLvLimit);
                WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_skill_no_enough_exp.ToString()));
                return;
            }
        }

        SocketNetCommand command = new SocketNetCommand(this, CommandNumber.pet_upgrade, new CSharpCallbackFun(OnPullUpgradePetInfoSuccess), new CSharpCallbackFun(OnPullUpgradePetInfoFail));

        command.AddField("petId", id);
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    ///  2.2 
    /// </summary>
    /// <param name="jsonData"></param>
    private void OnPullUpgradePetInfoSuccess(MiniJson.JsonValue jsonData)
    {
        Debug.Log("2.2 OnPullUpgradePetInfoSuccess");

        // The reply carries the pet's new exp and level, which replace the cached values rather
        // than being computed locally.
        string id = jsonData.Get("id").GetString();
        PetInfo info = null;
        if (petsCache.TryGetValue(id,out info))
        {
            info.CurExp = jsonData.Get("exp").GetInt();
            info.Lv = jsonData.Get("level").GetInt();

            // Reports the new level to the PetLvMax recipe task.
            RecipeTaskManager.GetInstance().UpdateTask(RecipeTaskType.PetLvMax, info.Lv);
        }
        // Broadcast even when the ID is not cached, so listeners refresh on every success.
        EventNotificationCenter.GetInstance().Broadcast(CommandNumber.pet_upgrade.ToString());
    }

    private void OnPullUpgradePetInfoFail(MiniJson.JsonValue jsonData)
    {
        Debug.Log("2.2 OnPullUpgradePetInfoFail");

        int statusCode = NetUtility.GetStatusCode(jsonData);

        // 3101 is the only status given a tip here (not enough exp); other failures are only
        // logged.
        if (statusCode == 3101)
        {
            //宠物经验不足;
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_skill_no_enough_exp.ToString()));
        }
    }
    #endregion

    //宠物孵化
    public void PullHatchPetInfo(int type)
    {

        // Nothing is stored before sending; the reply lists the hatched pets, so no pending field
        // is needed.
        SocketNetCommand command = new SocketNetCommand(this, CommandNumber.pet_hatch, new CSharpCallbackFun(OnPullHatchPetInfoSuccess), new CSharpCallbackFun(OnPullHatchPetInfoFail));
        command.AddField("type", type);
        SocketManager.GetInstance().Send(command);

    }

    /// <summary>
    ///  2.3 
    /// </summary>
    /// <param name="jsonData"></param>
    private void OnPullHatchPetInfoSuccess(MiniJson.JsonValue jsonData)
    {
        //成功
        Debug.Log("2.3 OnPullHatchPetInfoSuccess");

        JsonValue petArray = jsonData.Get("pets");

        string newHatchPetID = string.Empty;
        // Each hatched pet is added to the cache, and task 15 gains the pet's quality;
        // newHatchPetID ends up as the last pet in the array.
        if (!petArray.IsNull())
        {
            PetInfo info = null;
            for (int i = 0; i < petArray.GetLength(); i++)
            {
                info = new PetInfo(petArray.Get(i));
                petsCache.Add(info.ID, info);
                newHatchPetID = info.ID;

                PetConfig cfg = null;
                if (petConfigTable.TryGetValue(info.PetID, out cfg))
                {
                    RecipeTaskManager.GetInstance().UpdateTaskAdd(15, cfg.Quality);
                }
            }
        }
        // Currency is applied only when at least one pet was hatched.
        if (!string.IsNullOrEmpty(newHatchPetID))
        {
            NetUtility.ProcessCurrency(jsonData, true);
        }
        // Listeners get the last new pet ID (empty if none) plus the raw reply.
        EventNotificationCenter.GetInstance().Broadcast<string, JsonValue>(CommandNumber.pet_hatch.ToString(), newHatchPetID, jsonData);
    }

    private void OnPullHatchPetInfoFail(MiniJson.JsonValue jsonData)
    {
        Debug.Log("2.3 OnPullHatchPetInfoFail");

        int statusCode = NetUtility.GetStatusCode(jsonData);

        // 3014 is the only status given a tip here (pet storage full); other failures are only
        // logged.
        if (statusCode == 3014)
        {
            //背包已满; 拿到错误代码;
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageManager.GetInstance().GetText(LanguagePetKey.dialog_has_max_pet.ToString())));
        }
    }

    /// <summary>
    /// 释放宠物;
    /// </summary>
    /// <param name="id"></param>
    public void PullFreePetInfo(string id)
    {
        // A second free request for a pet already being freed returns at once; a request for a
        // different pet replaces the pending ID.
        if (!string.IsNullOrEmpty(curFreePetID))
        {
            if (curFreePetID == id)
            {
                return;
            }
        }

        SocketNetCommand command = new SocketNetCommand(this, CommandNumber.pet_free, new CSharpCallbackFun(OnPullFreePetInfoSuccess), new CSharpCallbackFun(OnPullFreePetInfoFail));
        command.AddField("petId", id);
        curFreePetID = id;
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// 2.4 
    /// </summary>
    /// <param name="jsonData"></param>
    private void OnPullFreePetInfoSuccess(MiniJson.JsonValue jsonData)
    {
        Debug.Log("2.4 OnPullFreePetInfoSuccess");

        // The reply is not read for a pet ID; the pet removed is the one recorded in curFreePetID
        // when the request was sent.
        NetUtility.ProcessCurrency(jsonData, true);

        PetInfo info = null;
        // Subtracts the pet's quality from task 15, undoing what hatching added, and must run
        // before the pet is removed from the cache.
        if (petsCache.TryGetValue(curFreePetID, out info))
        {
            PetConfig cfg = null;
            if (petConfigTable.TryGetValue(info.PetID, out cfg))
            {
                RecipeTaskManager.GetInstance().UpdateTaskAdd(15, -cfg.Quality);
            }
        }

        if (!string.IsNullOrEmpty(curFreePetID))
        {
            if (petsCache.ContainsKey(curFreePetID))
            {
                petsCache.Remove(curFreePetID);
            }
        }

        EventNotificationCenter.GetInstance().Broadcast<string>(CommandNumber.pet_free.ToString(), curFreePetID);

        // Cleared after the broadcast so listeners can still match the freed ID, and the next free
        // request is allowed.
        curFreePetID = string.Empty;
    }

    private void OnPullFreePetInfoFail(MiniJson.JsonValue jsonData)
    {
        Debug.Log("2.4 OnPullFreePetInfoFail");

        // Cleared on failure too, so the same pet can be freed again.
        curFreePetID = string.Empty;
    }

    /// <summary>
    /// type:宠物食物类型 2101;2102;2103;
    /// </summary>
    /// <param name="id"></param>
    /// <param name="foodType"></param>
    public void PullFeedPetInfo(string id, int foodType)
    {
        KnapsackItem item = null;
        // Maps the food kind to its knapsack item: Kind_PetFood1 to PetFood, Kind_PetFood2 to
        // PetGemFood, Kind_PetFood3 to PetAdvancedFood; any other kind leaves item null.
        if(foodType == HTBaseConstant.Kind_PetFood1)
        {
            item = KnapsackManager.GetInstance().Get(KnapsackType.PetFood);
        }
        else if(foodType == HTBaseConstant.Kind_PetFood2)
        {
            item = KnapsackManager.GetInstance().Get(KnapsackType.PetGemFood);
        }
        else if(foodType == HTBaseConstant.Kind_PetFood3)
        {
            item = KnapsackManager.GetInstance().Get(KnapsackType.PetAdvancedFood);
        }

        // A missing item or a count of zero shows the lack-of-food tip and sends nothing.
        if (item == null || item.GetNum() == 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageManager.GetInstance().GetText(LanguagePetKey.dialog_lack_food.ToString())));
            return;
        }

        SocketNetCommand command = new SocketNetCommand(this, CommandNumber.pet_feed, new CSharpCallbackFun(OnPullFeedPetInfoSuccess), new CSharpCallbackFun(OnPullFeedPetInfoFail));

        command.AddField("petId", id);
        command.AddField("type", foodType);
        // Stored so the reply handler can decrement the same food kind that was sent.
        curFeedType = foodType;
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// 2.5 
    /// </summary>
    /// <param name="jsonData"></param>
    private void OnPullFeedPetInfoSuccess(MiniJson.JsonValue jsonData)
    {
        Debug.Log("2.5 OnPullFeedPetInfoSuccess");

        // The reply gives the pet's new total exp, which replaces the cached value; the food count
        // is decremented only after the server confirms.
        string id = jsonData.Get("id").GetString();

        if (string.IsNullOrEmpty(id))
        {
            return;
        }
        PetInfo info = null;
        if (petsCache.TryGetValue(id, out info))
        {
            info.CurExp = jsonData.Get("exp").GetInt();
            string tip = string.Empty;
            // Each food kind uses the matching ExpOfPetFood index (0, 1, 2) for the gain shown in
            // the tip; the tip shows the configured amount, not the difference between old and new
            // exp.
            if (curFeedType == HTBaseConstant.Kind_PetFood1)
            {
                KnapsackItem knapsackItem1 = KnapsackManager.GetInstance().Get(KnapsackType.PetFood);
                tip = string.Format(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_exp_added.ToString()), GlobalConfigManager.ExpOfPetFood[0]);
                knapsackItem1.DecNum(1);
            }
            else if (curFeedType == HTBaseConstant.Kind_PetFood2)
            {
                KnapsackItem knapsackItem2 = KnapsackManager.GetInstance().Get(KnapsackType.PetGemFood);
                tip = string.Format(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_exp_added.ToString()), GlobalConfigManager.ExpOfPetFood[1]);
                knapsackItem2.DecNum(1);
            }
            else if (curFeedType == HTBaseConstant.Kind_PetFood3)
            {
                tip = string.Format(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_exp_added.ToString()), GlobalConfigManager.ExpOfPetFood[2]);
                KnapsackItem knapsackItem3 = KnapsackManager.GetInstance().Get(KnapsackType.PetAdvancedFood);
                knapsackItem3.DecNum(1);
            }
            WeakTipController.Create(tip);
            // Reset only when the pet was found in the cache.
            curFeedType = 0;
        }
        EventNotificationCenter.GetInstance().Broadcast(CommandNumber.pet_feed.ToString());
    }

    private void OnPullFeedPetInfoFail(MiniJson.JsonValue jsonData)
    {
        Debug.Log("2.5 OnPullFeedPetInfoFail");
    }

    /// <summary>
    /// 刷新技能;id:宠物唯一id;skillSlot:技能孔id; skillID:技能id;
    /// </summary>
    /// <param name="id"></param>
    /// <param name="skillSlot"></param>
    /// <param name="skillID"></param>
    public void PullRefreshPetSkillInfo(string id, int skillSlot, int skillID)
    {
        // Only the pet and skill go to the server; the slot is kept locally for the later learn
        // step.
        SocketNetCommand command = new SocketNetCommand(this, CommandNumber.pet_refresh_skill, new CSharpCallbackFun(OnPullRefreshPetSkillInfoSuccess), new CSharpCallbackFun(OnPullRefreshPetSkillInfoFail));

        command.AddField("petId", id);
        command.AddField("skillId", skillID);

        curRefreshPetID = id;
        curRefreshSkillSlot = skillSlot;
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// 2.6
    /// </summary>
    /// <param name="jsonData"></param>
    private void OnPullRefreshPetSkillInfoSuccess(MiniJson.JsonValue jsonData)
    {
        Debug.Log("2.6 OnPullRefreshPetSkillInfoSuccess");

        string id = jsonData.Get("id").GetString();

        if (string.IsNullOrEmpty(id))
        {
            return;
        }
        PetInfo info = null;
        if (petsCache.TryGetValue(id, out info))
        {
            // The rolled skill and its bonus property are held here until PullLearnPetSkillInfo
            // sends them back to the server.
            curRefreshSkillID = jsonData.Get("skillId").GetInt();
            curRefreshSkillProp = jsonData.Get("battleProp").GetInt();

            // Exp is reduced locally by the configured refresh cost instead of being read from the
            // reply.
            info.CurExp -= GlobalConfigManager.ConsumeExpOfRefreshSkill;
        }
        EventNotificationCenter.GetInstance().Broadcast(CommandNumber.pet_refresh_skill.ToString());
    }

    private void OnPullRefreshPetSkillInfoFail(MiniJson.JsonValue jsonData)
    {
        Debug.Log("2.6 OnPullRefreshPetSkillInfoFail");
    }


    /// <summary>
    /// 学会技能
    /// </summary>
    public void PullLearnPetSkillInfo(string id, int skillSlot)
    {
        // Sends the skill and property from the last refresh reply, so it must follow a successful
        // refresh; with no refresh they are -1.
        SocketNetCommand command = new SocketNetCommand(this, CommandNumber.pet_learn_skill, new CSharpCallbackFun(OnPullLearnPetSkillInfoSuccess), new CSharpCallbackFun(OnPullLearnPetSkillInfoFail));

        command.AddField("petId", id);
        command.AddField("skillId", curRefreshSkillID);
        command.AddField("battleProp", curRefreshSkillProp);
        command.AddField("skillSeq", skillSlot);
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// 2.7 
    /// </summary>
    /// <param name="jsonData"></param>
    private void OnPullLearnPetSkillInfoSuccess(MiniJson.JsonValue jsonData)
    {
        Debug.Log("2.7 OnPullLearnPetSkillInfoSuccess");
        // The local update uses the pet and slot recorded by PullRefreshPetSkillInfo, not the
        // skillSlot passed to the learn request.
        if (!string.IsNullOrEmpty(curRefreshPetID))
        {
            PetInfo info = null;
            if (petsCache.TryGetValue(curRefreshPetID, out info))
            {
                if (curRefreshSkillSlot != -1)
                {
                    // Resetting to -1 after applying means a second learn without a new refresh
                    // sends -1 values.
                    info.RefreshSkill(curRefreshSkillSlot, curRefreshSkillID, curRefreshSkillProp);
                    //复位技能id;
                    curRefreshSkillID = -1;
                    curRefreshSkillProp = -1;
                }
            }
        }
        EventNotificationCenter.GetInstance().Broadcast(CommandNumber.pet_learn_skill.ToString());
    }

    private void OnPullLearnPetSkillInfoFail(MiniJson.JsonValue jsonData)
    {
        Debug.Log("2.7 OnPullLearnPetSkillInfoFail");
    }

    /// <summary>
    /// 出战/休息
    /// </summary>
    public void PullFightPetInfo(string id, int fight)
    {
        // fight is sent as given; 0 means rest, as the reply handler reads it.
        SocketNetCommand command = new SocketNetCommand(this, CommandNumber.pet_fight, new CSharpCallbackFun(OnPullFightPetInfoSuccess), new CSharpCallbackFun(OnPullFightPetInfoFail));

        command.AddField("petId", id);
        command.AddField("fight", fight);

        curFighterID = id;
        curFightStatus = fight;
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// 2.8 
    /// </summary>
    /// <param name="jsonData"></param>
    private void OnPullFightPetInfoSuccess(MiniJson.JsonValue jsonData)
    {
        Debug.Log("2.8 OnPullFightPetInfoSuccess");

        PetInfo info = null;
        bool status = false; 
        // status stays false when the pet is no longer cached, so listeners see false for an
        // unknown ID.
        if (petsCache.TryGetValue(curFighterID, out info))
        {
            if (curFightStatus == 0)
            {
                info.IsFight = false;
                status = false;
            }
            else
            {
                info.IsFight = true;
                status = true;
            }
        }
        EventNotificationCenter.GetInstance().Broadcast<string,bool>(CommandNumber.pet_fight.ToString(), curFighterID, status);
    }

    private void OnPullFightPetInfoFail(MiniJson.JsonValue jsonData)
    {
        Debug.Log("2.8 OnPullFightPetInfoFail");
    }

    /// <summary>
    ///  加孔
    /// </summary>
    public void PullAddSkillSlot(string id)
    {
        // Records which pet gets the new slot, since the reply is applied to that pet.
        SocketNetCommand command = new SocketNetCommand(this, CommandNumber.pet_add_skill_slot, new CSharpCallbackFun(OnPullAddSkillSlotSuccess), new CSharpCallbackFun(OnPullAddSkillSlotFail));
        command.AddField("petId", id);
        curAddedSkillPet = id;
        SocketManager.GetInstance().Send(command);
    }

    private void OnPullAddSkillSlotSuccess(JsonValue jsonData)
    {
        Debug.Log("OnPullAddSkillSlotSuccess ");
        // A null reply returns with no broadcast and leaves curAddedSkillPet unchanged.
        if (jsonData.IsNull())
        {
            return;
        }

        PetInfo info = null;
        if (petsCache.TryGetValue(curAddedSkillPet, out info))
        {
            // The reply describes the new slot (skillSeq) and the skill and property already in
            // it, which is appended to the pet's skill list.
            PetSkillInfo skillInfo = new PetSkillInfo();
            skillInfo.SkillSlotID = jsonData.Get("skillSeq").GetInt();
            skillInfo.SkillID = jsonData.Get("skillId").GetInt();
            skillInfo.PropNum = jsonData.Get("battleProp").GetInt();

            info.SkillList.Add(skillInfo);

            // Currency and the broadcast happen only when the pet is still cached.
            NetUtility.ProcessCurrency(jsonData, true);

            EventNotificationCenter.GetInstance().Broadcast<string, PetSkillInfo>(CommandNumber.pet_add_skill_slot.ToString(), curAddedSkillPet, skillInfo);
        }

    }

    private void OnPullAddSkillSlotFail(JsonValue jsonData)
    {
        Debug.Log("OnPullAddSkillSlotFail ");
    }

    /// <summary>
    /// Like GetLvConfig but takes the config PetID and finds its quality first; returns null for an
    /// unknown PetID or when no row matches.
    /// </summary>
    public PetLvConfig GetLevelConfig(int nextLV, int petId)
    {
        if (!petConfigTable.ContainsKey(petId))
        {
            return null;
        }
        PetConfig config = petConfigTable[petId];

        foreach (PetLvConfig plc in  petLvConfigTable)
        {
            if(plc.Lv == nextLV && plc.Quality == config.Quality )
            {
                Debug.Log(plc.Quality + " require level " + plc.Lv + " exp is " + plc.UpgradeLvLimit);
                return plc;
            }
        }

        return null;
    }
    /// <summary>
    /// gui小窗口获取得宠物加成
    /// </summary>
    /// <returns></returns>
    public BattleInfo GetAddBattleInfo()
    {
        List<PetInfo> infos = GetPetFighters();
        BattleInfo baetle = new BattleInfo();
        foreach (PetInfo info in infos)
        {
            List<PetSkillInfo> list = info.SkillList;
            PetLvConfig config = GetLevelConfig(info.Lv, info.PetID);

            // A pet without a matching level row uses the first row of the level table as its
            // scaling.
            if (config == null)
            {
                config = petLvConfigTable[0];
            }

            foreach (PetSkillInfo skillInfo in list)
            {
                // Skills with no config row are skipped; icon IDs that match no key fall through
                // the switch and add nothing.
                if (!petSkillConfigTable.ContainsKey(skillInfo.SkillID))
                {
                    continue;
                }

                PetSkillConfig skillConfig = petSkillConfigTable[skillInfo.SkillID];
                switch (skillConfig.SkillIconID)
                {
                    case PetManager.ATTACK_KEY:
                        // Percent is read in thousandths on top of the base value: PropNum 200 and
                        // Percent 150 gives 200*150/1000 = 30, plus 200, so 230 is added.
                        baetle.attack_ += (int)((skillInfo.PropNum * config.Percent / 1000) + skillInfo.PropNum);
                        Debug.Log("add + result.attack_ "+ baetle.attack_);
                        break;
                    case PetManager.ARMOR_KEY:
                        baetle.armor_ += (int)((skillInfo.PropNum * config.Percent / 1000) + skillInfo.PropNum);
                        Debug.Log("add + result.armor_" + baetle.armor_);
                        break;
                    case PetManager.HP_KEY:
                        baetle.hp_ += (int)((skillInfo.PropNum * config.Percent / 1000) + skillInfo.PropNum);
                        Debug.Log("add + result.hp_" + baetle.hp_);
                        break;
                    case PetManager.CRIT_KEY:
                        baetle.critical_ += (int)((skillInfo.PropNum * config.Percent / 1000) + skillInfo.PropNum);
                        Debug.Log("add + result.critical_" + baetle.critical_);
                        break;
                    case PetManager.TENACITY_KEY:
                        baetle.tenacity_ += (int)((skillInfo.PropNum * config.Percent / 1000) + skillInfo.PropNum);
                        Debug.Log("add + result.tenacity_" + baetle.tenacity_);
                        break;
                    case PetManager.DODGE_KEY:
                        baetle.dodge_ += (int)((skillInfo.PropNum * config.Percent / 1000) + skillInfo.PropNum);
                        Debug.Log("add + result.dodge_" + baetle.dodge_);
                        break;
                    case PetManager.HIT_KEY:
                        baetle.hit_ += (int)((skillInfo.PropNum * config.Percent / 1000) + skillInfo.PropNum);
                        Debug.Log("add + result.hit_ " + baetle.hit_);
                        break;
                }
            }

        }

        return baetle;
    }
}
