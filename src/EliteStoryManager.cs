/// <summary>
/// Holds every elite chapter, keyed by chapter id, as a lazily created singleton. Init must run
/// before lookups: it reads the chapter config, attaches each enemy config row to its chapter and
/// sorts each chapter's enemies. RefreshInfo and DecAvailableCount update remaining attempts, and
/// the unlock checks compare chapter ids against the player's main and elite progress, with
/// neighbouring chapters 100 ids apart.
/// </summary>
public class EliteStoryManager : RootManager {
	private const string ELITE_CONFIG_FILE_NAME = "ClientConfigEliteStory";
	private const string ENEMY_CONFIG_NAME = "GameConfigEliteStoryEnemy";

	private static EliteStoryManager instance_;

	private System.Collections.Generic.Dictionary<int, EliteStory> eliteStoryMap_ = new System.Collections.Generic.Dictionary<int, EliteStory>();
	/// <summary>
	/// Time of the last successful RefreshInfo, read by IsRequireFetchInfo.
	/// </summary>
	private long lastFetchTime_;

	public EliteStoryManager() {

	}

	public static EliteStoryManager GetInstance() {
		if (instance_ == null) {
			instance_ = new EliteStoryManager();
		}
		return instance_;
	}

	public override void Clear() {
		// Only the chapter map is emptied; lastFetchTime_ is kept.
		eliteStoryMap_.Clear();
	}

	public override void Init() {
		MiniJson.JsonValue json = HTUtility.LoadJsonConfig(ELITE_CONFIG_FILE_NAME); 
		MiniJson.JsonValue rootVal = json.Get("root");
		for (int i=0; i<rootVal.GetLength(); i++) {
			MiniJson.JsonValue val = rootVal.Get(i);
			EliteStory story = new EliteStory();
			story.Init(val);
			if (eliteStoryMap_.ContainsKey(story.GetChapterId())) {
				UnityEngine.Debug.Log("[error] elite story has the same id ");
			}

			// A duplicate id is logged and then the later config row replaces the earlier one.
			eliteStoryMap_[story.GetChapterId()] = story;
		}

		MiniJson.JsonValue enemyJson = HTUtility.LoadJsonConfig(ENEMY_CONFIG_NAME);
		rootVal = enemyJson.Get("root");
		for (int i=0; i<rootVal.GetLength(); i++) {
			StoryEnemy enemy = new StoryEnemy();
			enemy.Init(rootVal.Get(i));
			// Enemies whose story id has no chapter are logged and dropped.
			EliteStory eliteStory = GetEliteStory(enemy.GetStoryId());
			if (eliteStory == null) {
				UnityEngine.Debug.Log("[error] elite story has the same id " + enemy.GetStoryId());
				continue;
			}

			eliteStory.AddEnemy(enemy);
		}

		// Sorting runs once, after all enemies are attached.
		foreach (EliteStory eliteStory in eliteStoryMap_.Values) {
			eliteStory.SortEnemy();
		}

	}

	public void RefreshInfo(MiniJson.JsonValue json) {
		// A null or JSON-null reply returns early, so lastFetchTime_ is not updated.
		if (json == null || json.IsNull()) {
			return ;
		}

		for (int i = 0; i < json.GetLength(); i++) {
			MiniJson.JsonValue val = json.Get(i);
			EliteStory eliteStory = GetEliteStory(val.Get("chapterId").GetInt());
			if (eliteStory != null) {
				eliteStory.SetAvailaleCount(val.Get("availableCount").GetInt());
			} else {
				UnityEngine.Debug.Log("[error] elite story " + val.Get("chapterId").GetInt() + " could not find in config!");
			}
		}

		lastFetchTime_ = GameManager.GetInstance().GetCurrentTime();
	}

	public void DecAvailableCount(int eliteStoryId) {
		EliteStory story = GetEliteStory(eliteStoryId);
		// An unknown id is logged and nothing changes.
		if (story == null) {
			UnityEngine.Debug.Log("[error] could not find this eliteStory " + eliteStoryId);
			return;
		}
		story.DecAvailableCount();
	}

	public bool IsRequireFetchInfo() {
		// Both times are bucketed by integer division by the interval; a fetch is due once they
		// fall in different buckets. With interval 3600, last 7000 (bucket 1) and now 7300 (bucket
		// 2), it returns true.
		int commandTypeTime = (int) (GameManager.GetInstance().GetCurrentTime() / GlobalConfigManager.EliteStoryFetchInterval);
		int lastFetchTypeTime = (int) (lastFetchTime_ / GlobalConfigManager.EliteStoryFetchInterval);
		return !(commandTypeTime == lastFetchTypeTime);
	}

	public EliteStory GetEliteStory (int storyId) {
		// TryGetValue leaves the story null for an unknown id, so callers get null instead of an
		// exception.
		EliteStory story;
		eliteStoryMap_.TryGetValue(storyId, out story);
		return story;
	}

	public bool IsEliteStoryUnlock(int chapterId) {
		int openChapterId = PlayerInfo.GetInstance().GetChapterId(); // 1002
		if (GetEliteStory(chapterId) == null) {
			return false;
		}
		// A chapter is locked unless main progress is strictly past it.
		if (openChapterId <= chapterId) {
			return false;
		}

		int eliteChapterId = PlayerInfo.GetInstance().GetEliteChapterId(); // 1102
		// The elite chapter may be at most one step ahead of elite progress: with elite progress
		// 1102, chapter 1202 passes and 1302 does not.
		if (eliteChapterId + 100 < chapterId) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Determines whether this instance is fighting.
	/// </summary>
	/// <returns><c>true</c> if this instance is fighting; otherwise, <c>false</c>.</returns>
	/// <param name="chapterId">Chapter identifier.</param>
	public bool IsFighting(int chapterId) {
		int eliteChapterId = PlayerInfo.GetInstance().GetEliteChapterId(); // 1002
		if (eliteChapterId + 100 == chapterId) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Determines whether this instance is no elite story the specified chapterId.
	/// </summary>
	/// <returns><c>true</c> if this instance is no elite story the specified chapterId; otherwise, <c>false</c>.</returns>
	/// <param name="chapterId">Chapter identifier.</param>
	public bool IsNoEliteStory(int chapterId) {
		if (chapterId > GlobalConfigManager.EliteStoryStartId) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Opens the next elite story.
	/// </summary>
	/// <returns><c>true</c>, if next elite story was opend, <c>false> otherwise.</c></returns>
	/// <param name="eliteStoryId">Elite story identifier.</param>
	public bool OpenNextEliteStory(int eliteStoryId) {
		int openChapterId = PlayerInfo.GetInstance().GetEliteChapterId(); // 1002
		// Progress is only moved forward: winning 1202 with progress 1102 sets it to 1202, while
		// replaying an older chapter leaves it as it is.
		if (openChapterId <= eliteStoryId) {
			PlayerInfo.GetInstance().SetEliteChapterId(eliteStoryId);
			return true;
		}
		return false;
	}
	
}
