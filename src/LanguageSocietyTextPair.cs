using UnityEngine;

/// <summary>
/// Label text pair keyed by a LanguageSocietyKey, where null_key turns refreshing off and the enum
/// member's name serves as the lookup key.
/// </summary>
[System.Serializable]
public class LanguageSocietyTextPair : LanguageTextPair
{
    public LanguageSocietyKey societyKey;

    protected override bool CheckNull()
    {
        return societyKey == LanguageSocietyKey.null_key;
    }

    public override string GetKeyStr()
    {
        return societyKey.ToString();
    }
}
