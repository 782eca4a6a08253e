/*
 * One typed battle bonus holding a value, a separately counted additional value and a localized
 * label. Init fixes the type and value, and builds the label from GlobalConfig's local name key
 * through LanguageManager. AddValue changes value_ later without rebuilding the label, so ToString
 * keeps showing the value from Init.
 */
using UnityEngine;

public class BattlePropInfo
{
    private string type_;
    private int value_;
    private int additionalValue_;

    private string text_;

    public BattlePropInfo()
    {
    }

    public bool Init(string type, int val)
    {
        type_ = type;
        value_ = val;
        additionalValue_ = 0;

        text_ = LanguageManager.GetInstance().GetText(GlobalConfig.GetBattlePropLocalName(type_)) + " + " + value_;

        return true;
    }

    public override string ToString()
    {
        return text_;
    }

    public int GetValue(string addType)
    {
        // The match is an exact, case-sensitive string comparison; any other type yields 0, so
        // "attack" asked of an "hp" prop returns 0.
        if (type_.Equals(addType))
        {
            return value_;
        }

        return 0;
    }

    public void AddValue(int addProp)
    {
        value_ += addProp;
    }

    /// <summary>
    /// The additional value is kept apart from value_ and is not part of the label.
    /// </summary>
    public void AddAdditionalValue(int addProp)
    {
        additionalValue_ += addProp;
    }

    public int GetAdditionalValue()
    {
        return additionalValue_;
    }

    public int GetTypeIndex()
    {
        return GlobalConfig.GetBattlePropsIndex(type_);
    }

    public int GetValue()
    {
        return value_;
    }

    public string GetPropType()
    {
        return type_;
    }

    public string GetPropTypeText()
    {
        return LanguageManager.GetInstance().GetText(GlobalConfig.GetBattlePropLocalName(type_));
    }
}
