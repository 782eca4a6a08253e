/*
 * Singleton registry of icon configurations keyed by id, loaded from the root array of the
 * GameConfigPlayerIcon config. Init must run before any lookups return data; Clear empties the
 * map. The array accessor feeds the icon selection panel.
 */
using MiniJson;
using System.Collections.Generic;
using UnityEngine;

public class IconManager : RootManager
{
    private static IconManager instance_;

    private const string ICON_CONFIG_FILE = "GameConfigPlayerIcon";
    private Dictionary<int, IconConfig> iconMap_ = new Dictionary<int, IconConfig>();

    public IconManager()
    { }

    public static IconManager GetInstance()
    {
        if (instance_ == null)
        {
            // The instance is created lazily on first request, and Init is not called here.
            instance_ = new IconManager();
        }
        return instance_;
    }

    public override void Clear()
    {
        iconMap_.Clear();
    }

    public override void Init()
    {
        iconMap_.Clear();
        JsonValue jsonData = HTUtility.LoadJsonConfig(ICON_CONFIG_FILE).Get("root");

        for (int i = 0; i < jsonData.GetLength(); i++)
        {
            JsonValue itemJson = jsonData.Get(i);

            IconConfig iconConfig = new IconConfig();
            iconConfig.Init(itemJson);

            // Indexer assignment means a duplicate id replaces the earlier entry instead of
            // throwing, as Add would.
            iconMap_[iconConfig.id_] = iconConfig;
        }
    }

    public IconConfig GetIconConfig(int iconId)
    {
        IconConfig retConfig = null;
        // TryGetValue leaves retConfig null for an unknown id, so callers get null rather than an
        // exception.
        iconMap_.TryGetValue(iconId, out retConfig);

        return retConfig;
    }

    public IconConfig[] GetIconConfigArray()
    {
        // Returns a fresh array in dictionary enumeration order, which is not guaranteed to be by
        // id; IconSelectPanel sorts it before use.
        IconConfig[] retList = new IconConfig[iconMap_.Count];
        iconMap_.Values.CopyTo(retList, 0);
        return retList;
    }

    public int GetIconCount()
    {
        return iconMap_.Count;
    }
}
