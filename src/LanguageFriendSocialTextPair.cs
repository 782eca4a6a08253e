using UnityEngine;

/// <summary>
/// Label text pair keyed by a LanguageFriendSocialKey, where null_key turns refreshing off and the
/// enum member's name serves as the lookup key.
/// </summary>
[System.Serializable]
public class LanguageFriendSocialTextPair : LanguageTextPair
{
    public LanguageFriendSocialKey friendSocialKey;
    
    protected override bool CheckNull()
    {
        return friendSocialKey == LanguageFriendSocialKey.null_key;
    }
    
    public override string GetKeyStr()
    {
        return friendSocialKey.ToString();
    }
}
