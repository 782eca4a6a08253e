/*
 * Supplies the GVG enum member's name as the text lookup key; null_key counts as unset.
 */
using UnityEngine;

[System.Serializable]
public class LanguageGVGTextPair : LanguageTextPair {
	public LanguageGVGKey GVGKey;
	
	protected override bool CheckNull(){
		return GVGKey == LanguageGVGKey.null_key;
	}
	
	/// <summary>
	/// 继承此方法提供key获取text
	/// </summary>
	public override string GetKeyStr (){
		return GVGKey.ToString();
	}
}
