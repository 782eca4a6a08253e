/*
 * Loads the recipe and decompose tables from JSON config into MetallConfig objects and serves them
 * by knapsack type; sailor token entries are kept apart, keyed by their data value. InitConfig
 * must run before any lookup: it fills compData_, elementData_ and sailorTokenData_, then
 * registers for recipe task updates. Each recipe carries MetallRecipeSource unlock tasks.
 * InitRecipes seeds their progress from server values, and handleTask advances them, sending a
 * request once a locked recipe's task reaches its target.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System;
public class MetallConfig
{
    private bool isComp_;
    private KnapsackType id_;
    private int extraData_;
    /// <summary>
    /// Nothing in this class changes it, so Num is 1 for every loaded config.
    /// </summary>
    private int num_ = 1;
    List<MetallRecipeSource> sourceList_ = new List<MetallRecipeSource>();

    public bool IsComp
    {
        get
        {
            return isComp_;
        }
        set
        {
            isComp_ = value;
        }
    }

    public int Num
    {
        get
        {
            return num_;
        }
    }

    public KnapsackType ID
    {
        get
        {
            return id_;
        }
        set
        {
            id_ = value;
        }
    }

    public int ExtraData
    {
        get
        {
            return extraData_;
        }
    }

    public List<MetallRecipeSource> GetSourceList()
    {
        return sourceList_;
    }

    public MetallRecipeSource GetSourceById(int id)
    {
        foreach (MetallRecipeSource source in sourceList_)
        {
            if (source.ID == id)
            {
                return source;
            }
        }
        return null;
    }

    /// <summary>
    /// Required counts keyed by element enum value; GetElementNumByKnapsackType uses the same int
    /// key, so element enum values must equal the element items' knapsack type values.
    /// </summary>
    private Dictionary<int, int> elements_ = new Dictionary<int, int>();

    public void Load(MiniJson.JsonValue json)
    {
        // bagType wins; id is read only when bagType is zero.
        id_ = (KnapsackType)json.Get("bagType").GetInt();
        if ((int)id_ == 0)
        {
            id_ = (KnapsackType)json.Get("id").GetInt();
        }
        string data = json.Get("data").ToString();
        if (!string.IsNullOrEmpty(data))
        {
            // Non-empty data must be an integer string, since int.Parse throws otherwise.
            extraData_ = int.Parse(data);
        }

        // Each element count comes from the JSON field named after the enum member.
        foreach (string str in Enum.GetNames(typeof(MetallElementType)))
        {
            int type = (int)Enum.Parse(typeof(MetallElementType), str);
            elements_[type] = json.Get(str).GetInt();
        }

        string sourceStr = json.Get("source").GetString();
        // An empty source string leaves the config with no unlock tasks.
        if (sourceStr == string.Empty)
        {
            return;
        }
        // Wraps the source text as the value of root so that a bare array parses as an object:
        // [...] becomes {"root" : [...]}.
        sourceStr = "{\"root\" : " + sourceStr + "}";
        Debug.Log("str is " + sourceStr);
        MiniJson.JsonValue jsonFormat = MiniJson.JsonUtility.ToObjectFromJS(sourceStr);
        MiniJson.JsonValue json2 = jsonFormat.Get("root");
        if (json2 == null || json2.IsNull())
        {
            return;
        }
        for (int i = 0; i < json2.GetLength(); i++)
        {
            MetallRecipeSource source = new MetallRecipeSource();
            source.Load(json2.Get(i));
            sourceList_.Add(source);
        }
    }

    public Dictionary<int, int> Elements
    {
        get
        {
            return elements_;
        }
    }

    /// <summary>
    /// A missing key counts as a need of zero.
    /// </summary>
    public int GetElementNum(MetallElementType type)
    {
        int key = (int)type;
        if (elements_.ContainsKey(key))
        {
            return elements_[key];
        }
        return 0;
    }

    public int GetElementNumByKnapsackType(KnapsackType type)
    {
        int key = (int)type;
        if (elements_.ContainsKey(key))
        {
            return elements_[key];
        }
        return 0;
    }
}



public class MetallManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; GetInstance returns null before that.
    /// </summary>
    private static MetallManager instance_;
    static string CONFIG_PATH = "GameConfigKnapsackRecipe";
    static string CONFIG_ELEMENT_PATH = "GameConfigKnapsackDecompose";

    /// <summary>
    /// Recipe configs keyed by config ID; a later entry with the same ID replaces an earlier one.
    /// </summary>
    Dictionary<KnapsackType, MetallConfig> compData_ = new Dictionary<KnapsackType, MetallConfig>();
    /// <summary>
    /// Decompose configs, except sailor token entries.
    /// </summary>
    Dictionary<KnapsackType, MetallConfig> elementData_ = new Dictionary<KnapsackType, MetallConfig>();
    public static MetallManager GetInstance()
    {
        return instance_;
    }

    void Awake()
    {
        instance_ = this;
    }

    private void Init()
    {
        EventNotificationCenter.GetInstance().AddListener<MetallRecipeSource>(RecipeTaskEvent.RecipeTaskEvent_UPDATE, (MetallRecipeSource source) =>
        {
            handleTask(source);
        });
    }
    public void InitRecipes(Dictionary<int, MetallRecipeSource> dict)
    {
        foreach (KeyValuePair<KnapsackType, MetallConfig> pair in compData_)
        {
            bool isLock = KnapsackManager.GetInstance().Get(pair.Value.ID) == null;
            foreach (MetallRecipeSource source in pair.Value.GetSourceList())
            {
                if (dict.ContainsKey(source.ID))
                {
                    // A recipe already unlocked, or server progress past the target, shows as
                    // complete; otherwise the server value is kept. With target 50 and the recipe
                    // locked, server 30 gives 30 and server 60 gives 50.
                    source.CurValue = dict[source.ID].CurValue > source.TargetValue || !isLock ? source.TargetValue : dict[source.ID].CurValue;
                }
            }
        }
    }

    /// <summary>
    /// Writes a recipe table with one entry per KnapsackType: id is the type plus 1000000, getway
    /// is 3, getvalue is 50, and each element is 10.
    /// </summary>
    void Save()
    {
        MiniJson.JsonValue json = MiniJson.JsonValue.Array();

        foreach (object type in Enum.GetValues(typeof(KnapsackType)))
        {
            MiniJson.JsonValue json2 = MiniJson.JsonValue.Object();
            json2.Add("id", (int)type + 1000000);
            json2.Add("getway", 3);
            json2.Add("getvalue", 50);

            string[] filePaths = Enum.GetNames(typeof(MetallElementType));
            for (int i = 0; i < filePaths.Length; i++)
            {
                json2.Add(filePaths[i], 10);
            }

            json.Add(json2);
        }

        MiniJson.JsonValue json3 = MiniJson.JsonValue.Object();
        json3.Add("root", json);

        HTUtility.SaveJsonConfig(CONFIG_PATH, json3);
    }

    /// <summary>
    /// Writes a decompose table with one entry per KnapsackType, with id equal to the type and each
    /// element set to 5.
    /// </summary>
    void Save2()
    {
        MiniJson.JsonValue json = MiniJson.JsonValue.Array();

        foreach (object type in Enum.GetValues(typeof(KnapsackType)))
        {
            MiniJson.JsonValue json2 = MiniJson.JsonValue.Object();
            json2.Add("id", (int)type);

            string[] filePaths = Enum.GetNames(typeof(MetallElementType));
            for (int i = 0; i < filePaths.Length; i++)
            {
                json2.Add(filePaths[i], 5);
            }

            json.Add(json2);
        }

        MiniJson.JsonValue json3 = MiniJson.JsonValue.Object();
        json3.Add("root", json);

        HTUtility.SaveJsonConfig(CONFIG_ELEMENT_PATH, json3);
    }

    void handleTask(MetallRecipeSource value)
    {
        bool needUpdate = false;
        foreach (KeyValuePair<KnapsackType, MetallConfig> pair in compData_)
        {
            bool isLock = KnapsackManager.GetInstance().Get(pair.Value.ID) == null;
            // Unlocked recipes are skipped, so their tasks stay as they were.
            if (!isLock)
            {
                continue;
            }
            foreach (MetallRecipeSource source in pair.Value.GetSourceList())
            {
                if (source.ID == value.ID)
                {
                    // The OR keeps needUpdate true if any matching task reached its target, so
                    // OnRequest is sent at most once per event.
                    needUpdate |= source.UpdateTask(value);
                }
            }
        }
        if (needUpdate)
        {
            RecipeTaskManager.GetInstance().OnRequest();
        }
    }

    public void InitConfig()
    {
        MiniJson.JsonValue json = HTUtility.LoadJsonConfig(CONFIG_PATH).Get("root");
        for (int i = 0; i < json.GetLength(); i++)
        {
            MiniJson.JsonValue json2 = json.Get(i);
            MetallConfig config = new MetallConfig();
            config.Load(json2);
            compData_[config.ID] = config;
        }

        json = HTUtility.LoadJsonConfig(CONFIG_ELEMENT_PATH).Get("root");
        for (int i = 0; i < json.GetLength(); i++)
        {
            MiniJson.JsonValue json2 = json.Get(i);
            MetallConfig config = new MetallConfig();
            config.Load(json2);
            // Sailor token entries share one knapsack type, so they are keyed by their ExtraData
            // value instead.
            if (config.ID == KnapsackType.SailorToken)
            {
                sailorTokenData_[config.ExtraData] = config;
            }
            else
            {
                elementData_[config.ID] = config;
            }
        }
        // Registers the task listener only after both tables are filled.
        Init();
    }

    public Dictionary<KnapsackType, MetallConfig> GetConfigCompMap()
    {
        return compData_;
    }

    public MetallConfig GetConfig(int id, string data, bool bComp)
    {
        // Id 200 is looked up in sailorTokenData_ by its data value; other ids go to the recipe or
        // decompose table, chosen by bComp.
        if (id == 200)
        {
            return GetConfig(id, data);
        } 
        return GetConfig((KnapsackType)id, bComp);

    }

    public MetallConfig GetConfig(int id, bool bComp)
    {
        // Passes empty data, so for id 200 this overload returns null.
        return GetConfig(id, string.Empty, bComp);
    }

    public MetallConfig GetConfig(int id, string data)
    {
        if (data == string.Empty)
            return null;
        int skillId = 0;
        // Data that fails to parse leaves skillId at 0, which is then looked up as a key.
        int.TryParse(data, out skillId);
        if (sailorTokenData_.ContainsKey(skillId))
            return sailorTokenData_[skillId];

        return null;
    }

    Dictionary<int, MetallConfig> sailorTokenData_ = new Dictionary<int, MetallConfig>();

    public MetallConfig GetConfig(KnapsackType id, bool bComp)
    {
        // bComp picks the table; a key missing there returns null with no fallback to the other
        // table.
        if (bComp && compData_.ContainsKey(id))
        {
            return compData_[id];
        }
        if (!bComp && elementData_.ContainsKey(id))
        {
            return elementData_[id];
        }
        return null;
    }
}
