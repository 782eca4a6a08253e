/*
 * Holds the data for one breakdown row: a language key, the BattleInfo values and two display
 * flags. The key is turned into text through LanguageManager only when GetLocalName is called. The
 * color flag is set only through its setter and is false by default.
 */
using UnityEngine;

public class BattleInfoCollectType
{
    private string name_;
    private BattleInfo info_;
    private bool isRate_;
    private bool isSpecColor_;

    public BattleInfoCollectType(string name, BattleInfo info, bool bRate)
    {
        name_ = name;
        info_ = info;
        isRate_ = bRate;
    }

    public string GetLocalName()
    {
        return LanguageManager.GetInstance().GetText(name_);
    }

    public BattleInfo GetInfo()
    {
        return info_;
    }

    public void SetIsSpecailColor(bool isSpecColor)
    {
        isSpecColor_ = isSpecColor;
    }

    public bool IsSpecailColor()
    {
        return isSpecColor_;
    }

    public bool IsRate()
    {
        return isRate_;
    }
}
