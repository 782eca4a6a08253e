using System;
using UnityEngine;
using UnityEngine.Internal;

/// <summary>
/// Story enemy header
/// </summary>
public class StoryEnemy : AbilityInfo, System.IComparable
{
	/// <summary>
	/// id
	/// </summary>
	private int enemyId_;
	
	/// <summary>
	/// story id
	/// </summary>
	private int storyId_;
	
	/// <summary>
	/// star
	/// </summary>
	private int star_;	
	
	/// <summary>
	/// order
	/// </summary>
	private int order_;

	// construct not with paramters
	public StoryEnemy()
	{
		
	}
	
	/// <summary>
	/// init info
	/// </summary>
	/// <param name="enemyJson">
	/// A <see cref="MiniJson.JsonValue"/>
	/// </param>
	public override void Init(MiniJson.JsonValue enemyJson)
	{
		base.Init(enemyJson);		
		enemyId_  = enemyJson.Get("enemyId").GetInt();
		
		if (!enemyJson.Get("storyId").IsNull())
		{			
			storyId_ = enemyJson.Get("storyId").GetInt();
		}
		else
		{
			// Rows without a storyId fall back to chapterId, so that value is then used as a story
			// id in lookups.
			storyId_ = enemyJson.Get("chapterId").GetInt();	
		}
		
		star_    = enemyJson.Get("star").GetInt();
		order_ = enemyJson.Get("order").GetInt();		
	}
	
	/// <summary>
	/// get story id
	/// </summary>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	public int GetStoryId()
	{
		return storyId_;
	}
	
	/// <summary>
	/// get id
	/// </summary>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	public int GetEnemyId()
	{
		return enemyId_;
	}
	
	/// <summary>
	/// get icon image
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public string GetIconImage()
	{
		return GlobalConfig.GetSailorIconNameById(icon_);
	}
	
	/// <summary>
	/// get name with local language
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public string GetLocalName()
	{		
		// Only the text before the first '#' is the language key; a name without '#' is used
		// whole.
		string[] key = name_.Split(new char[] { '#' });
		string localName = LanguageManager.GetInstance().GetText(key[0]);
		return localName;
	}
	
	/// <summary>
	/// return star
	/// </summary>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	public override int GetStar()
	{	
		// A star of zero or less is shown as 1, so star prefab lookups always get a value of at
		// least 1.
		if (star_ <= 0)
		{
			return 1;	
		}
		return star_;
	}
	
	public int GetOrder()
	{
		return order_;
	}
	
	public override AbilityInfoType GetInfoType()
	{
		return AbilityInfoType.storyEnemy;
	}

	/// <summary>
	/// Enemies sort by ascending order value. A non-StoryEnemy compares as equal, not as an error.
	/// </summary>
	public int CompareTo(object other)
	{
	
		if (!(other is StoryEnemy))
		{	
			return 0;
		}
			
		StoryEnemy se = (StoryEnemy)other;
		if(GetOrder() < se.GetOrder()){
			return -1;
		}else if (GetOrder() == se.GetOrder()){
			return 0;	
		}else{
			return 1;	
		}	
	}
	
}
