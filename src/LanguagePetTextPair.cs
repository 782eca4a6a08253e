using UnityEngine;

/// <summary>
/// Label text pair keyed by a LanguagePetKey; null_key turns refreshing off and the member name is
/// the lookup key.
/// </summary>
[System.Serializable]
public class LanguagePetTextPair : LanguageTextPair
{
    public LanguagePetKey petKey;

    protected override bool CheckNull()
    {
        return petKey == LanguagePetKey.null_key;
    }

    public override string GetKeyStr()
    {
        return petKey.ToString();
    }
}
