using UnityEngine;

/// <summary>
/// Label text pair keyed by a LanguageMazeKey, where null_key turns refreshing off and the enum
/// member's name is the lookup key.
/// </summary>
[System.Serializable]
public class LanguageMazeTextPair : LanguageTextPair
{
    public LanguageMazeKey mazeKey;
    
    protected override bool CheckNull()
    {
        return mazeKey == LanguageMazeKey.null_key;
    }
    
    public override string GetKeyStr()
    {
        return mazeKey.ToString();
    }
}
