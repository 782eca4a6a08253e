/*
 * Label text pair keyed by a LanguageTitlesKey held in societyKey; null_key turns refreshing off.
 */
using UnityEngine;

[System.Serializable]
public class LanguageTitlesTextPair : LanguageTextPair
{
	public LanguageTitlesKey societyKey;

	protected override bool CheckNull()
	{
		return societyKey == LanguageTitlesKey.null_key;
	}

	public override string GetKeyStr()
	{
		return societyKey.ToString();
	}
}
