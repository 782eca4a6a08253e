using UnityEngine;

/// <summary>
/// Label text pair keyed by a LanguagePropKey; null_key turns refreshing off, and the member name
/// is the key.
/// </summary>
[System.Serializable]
public class LanguagePropTextPair : LanguageTextPair
{
	public LanguagePropKey propKey;

	protected override bool CheckNull()
	{
		return propKey == LanguagePropKey.null_key;
	}

	public override string GetKeyStr()
	{
		return propKey.ToString();
	}
}
