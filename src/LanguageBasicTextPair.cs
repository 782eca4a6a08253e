/*
 * Label text pair keyed by a LanguageBasicKey, where null_key turns refreshing off and the enum
 * member's name is the lookup key.
 */
using UnityEngine;

[System.Serializable]
public class LanguageBasicTextPair : LanguageTextPair
{
    public LanguageBasicKey basicKey;

    protected override bool CheckNull()
    {
        return basicKey == LanguageBasicKey.null_key;
    }

    public override string GetKeyStr()
    {
        return basicKey.ToString();
    }
}
