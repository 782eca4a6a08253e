/*
 * Keeps the player's item inventory. KnapsackItem holds one entry's type, count, data string and
 * box type and round-trips them through JSON. KnapsackItemHelper wraps an item to resolve its
 * name, icon, description and linked sailor. The KnapsackManager singleton stores one item per
 * KnapsackType, along with icon and group tables read from JSON settings. Init loads those tables
 * and creates a zero-count entry for each enum value; Load then resets all counts and adds the
 * saved ones, and Add and Cost also pass sailor tokens to SailorTokenManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJson;

public class KnapsackArt
{
    public int level;
    public int type;
}

/// <summary>
/// A single inventory entry. CompareTo sorts these by descending numeric type.
/// </summary>
public class KnapsackItem : System.IComparable
{
    private int num_;
    private KnapsackType type_;
    private string data_;
    private int boxType_;

    public KnapsackItem() { }

    public static KnapsackItem Create(KnapsackType type, int num)
    {
        KnapsackItem item = new KnapsackItem();
        item.SetItemType(type);
        item.SetNum(num);
        return item;
    }

    public static KnapsackItem Create(KnapsackType type, int num, string data)
    {
        KnapsackItem item = new KnapsackItem();
        item.SetItemType(type);
        item.SetNum(num);
        item.SetData(data);
        return item;
    }

    public int GetID()
    {
        return (int)type_;
    }

    /// <summary>
    /// Reads the four keys that Save writes. The type integer is cast straight to KnapsackType, so
    /// an id the enum does not declare is kept as its raw value.
    /// </summary>
    public void Init(JsonValue jsonData)
    {
        num_ = jsonData.Get("num").GetInt();
        type_ = (KnapsackType)jsonData.Get("type").GetInt();
        data_ = jsonData.Get("data").GetString();
        boxType_ = jsonData.Get("boxType").GetInt();
    }

    public JsonValue Save()
    {
        JsonValue jsonData = JsonValue.Object();
        jsonData.Add("num", num_);
        jsonData.Add("type", (int)type_);
        jsonData.Add("data", data_);
        jsonData.Add("boxType", boxType_);

        return jsonData;
    }

    public void AddNum(int val)
    {
        num_ += val;
    }

    /// <summary>
    /// Clamps at zero: a count of 5 minus 8 gives 0, not -3.
    /// </summary>
    public void DecNum(int val)
    {
        num_ -= val;
        num_ = Mathf.Max(num_, 0);
    }

    public void SetNum(int val)
    {
        num_ = val;
    }

    public int GetNum()
    {
        return num_;
    }

    public void SetItemType(KnapsackType val)
    {
        type_ = val;
    }

    public KnapsackType GetItemType()
    {
        return type_;
    }

    public void SetData(string val)
    {
        data_ = val;
    }

    public string GetData()
    {
        return data_;
    }

    public bool IsSailorToken()
    {
        return type_ == KnapsackType.SailorToken;
    }

    public bool IsCoin()
    {
        return type_ == KnapsackType.Coin;
    }

    public bool IsRatioValue()
    {
        return type_ == KnapsackType.RatioCoin || type_ == KnapsackType.RatioRepute;
    }

    public bool IsBasicCurrency()
    {
        return type_ == KnapsackType.Coin || 
            type_ == KnapsackType.Money || 
            type_ == KnapsackType.Repute ||
            type_ == KnapsackType.PhysicalPower;
    }

    public bool IsSuitShip()
    {
        // Bounds are exclusive. The second range covers both IsClothShip (110001–110099) and
        // IsWarship (110101–110999), so 110100 is a suit ship but neither of those.
        return ((int)type_ > 100400 && (int)type_ < 100500) || ((int)type_ > 110000 && (int)type_ < 111000);
    }

    public bool IsClothShip()
    {
        return ((int)type_ > 110000 && (int)type_ < 110100);
    }

    public bool IsWarship()
    {
        return ((int)type_ > 110100 && (int)type_ < 111000);
    }

    /// <summary>
    /// Strips the 110000 base: 110205 gives 205 and 110042 gives 42. Ids in the 100400 range, and
    /// 110100, give 0.
    /// </summary>
    public int GetSuitShipId()
    {
        if(IsWarship())
        {
            int unit = 110000;
            int t =(int)type_;
            return t % unit;
        }

        if(IsClothShip())
        {
            int unit = 110000;
            int t = (int)type_;
            return t % unit;
        }

        return 0;
    }

    public int GetBoxType()
    {
        return boxType_;
    }

    public bool IsSixSkillSlot()
    {
        return type_ == KnapsackType.SixSkillSlot;
    }

    public bool IsRecipe()
    {
        // Recipe ids are a base type plus 1000000; KnapsackItemHelper removes that offset.
        if((int)type_ > 1000000)
        {
            return true;
        }

        return false;
    }

	public void SetBoxType(int boxType)
	{
		boxType_ = boxType;
	}

    /// <summary>
    /// Gives an independent entry whose count can change without affecting this one.
    /// </summary>
    public KnapsackItem Copy()
    {
        KnapsackItem item = new KnapsackItem();
        item.SetNum(num_);
        item.SetItemType(type_);
        item.SetData(data_);
        item.SetBoxType(boxType_);

        return item;
    }

    /// <summary>
    /// Returns 1 when this type is numerically smaller, so List.Sort places larger ids first (200
    /// before 50). A non-item compares equal.
    /// </summary>
    public int CompareTo(object other)
    {
        if(!(other is KnapsackItem))
        {
            return 0;
        }

        KnapsackItem otherItem = (KnapsackItem) other;
        if((int)type_ < (int)otherItem.GetItemType())
        {
            return 1;
        }

        if(type_ == otherItem.GetItemType())
        {
            return 0;
        }

        return -1;
    }
}

/// <summary>
/// Short-lived wrapper that turns a recipe type into its base type and answers display queries
/// through KnapsackManager, SailorTokenManager and LanguageManager.
/// </summary>
public class KnapsackItemHelper
{
    private KnapsackItem item_;
    private KnapsackType type_;
    private bool isRecipe_ = false;

    public KnapsackItemHelper(KnapsackItem item)
    {
        item_ = item;
        type_ = item.GetItemType();
        // This call is made for its side effect: it strips the recipe offset from type_ and sets
        // isRecipe_.
        IsRecipe();
    }

    public static KnapsackItemHelper Create(KnapsackItem item)
    {
        return new KnapsackItemHelper(item);
    }

    /// <summary>
    /// The item's data string is parsed as a 64-bit sailor id. A non-numeric string makes
    /// Convert.ToInt64 throw; the exception is logged and null is returned.
    /// </summary>
    public SailorInfo GetSailor()
    {
        SailorInfo sailor = null;
        try
        {
            sailor = SailorTokenManager.GetInstance().GetSailor(System.Convert.ToInt64(item_.GetData()));
        }
        catch(Exception e)
        {
            Debug.Log("Exception" + e.ToString());
        }
        return sailor;
    }

    /// <summary>
    /// After the first call type_ is already reduced, so later calls return the stored flag. For
    /// example, 1000123 becomes 123, and every call returns true.
    /// </summary>
    public bool IsRecipe()
    {
        if((int)type_ > 1000000)
        {
            type_ = (KnapsackType)((int)type_ - 1000000);
            isRecipe_ = true;
            return true;
        }

        return isRecipe_;
    }
    
    /// <summary>
    /// True only for the three token types when a matching sailor is found, so each call performs a
    /// lookup.
    /// </summary>
    public bool IsSailorToken()
    {
        return (type_ == KnapsackType.SailorToken || 
            type_ == KnapsackType.Sailor4Token || 
            type_ == KnapsackType.Sailor5Token) && GetSailor() != null;
    }

    public bool IsSuperSailor()
    {
        return type_ == KnapsackType.SuperSailor;
    }

    public string GetIcon()
    {
        // Sailor items show the sailor's own icon id as text; other items use the manager's icon
        // table.
        if(IsSailorToken() || IsSuperSailor())
        {
            return GetSailor().GetIcon().ToString();
        }
        
        return KnapsackManager.GetInstance().GetIcon(type_);
    }

	public bool IsArmamentStepBook()
	{
		return KnapsackManager.GetInstance().GetItemGroupType(type_) == KnapsackGroupType.ArmamentStepBook;
	}

    public string GetRewardIcon()
    {
        if (IsSailorToken() || IsSuperSailor())
        {
            return GetSailor().GetIcon().ToString();
        }

        return KnapsackManager.GetInstance().GetRewardIcon(type_);
    }

    public string GetName()
    {
        if(IsSailorToken())
        {
            SailorInfo sailor = GetSailor();
            return NGUIUtility.GetTextWithColor(ColorsFactory.GetInstance().sailorQualityColors[sailor.GetStar()],
                    string.Format(LanguageManager.GetInstance().GetText("dialog_label_sailor_token"), 
                        sailor.GetLocalName()));
        }

        if(IsSuperSailor())
        {
            SailorInfo sailor = GetSailor();
            return NGUIUtility.GetTextWithColor(ColorsFactory.GetInstance().sailorQualityColors[sailor.GetStar()],
                sailor.GetLocalName());
        }

        // Recipe names are looked up under the full recipe id: base 123 is turned back into
        // 1000123 before the localization key is built.
        if(isRecipe_)
        {
            int recipeID = 1000000;
            recipeID += (int)type_;
            return KnapsackManager.GetInstance().GetItemName((KnapsackType)recipeID);
        }

        return KnapsackManager.GetInstance().GetItemName(type_);
    }

    public string GetDesc()
    {
        // This is the same offset restoration as in GetName.
        if(isRecipe_)
        {
            int recipeID = 1000000;
            recipeID += (int)type_;
            return KnapsackManager.GetInstance().GetItemDesc((KnapsackType)recipeID);
        }

        return KnapsackManager.GetInstance().GetItemDesc(type_);
    }
}

/// <summary>
/// Singleton inventory store; Init must run before Load so that each declared type already has an
/// entry.
/// </summary>
public class KnapsackManager : MonoBehaviour {
    private const string ICON_SETTING_PATH = "KnapsackIconSetting";
    private const string GROUP_SETTING_PATH = "KnapsackGroupSetting";
	private const string New_GROUP_SETTING_PATH = "KnapsackNewGroupSetting";
    /// <summary>
    /// Localization key patterns filled with the numeric type id, e.g. 5 gives knapsack_item_5 and
    /// knapsack_item_5_desc.
    /// </summary>
    public const string LOCAL_FORMAT = "knapsack_item_{0}";
    public const string LOCAL_DESC_FORMAT = "knapsack_item_{0}_desc";
    /// <summary>
    /// Unlike the localization keys, this pattern takes the enum name, not the number.
    /// </summary>
    private const string REWARD_FORMAT = "Reward{0}";

	/// <summary>
	/// Set in Awake. GetInstance returns null until a KnapsackManager has awoken, and the last one
	/// to wake replaces any earlier one.
	/// </summary>
	private static KnapsackManager instance_;
	/// <summary>
	/// One entry per type; counts live in the items themselves.
	/// </summary>
	Dictionary<KnapsackType, KnapsackItem> data_ = new Dictionary<KnapsackType, KnapsackItem>();
	/// <summary>
	/// Icon table keyed by enum name, or by "Reward" plus the enum name for reward icons.
	/// </summary>
	Dictionary<string, string> icon_ = new Dictionary<string, string>();
	/// <summary>
	/// Maps an enum name to a KnapsackGroupType integer; newgroup_ does the same for
	/// KnapsackNewGroupType.
	/// </summary>
	Dictionary<string, int> group_ = new Dictionary<string, int>();
	Dictionary<string, int> newgroup_ = new Dictionary<string, int>();

	public void Awake()
	{
		if(instance_ != null)
		{	
			Debug.LogError("Constructor twice!!!");
		}
		instance_ = this;
	}
	
	public static KnapsackManager GetInstance()
	{
		return instance_;
	}

    //for debug
    public void InitConfig()
    {
        // Times Init with wall-clock ticks and logs the seconds taken under the class name.
        System.TimeSpan t1 = new System.TimeSpan(System.DateTime.Now.Ticks);
        Init();
        System.TimeSpan t2 = new System.TimeSpan(System.DateTime.Now.Ticks);
        System.TimeSpan ts = t2.Subtract(t1).Duration();
        string useTime = ts.TotalSeconds.ToString();
        Debug.Log(this.GetType().Name + " : " + useTime);
    }

	public void Init () 
	{
		JsonValue jsonData = HTUtility.LoadJsonSetting(ICON_SETTING_PATH);
		// Each settings table is optional: a JSON null leaves that dictionary as it was.
		if(!jsonData.IsNull())
		{
			foreach(string key in jsonData.GetKeys())
			{
				JsonValue obj = jsonData.Get(key);
				icon_[key] = obj.GetString();
			}
		}

		jsonData = HTUtility.LoadJsonSetting(GROUP_SETTING_PATH);
		if(!jsonData.IsNull())
		{
			foreach(string key in jsonData.GetKeys())
			{
				JsonValue obj = jsonData.Get(key);
				group_[key] = obj.GetInt();
			}
		}

        jsonData = HTUtility.LoadJsonSetting(New_GROUP_SETTING_PATH);
        if (!jsonData.IsNull())
        {
            foreach (string key in jsonData.GetKeys())
            {
                JsonValue obj = jsonData.Get(key);
                newgroup_[key] = obj.GetInt();
            }
        }

        // Adding 0 creates an entry for every declared type without changing existing counts, so
        // after Init, Get returns an item for any declared type.
        foreach(KnapsackType type in Enum.GetValues(typeof(KnapsackType)))
        {
            Add(type, 0);
        }
	}

    /// <summary>
    /// Empties both the settings and the items; Init must run again before any entries exist.
    /// </summary>
    public void Clear()
    {
        icon_.Clear();
        group_.Clear();
        data_.Clear();
		newgroup_.Clear();
    }
	
	public void Load(JsonValue jsonData) 
	{
		// A null or JSON-null payload leaves the current counts untouched.
		if(jsonData == null || jsonData.IsNull())
		{
            return;
		}

        // Counts are zeroed first, so Load replaces the previous totals instead of adding to them;
        // the entries themselves are kept.
        foreach(KnapsackItem item in data_.Values)
        {
            if(item != null)
            {
                item.SetNum(0);
            }
        }

        for(int i = 0; i < jsonData.GetLength(); ++i)
        {
            KnapsackItem newItem = new KnapsackItem();
            newItem.Init(jsonData.Get(i));
            
            // Duplicate records of one type add up: records of 3 and 4 give 7. For an existing
            // entry only the count is taken, and the record's data and boxType are dropped. An
            // unknown type stores the parsed item whole.
            KnapsackItem curItem = Get(newItem.GetItemType());
            if(curItem != null)
            {
                curItem.AddNum(newItem.GetNum());
            }
            else
            {
				data_[newItem.GetItemType()] = newItem;
            } 
        }
        // The same array is also passed to SailorTokenManager.
        SailorTokenManager.GetInstance().Load(jsonData);
    }

    public bool HasItem(KnapsackType type)
    {
        return GetItemNum(type) > 0;
    }

	public int GetItemNum(KnapsackType type)
    {
        KnapsackItem k = Get(type);
        if(k == null)
        {
            return 0;
        }

        return k.GetNum();
    }

    /// <summary>
    /// Returns null for a type that was never added.
    /// </summary>
    public KnapsackItem Get(KnapsackType type)
    {
        KnapsackItem ret;
        data_.TryGetValue(type, out ret);
        return ret;
    }

    public void Add(KnapsackItem k)
    {
        // Sailor tokens are registered with SailorTokenManager and also counted by type.
        if(KnapsackItemHelper.Create(k).IsSailorToken())
        {
            SailorTokenManager.GetInstance().Add(k);
        }
        Add(k.GetItemType(), k.GetNum());
    }

    /// <summary>
    /// Creates the entry on first use. A negative val lowers the count, with no clamp at zero here,
    /// unlike Cost.
    /// </summary>
    public void Add(KnapsackType type, int val)
    {
        KnapsackItem k = null;
        data_.TryGetValue(type, out k);   
        if(k == null)
        {
            k = new KnapsackItem();
            k.SetItemType(type);
            data_[type] = k;
        }
        k.AddNum(val);
    }

    public void Cost(KnapsackItem k)
    {
        if(KnapsackItemHelper.Create(k).IsSailorToken())
        {
            SailorTokenManager.GetInstance().Cost(k);
        }
        Cost(k.GetItemType(), k.GetNum());
    }

    /// <summary>
    /// Unknown types are ignored; otherwise the count drops and is clamped at 0.
    /// </summary>
    public void Cost(KnapsackType type, int val)
    {
        KnapsackItem k = null;
        data_.TryGetValue(type, out k);   
        if(k == null)
        {
            return;
        }
        k.DecNum(val);
    }

    public string GetIcon(KnapsackType type)
    {
        // Falls back to the numeric id as a string when the enum name has no icon entry.
        if(icon_.ContainsKey(type.ToString()))
        {
            return icon_[type.ToString()];
        }

        return ((int)type).ToString();
    }

    public string GetItemName(KnapsackType type)
    {
        int type_int = (int)type;
        return LanguageManager.GetInstance().GetText(string.Format(LOCAL_FORMAT, type_int));
    }

    public string GetItemDesc(KnapsackType type)
    {
        int type_int = (int)type;
        return LanguageManager.GetInstance().GetText(string.Format(LOCAL_DESC_FORMAT, type_int));
    }

    public string GetRewardIcon(KnapsackType type)
    {
        // Reward icons share icon_ under "Reward" plus the enum name; a missing one falls back to
        // GetIcon and, failing that, to the numeric id.
        string key = string.Format(REWARD_FORMAT, type.ToString());
        if(icon_.ContainsKey(key))
        {
            return icon_[key];
        }

        return GetIcon(type);
    }

    public List<KnapsackItem> GetItemsByGroup(KnapsackGroupType type)
    {
        List<KnapsackItem> list = new List<KnapsackItem>();
        // Scans every entry, including zero-count ones, in dictionary enumeration order.
        foreach(KnapsackItem item in data_.Values)
        {
            if(item != null && GetItemGroupType(item.GetItemType()) == type)
            {
                list.Add(item);
            }
        }

        return list;
    }

    public List<KnapsackItem> GetItems()
    {
        // Copies all entries and sorts them by descending type id through KnapsackItem.CompareTo.
        List<KnapsackItem> list = new List<KnapsackItem>(data_.Values);
        list.Sort();
        return list;
    }

    public KnapsackGroupType GetItemGroupType(KnapsackType type)
    {
        // Types missing from the group table map to None.
        if(group_.ContainsKey(type.ToString()))
        {
            return (KnapsackGroupType)group_[type.ToString()];
        }

        return KnapsackGroupType.None;
    }
    /// <summary>
    /// Reverse lookup over the group table. Enum.Parse throws on a key that is not a KnapsackType
    /// name.
    /// </summary>
    public List<KnapsackType> GetKnapTypesByGroup(KnapsackGroupType type)
    {
        int val = (int)type;
        List<KnapsackType> knaplist = new List<KnapsackType>();
        foreach(KeyValuePair<string, int> pair in group_)
        {
            if(pair.Value == val)
            {
                knaplist.Add((KnapsackType)System.Enum.Parse(typeof(KnapsackType), pair.Key));
            }
        }
        return knaplist;
    }

	public KnapsackNewGroupType GetItemNewGroupType(KnapsackType type)
	{
		// Same lookup as GetItemGroupType, against the second group table.
		if(newgroup_.ContainsKey(type.ToString()))
		{
			return (KnapsackNewGroupType)newgroup_[type.ToString()];
		}
		
		return KnapsackNewGroupType.None;
	}
}
