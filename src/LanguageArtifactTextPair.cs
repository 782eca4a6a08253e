/*
 * Text pair whose localization key is an artifact enum name; null_key counts as no key.
 */
using System;
using UnityEngine;

[Serializable]
public class LanguageArtifactTextPair : LanguageTextPair 
{
	public LanguageArtifactKey artifactKey;
	
	#region implement abstract member
	protected override bool CheckNull ()
	{
		return artifactKey == LanguageArtifactKey.null_key;
	}
	
	public override string GetKeyStr()
	{
		return artifactKey.ToString();
	}
	#endregion	
}
