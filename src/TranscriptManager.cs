using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  Transcript manager is a singleton object manage all the Transcirpt information
/// </summary>
public class TranscriptManager : RootManager
{
	/// <summary>
	/// chapter name
	/// </summary>
	private const string CHAPTER_CONFIG_FILE_NAME = "GameConfigStoryBigMap";
	
	/// <summary>
	/// name of story
	/// </summary>
	private const string STORY_CONFIG_FILE_NAME   = "GameConfigStorySmallMap";
	
	/// <summary>
	/// name of enemy
	/// </summary>
	private const string ENEMY_CONFIG_NAME = "GameConfigStoryEnemy";
		
	/// <summary>
	/// root of json
	/// </summary>
	private const string CONFIG_JSON_ROOT = "root";
		
	/// <summary>
	/// chapter start index  chapterId - CHAPTER_START_INDEX
	/// </summary>
	private const int CHAPTER_START_INDEX = 100;	
	
	private static TranscriptManager instance_ = null;
	
	/// <summary>
	/// dic that contain chapters
	/// </summary>
	private Dictionary<int, Chapter> chapterData_ = new Dictionary<int, Chapter>();
	
	/// <summary>
	/// dic that contain stories groups
	/// </summary>
	private Dictionary<int, List<Story>> storyGroupData_  = new Dictionary<int, List<Story>>();
	
	/// <summary>
	/// dic that contain story map
	/// </summary>
	private Dictionary<int, Story>   storyIdMap_  = new Dictionary<int, Story>();
	
	/// <summary>
	/// dic that contain story data
	/// </summary>
	private Dictionary<string, Story> storyData_  = new Dictionary<string, Story>();	
	
	/// <summary>
	/// dic that contain enemy story data
	/// </summary>
	private Dictionary<int, StoryEnemy> enemyConfigDic_ = new Dictionary<int, StoryEnemy>();
	
	/// <summary>
	/// last chapter
	/// </summary>
	private Chapter lastChapter_ = null;

	// last fetch time of treasure info

	private long lastFetchTreasure_ = 0;
	public TranscriptManager()
	{
		
	}
	
	/// <summary>
	/// get instance
	/// </summary>
	/// <returns>
	/// A <see cref="TranscriptManager"/>
	/// </returns>
	public static TranscriptManager GetInstance()
	{
		if(instance_ == null)
		{
			instance_ = new TranscriptManager();
		}		
		return instance_;	
	}
	
	protected int availableTreasureCount_ = 0;
	protected int treasureCount_ = 0;


	private int endStroyId_ = 0;
	private int endChapterId_ = 0;

	#region overide method
	
	/// <summary>
	/// clear
	/// </summary>
	public override void Clear()
	{
		chapterData_.Clear();
		storyGroupData_.Clear();
		storyIdMap_.Clear();
		storyData_.Clear();
		enemyConfigDic_.Clear();
		lastChapter_ = null;
	}
	
	/// <summary>
	/// init from json
	/// </summary>
	public override void Init()
	{
		// create story	
		MiniJson.JsonValue json = HTUtility.LoadJsonConfig(CHAPTER_CONFIG_FILE_NAME); 
		MiniJson.JsonValue rootArray = json.Get(CONFIG_JSON_ROOT);
		int i = 0;
		for (i = 0; i < rootArray.GetLength(); i++)
		{
			Chapter chapter = new Chapter();
			chapter.SetIndex(i);
			chapter.Init(rootArray.Get(i));
			// Chapter ids must be unique, because Add throws on a duplicate key; the last row
			// becomes lastChapter_.
			chapterData_.Add(chapter.GetChapterId(), chapter);
			
			lastChapter_ = chapter;	

			endChapterId_ = Mathf.Max(endChapterId_, chapter.GetChapterId());
		}
		
		// create story
		json = HTUtility.LoadJsonConfig(STORY_CONFIG_FILE_NAME);
		rootArray = json.Get(CONFIG_JSON_ROOT);		
		int preChapterId = 0;
		Story preStory = null;
		for (i = 0; i < rootArray.GetLength(); i++)
		{
			Story story = new Story();
			story.Init(rootArray.Get(i));
			
			// Stories must be listed grouped by chapter, since the last story before each chapter
			// change is marked boss. The final story of the table is never marked.
			if (preChapterId != 0 && preChapterId != story.GetChapterId() && preStory != null)
			{
				preStory.SetBoss(true);	
			}

			// 避免服务器返回最后一关重置之后引导黑条失效
			endStroyId_ = Mathf.Max(endStroyId_, story.GetStoryId());

			AddStoryToGroup(story);
			// Both game object ids and story ids must be unique across the story table, or Add
			// throws.
			storyData_.Add(story.GetGameObjectId(), story);
			storyIdMap_.Add(story.GetStoryId(), story);
			preChapterId = story.GetChapterId();
			preStory = story;
		}

		// create enemy
		json = HTUtility.LoadJsonConfig(ENEMY_CONFIG_NAME);
		rootArray = json.Get(CONFIG_JSON_ROOT);		
		for (i = 0; i < rootArray.GetLength(); i++)
		{
			StoryEnemy enemy = new StoryEnemy();
			enemy.Init(rootArray.Get(i));				
			// Enemies are loaded after stories; an enemy whose story id is unknown gets null here
			// and throws on AddEnemy.
			Story story = GetStory(enemy.GetStoryId());
			story.AddEnemy(enemy);
			enemyConfigDic_.Add(enemy.GetEnemyId(), enemy);				
		}		
	}
		
	#endregion
		
	private int curMapSociteyIconId_ = 0;
	public int GetCurSocietyIconId()
	{
		return curMapSociteyIconId_;
	}
	
	public void	SetCurSocietyIconId(int value)
	{
		curMapSociteyIconId_ = value;
	}
	
	private string curMapSociteyName_;
	public string GetCurMapSocietyName()
	{
		return curMapSociteyName_;
	}
	
	public void SetCurMapSocietyName(string name)
	{
		curMapSociteyName_ = name;
	}
		
	/// <returns>
	/// The end story identifier.
	/// </returns>
	public int GetEndStoryId()
	{
		return endStroyId_;
	}

	/// <returns>
	/// The end chapter identifier.
	/// </returns>
	public int GetEndChapterId()
	{
		return endChapterId_;
	}

	// fetch the available and total treasure through response
	public void FetchTreasureCount(MiniJson.JsonValue json)
	{
		availableTreasureCount_ = json.Get("availTreasureCount").GetInt();
		treasureCount_ = json.Get("treasureCount").GetInt();
		lastFetchTreasure_ = GameManager.GetInstance().GetCurrentTime();
	}

	/// <summary>
	/// check current chapter id fro where player is playing
	/// </summary>
	public void CheckStoryId()
	{
		// init 
		int storyId = PlayerInfo.GetInstance().GetStoryId();
		if (storyId == 0)
		{
			// first story
			Chapter chapter = chapterData_[CHAPTER_START_INDEX];
			PlayerInfo.GetInstance().SetStoryId(chapter.GetChapterId() + 1);
		}
	
		
	}

	/// <summary>
	/// open next story
	/// </summary>
	/// <param name="story">
	/// A <see cref="Story"/>
	/// </param>
	public bool OpenNextStory(Story story)
	{		
		// not the max one of story
		if (story.GetStoryId() < PlayerInfo.GetInstance().GetStoryId())
		{
			return false;
		}
		PlayerInfo.GetInstance().SetStoryId(story.GetStoryId() + 1);
		return true;
	}	
	
	/// <summary>
	/// open next chapter
	/// </summary>
	/// <param name="chapter">
	/// A <see cref="Chapter"/>
	/// </param>
	public bool OpenNextChapter(Chapter chapter)
	{
		Chapter nextChapter;
		// Chapter ids step by 100, so the next chapter after 100 is 200; a missing entry means
		// this was the last chapter.
		chapterData_.TryGetValue(chapter.GetChapterId() + CHAPTER_START_INDEX, out nextChapter);
		if (nextChapter == null)
		{
			return false;	
		}
		
		// the previous chapter must have been unlock
		int nextStoryId = nextChapter.GetChapterId() + 1;
		// Progress never goes backward: if the player is already at or past the next chapter's
		// first story (e.g. 201), nothing changes.
		if (nextStoryId <= PlayerInfo.GetInstance().GetStoryId())
		{
			return false;
		}
		
		SessionManager.GetInstance().SetOpenNode(true);
		PlayerInfo.GetInstance().SetStoryId(nextStoryId);
		return true;
	}
	
	/// <summary>
	/// get instance of story
	/// </summary>
	/// <param name="key">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// A <see cref="Story"/>
	/// </returns>
	public Story GetStoryWithGameObjectId(string key)
	{
		// This indexer throws KeyNotFoundException on an unknown key, while GetStory returns null
		// instead; GetStories and GetChapter throw the same way as this one.
		return storyData_[key];
	}
	
	public Story GetStory(int storyId)
	{
		Story ret;
		storyIdMap_.TryGetValue(storyId, out ret);
		return ret;
	}
	
	/// <summary>
	/// get instance of story group
	/// </summary>
	/// <param name="chapterId">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="List<Story>"/>
	/// </returns>
	public List<Story> GetStories(int chapterId)
	{
		return storyGroupData_[chapterId];
	}
	
	/// <summary>
	/// get chapter by key
	/// </summary>
	/// <param name="key">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="Chapter"/>
	/// </returns>
	public Chapter GetChapter(int key)
	{
		return chapterData_[key];
	}
	
	/// <summary>
	/// get chaper by storyID
	/// </summary>
	/// <param name="storyId">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="Chapter"/>
	/// </returns>
	public Chapter GetChapterByStoryId(int storyId)
	{
		Chapter chapter;
		chapterData_.TryGetValue(GlobalConfig.CalChapterId(storyId), out chapter);
		return chapter;
	}	
	
	/// <summary>
	/// get chapter data
	/// </summary>
	/// <returns>
	/// A <see cref="Dictionary<System.Int32, Chapter>"/>
	/// </returns>
	public Dictionary<int, Chapter> GetChapters()
	{
		return chapterData_;
	}
	
	/// <summary>
	/// add story to group
	/// </summary>
	/// <param name="story">
	/// A <see cref="Story"/>
	/// </param>
	private void AddStoryToGroup(Story story)
	{
		List<Story> storyList;
		if (!storyGroupData_.TryGetValue(story.GetChapterId(), out storyList))
		{
			storyList = new List<Story>();
			storyGroupData_.Add(story.GetChapterId(), storyList);
		}
		storyList.Add(story);		
	}
		
	/// <summary>
	/// get last chapter
	/// </summary>
	/// <returns>
	/// A <see cref="Chapter"/>
	/// </returns>
	public Chapter GetLastChapter()
	{
		return lastChapter_;
	}
	
		
	/// <summary>
	/// get available treasure
	/// </summary>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	public int GetAvailableTreasureCount()
	{
		return availableTreasureCount_;
	}
	
	/// <summary>
	/// total treasure count
	/// </summary>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	public int GetTreasureCount()
	{
		return treasureCount_;
	}	
				
	/// <summary>
	/// set treasure count
	/// </summary>
	/// <param name="treasureCount">
	/// A <see cref="System.Int32"/>
	/// </param>
	public void SetTreasureCount(int treasureCount)
	{
		treasureCount_ = treasureCount;
	}
	
	/// <summary>
	/// set available treasure
	/// </summary>
	/// <param name="availableTreasureCount">
	/// A <see cref="System.Int32"/>
	/// </param>
	public void SetAvailableTreasureCount(int availableTreasureCount)
	{
		availableTreasureCount_ = availableTreasureCount;
	}
		
	/// <summary>
	/// whether required fetch treasure information
	/// </summary>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool IsRequireFetchTreasureInfo()
	{
		// A fetch is needed once the current time crosses into a new TreasureFetchInterval bucket,
		// not a full interval after the last fetch. With a 3600 interval, 7199 and 7200 already
		// differ.
		int hours = (int)(GameManager.GetInstance().GetCurrentTime() / GlobalConfigManager.TreasureFetchInterval);
		int preHours = (int)(lastFetchTreasure_ / GlobalConfigManager.TreasureFetchInterval);
		return hours != preHours;
	}
}
