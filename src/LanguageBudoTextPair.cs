/*
 * A language text pair keyed by a budo enum. null_key counts as unset, and the enum name is the
 * lookup key.
 */
using System;

[Serializable]
public class LanguageBudoTextPair: LanguageTextPair
{
	public LanguageBudoKey budoKey;

	protected override bool CheckNull()
	{
		return budoKey == LanguageBudoKey.null_key;
	}

	public override string GetKeyStr()
	{
		return budoKey.ToString ();
	}
}
