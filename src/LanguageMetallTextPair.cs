/*
 * Ties a language text pair to a metall key, and treats null_key as unset.
 */
using UnityEngine;
[System.Serializable]
public class LanguageMetallTextPair : LanguageTextPair
{
    public LanguageMetallKey metallKey;
    protected override bool CheckNull()
    {
        return metallKey == LanguageMetallKey.null_key;
    }
	public override string GetKeyStr()
	{
		return metallKey.ToString();
	}
}
