using UnityEngine;

/// <summary>
/// Label text pair keyed by a LanguageSlotKey, where null_key turns refreshing off and the enum
/// member's name is the lookup key.
/// </summary>
[System.Serializable]
public class LanguageSlotTextPair : LanguageTextPair
{
    public LanguageSlotKey slotKey;

    protected override bool CheckNull()
    {
        return slotKey == LanguageSlotKey.null_key;
    }

    public override string GetKeyStr()
    {
        return slotKey.ToString();
    }
}
