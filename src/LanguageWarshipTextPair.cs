/*
 * Language text pair keyed by a warship enum; null_key counts as empty, and the key string is the
 * enum name.
 */
using UnityEngine;

[System.Serializable]
public class LanguageWarshipTextPair : LanguageTextPair
{
	public LanguageWarshipKey warshipKey = LanguageWarshipKey.null_key;
	
	protected override bool CheckNull()
	{		
		return warshipKey == LanguageWarshipKey.null_key;
	}
	
	public override string GetKeyStr()
	{
		return warshipKey.ToString();
	}
}
