/*
 * Empty virtual hooks for subclasses to fill themselves from an AbilityInfo, with or without the
 * isSailor flag.
 */
using UnityEngine;

public class BaseUserInfoTransContent : MonoBehaviour 
{
	public virtual void CreateFromJson(AbilityInfo userAbilityInfo)
	{

	}

	public virtual void CreateFromJson(AbilityInfo userAbilityInfo , bool isSailor)
	{
		
	}
}
