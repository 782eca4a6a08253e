/*
 * Text pair keyed by a divination enum; null_key means no key, otherwise the enum name is used.
 */
using UnityEngine;

[System.Serializable]
public class LanguageDivineTextPair : LanguageTextPair
{

	public LanguageDivineKey divineKey;
	
	override protected bool CheckNull()
	{
		return divineKey == LanguageDivineKey.null_key;
	}
	
	public override string GetKeyStr()
	{
		return divineKey.ToString();
	}
}
