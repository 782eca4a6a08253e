/*
 * Keeps the game's sailor token state. It holds a table of reward sailors loaded from one JSON
 * config, keyed by id and by icon; the partner groups from a second config; and the player's token
 * stacks, keyed by sailor id. Init must run before any lookup. After that, Load, Add and Cost
 * update token counts from knapsack items, and each update reruns InitTokenInfo so that ownership,
 * description and Start/Finish state follow the new count. The same tables feed the ownership
 * counts and the add rate, which comes from owned sailors and complete partner groups.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SailorTokenManager : MonoBehaviour
{
    private static SailorTokenManager instance_;
    private static string CONFIG_FILE = "ClientConfigStoryRewardSailor";
    private static string PARTNER_CONFIG_FILE = "GameConfigPartner";
    private static string CONFIG_JSON_ROOT = "root";
    
    // key: sailorId
    private Dictionary<long, SailorInfo> sailorData_ = new Dictionary<long, SailorInfo>();
    /// <summary>
    /// A second index over the same SailorInfo objects as sailorData_, keyed by icon id.
    /// </summary>
    private Dictionary<int, SailorInfo> iconSailorData_ = new Dictionary<int, SailorInfo>();
    
    // key: tokenId, same to sailorId
    private Dictionary<long, SailorTokenInfo> tokenData_ = new Dictionary<long, SailorTokenInfo>();

    // key:sailor icon id
    private Dictionary<int, SailorPatnerConfig> sailorIdToPartnerMap_ = new Dictionary<int, SailorPatnerConfig>();
    /// <summary>
    /// All partner groups in config order; sailorIdToPartnerMap_ points each member icon at its
    /// group.
    /// </summary>
    private List<SailorPatnerConfig> sailorPartnerList_ = new List<SailorPatnerConfig>();

    public void Awake()
    {
        // The last Awake wins: a second instance logs an error and then replaces the first as the
        // singleton.
        if (instance_) {
            Debug.LogError("Constructor twice!!!");
        }

        instance_ = this;
    }

    public static SailorTokenManager GetInstance()
    {
        return instance_;
    }

    public void InitConfig()
    {
        // Times Init with wall-clock ticks and logs the seconds only in develop mode.
        System.TimeSpan starttime = new System.TimeSpan(System.DateTime.Now.Ticks);

        Init();

        System.TimeSpan endtime = new System.TimeSpan(System.DateTime.Now.Ticks);

        System.TimeSpan usedtime = endtime.Subtract(starttime).Duration();

        string sec = usedtime.TotalSeconds.ToString();
        if (SystemConstant.DEVELOP_MODE) { 
        Debug.Log(this.GetType().Name + " : " + sec);
        }
    }

    /// <summary>
    /// Empties the config tables so Init can fill them again without duplicate-key exceptions.
    /// Token stacks are kept.
    /// </summary>
    public void Clear()
    {
        sailorData_.Clear();
        iconSailorData_.Clear();
        sailorIdToPartnerMap_.Clear();
        sailorPartnerList_.Clear();
    }

    public void Init()
    {
        MiniJson.JsonValue jsonData = HTUtility.LoadJsonConfig(CONFIG_FILE);
        MiniJson.JsonValue root = jsonData.Get(CONFIG_JSON_ROOT);
        for (int i = 0; i < root.GetLength(); ++i)
        {
            SailorInfo info = new SailorInfo();
            info.InitWithReward(root.Get(i));
            // Dictionary.Add throws on a repeated key, so each reward entry needs a distinct id
            // and a distinct icon.
            sailorData_.Add(info.GetID(), info);
            iconSailorData_.Add(info.GetIcon(), info); 
        }

        jsonData = HTUtility.LoadJsonConfig(PARTNER_CONFIG_FILE);
        root = jsonData.Get(CONFIG_JSON_ROOT);
        for (int i = 0; i < root.GetLength(); ++i)
        {
            SailorPatnerConfig info = new SailorPatnerConfig();
            info.Init(root.Get(i));
            sailorPartnerList_.Add(info);
            // An icon listed in more than one group ends up mapped to the last group that lists
            // it.
            foreach (int iconId in info.members_) {
                sailorIdToPartnerMap_[iconId] = info;			
            }
        }
    }

    /// <summary>
    /// Scans the token stacks in order and returns the count of the first one whose sailor has this
    /// icon, or 0 when none matches.
    /// </summary>
    public int GetTokenNumByIcon(int icon)
    {
        foreach (SailorTokenInfo info in tokenData_.Values) {
            if (info.GetIconId() == icon) {
                return info.GetNum();
            }
        }
        return 0;
    }

    public void Load(MiniJson.JsonValue jsonData)
    {
        // A null or empty payload leaves the current counts as they are instead of zeroing them.
        if (jsonData.IsNull() || jsonData.GetLength() <= 0) {
            return;
        }

        // Counts are reset before re-adding, so a stack missing from the payload stays in the
        // table with 0 tokens and drops out of GetTokensByStar.
        foreach (SailorTokenInfo info in tokenData_.Values) {
            if (info != null) { 
            	info.SetNum(0);
            }
        }

        for (int i = 0; i < jsonData.GetLength(); ++i)
        {
            KnapsackItem item = new KnapsackItem();
            item.Init(jsonData.Get(i));
            Add(item);
        }
    }

    public void ReLoad()
    {
        foreach (SailorTokenInfo info in tokenData_.Values) {
            if (info != null) {
                InitTokenInfo(info);
            }
        }
    }

    public void Add(KnapsackItem k)
    {
        // Items that are not sailor tokens are ignored. An existing stack grows and is
        // re-evaluated, while a new one comes out of CreateTokenInfo already evaluated.
        KnapsackItemHelper helper = KnapsackItemHelper.Create(k);
        if (!helper.IsSailorToken()) {
            return;
        }

        SailorInfo item = helper.GetSailor();

        SailorTokenInfo info = GetToken(item.GetID());
        int num = k.GetNum();
        if (info != null) {
            info.AddNum(num);
            InitTokenInfo(info);
        } else {
            tokenData_[item.GetID()] = CreateTokenInfo(item.GetID(), num);
        }
    }

    public void Cost(KnapsackItem k)
    {
        KnapsackItemHelper helper = KnapsackItemHelper.Create(k);
        if (!helper.IsSailorToken()) {
            return;
        }

        SailorInfo item = helper.GetSailor();
        SailorTokenInfo info = GetToken(item.GetID());
        int num = k.GetNum();
        if (info != null) {
            // DecNum clamps at zero, then the stack is re-evaluated, which can move it from Finish
            // back to Start.
            info.DecNum(num);
            InitTokenInfo(info);
        } else {
            tokenData_[item.GetID()] = CreateTokenInfo(item.GetID(), num);
        }
    }
    
    public List<SailorTokenInfo> GetTokensByStar(int star)
    {
        List<SailorTokenInfo> result = new List<SailorTokenInfo>();
        foreach (SailorTokenInfo info in tokenData_.Values) {
            // Only stacks with tokens are returned, largest count first. Equal counts have no
            // defined order, because List.Sort is not stable.
            if (info.GetStar() == star && info.GetNum() > 0) {
                result.Add(info);
            }
        }
        result.Sort(delegate(SailorTokenInfo a, SailorTokenInfo b) {
            if (a.GetNum() < b.GetNum()) {
                return 1;
            } else if (a.GetNum() == b.GetNum()) {
                return 0;
            }

            return -1;
        });
        return result;
    }
    
    public SailorTokenInfo GetToken(long id)
    {
        SailorTokenInfo item;
        tokenData_.TryGetValue(id, out item);
        return item;
    }
    
    public List<SailorTokenInfo> GetTokens()
    {
        return tokenData_.Values.ToList();
    }
    
    public SailorInfo GetSailor(long key)
    {
        // An unknown id gets a fresh placeholder with star 1 and icon 1. It is not stored, so each
        // miss logs and allocates again.
        SailorInfo pair = null;
        sailorData_.TryGetValue(key, out pair);
        if (pair == null) {
            Debug.Log("[SailorTokenManager] Undefind ID:" + key);
            pair = new SailorInfo();
            pair.SetID(key);
            pair.SetName("Undefind");
            pair.SetStar(1);
            pair.SetIcon(1);
        }
        return pair;
    }

    public SailorInfo GetSailorByIcon(int icon)
    {
        // Same fallback as GetSailor, with id 0. So for a known icon this returns a sailor with
        // that same icon, and for an unknown one a sailor with icon 1, which CheckPatnerMatch then
        // tests.
        SailorInfo pair = null;
        iconSailorData_.TryGetValue(icon, out pair);
        if (pair == null) {
            Debug.Log("[SailorTokenManager] Undefind ICON:" + icon);
            pair = new SailorInfo();
            pair.SetID(0);
            pair.SetName("Undefind");
            pair.SetStar(1);
            pair.SetIcon(1);
        }
        return pair;
    }

    public Dictionary<long, SailorInfo> GetRewardSailors()
    {
        return sailorData_;
    }

    public string GetChapterName(int storyId)
    {
        string name;
        // Tokens whose story id maps to no chapter show a generic activity text instead.
        Chapter chapter = TranscriptManager.GetInstance().GetChapterByStoryId(storyId);
        if (chapter != null) {
            name = chapter.GetLocalName();
        } else {
            name = LanguageManager.GetInstance().GetText("dialog_sailor_token_activity_notify");
        }
        return name;
    }
    
    public SailorTokenInfo CreateTokenInfo(long id, int num)
    {
        SailorTokenInfo info = new SailorTokenInfo();
        info.SetID(id);
        info.SetNum(num);

        InitTokenInfo(info);

        return info;
    }

    public void InitTokenInfo(SailorTokenInfo tokenInfo)
    {
        // GetSailor always returns an object, even for unknown ids, so sailor_ is set for every
        // stack that passes through here.
        SailorInfo info = GetSailor(tokenInfo.GetID());
        tokenInfo.SetSailor(info);
        tokenInfo.SetExtraInfo(GetChapterName(info.GetStoryId()));

        bool hasSailor = PlayerInfo.GetInstance().GetCurShip().HasSailorWithIcon(info.GetIcon());
        tokenInfo.SetHasSailor(hasSailor);
        
        // Owning the sailor puts the stack in Finish whatever its count. Otherwise it finishes
        // once the count reaches TokenNumPerSailor: if that is 10, 9 tokens stay Start and 10
        // become Finish.
        if (hasSailor) {
            tokenInfo.SetDesc(LanguageManager.GetInstance().GetText("dialog_token_repute_notify"));
            tokenInfo.SetFinishState();
        } else {
            tokenInfo.SetDesc(string.Format(LanguageManager.GetInstance().GetText("dialog_token_sailor_notify"), GlobalConfigManager.TokenNumPerSailor));
            if(tokenInfo.GetNum() >= GlobalConfigManager.TokenNumPerSailor) {
                tokenInfo.SetFinishState();
            } else {
                tokenInfo.SetStartState();
            }
        }
    }

    public int GetCollectSailorCount()
    {
        int num = 0;
        foreach (KeyValuePair<long, SailorInfo> pair in sailorData_)
        {
            if (PlayerInfo.GetInstance().GetCurShip().HasSailorWithIcon(pair.Value.GetIcon())) {
                num++;
            }
        }

        return num;
    }
    
    public int GetSailorCount()
    {
        return sailorData_.Count;
    }
    
    public int CalSailorAddRate()
    {
        // Starts at 1000, then adds the AddAllRate of each owned reward sailor and the addRate of
        // each partner group fully on the ship. Owning sailors worth 50 and 20 with one complete
        // group worth 30 gives 1100.
        int addition = 1000;
        foreach (KeyValuePair<long, SailorInfo> pair in sailorData_)
        {
            if (PlayerInfo.GetInstance().GetCurShip().HasSailorWithIcon(pair.Value.GetIcon())) { 
                addition += pair.Value.GetAddAllRate();
            }
        }

        foreach (SailorPatnerConfig partnerConfig in sailorPartnerList_) {
            if (CheckPatnerMatch(partnerConfig)) {
                addition += partnerConfig.addRate_;
            }
        }
        return addition;
    }

    public SailorPatnerConfig GetPartnerConfig(int iconId)
    {
        // The indexer throws KeyNotFoundException for an icon that is in no partner group.
        return sailorIdToPartnerMap_[iconId];
    }

    public bool CheckPatnerMatch(SailorPatnerConfig partnerConfig)
    {
        // Every member icon must be on the current ship; a group with no members matches
        // trivially.
        for (int i = 0; i < partnerConfig.members_.Count; i++) {
            if (!PlayerInfo.GetInstance().GetCurShip().IsSailorIconIn(GetSailorByIcon(partnerConfig.members_[i]).GetIcon())) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Sums the counts of all stacks, skipping null entries.
    /// </summary>
    public int GetNum()
    {
        int num = 0;
        foreach (SailorTokenInfo info in tokenData_.Values)
        {
            if (info != null) { 
                num += info.GetNum();
            }
        }

        return num;
    }
}
