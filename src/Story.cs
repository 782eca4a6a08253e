/*
 * One stage inside a chapter. Init reads its ids, localization keys and reward from JSON, enemies
 * are appended afterward, and the node prefab is chosen from the boss flag and the current state.
 * GetGameObjectId gives the name that MapStoryController assigns to the node object.
 */
using System.Collections.Generic;

public class Story : MapNode {
	private int chapterId_;
	private int storyId_;
	private bool isBoss_;
	private string name_;
	private string desc_;
	private RewardInfo reward_;
	
	private List<StoryEnemy> enemies_ = new List<StoryEnemy>();
	
	public override void Init(MiniJson.JsonValue jsonData){
		base.Init(jsonData);
		chapterId_ = jsonData.Get("chapterId").GetInt();
		storyId_ = jsonData.Get("storyId").GetInt();
		name_ = jsonData.Get("name").GetString();
		desc_ = jsonData.Get("desc").GetString();
		reward_ = new RewardInfo();
		reward_.InitWithConfig(jsonData);
		// This is false after Init; only SetBoss changes it.
		isBoss_ = false;
	}

	public int GetChapterId(){
		return chapterId_;
	}
	
	public void SetStoryId(int val){
		storyId_ = val;
	}

	public int GetStoryId(){
		return storyId_;
	}

	public string GetLocalName(){
		return LanguageManager.GetInstance().GetText(name_);
	}
	
	public RewardInfo GetRewardInfo(){
		return reward_;
	}
	
	public string GetLocalDesc(){
		return LanguageManager.GetInstance().GetText(desc_);
	}

	public int GetRewardCoin(){
		return reward_.GetCoin();
	}
	
	public int GetRewardExp(){
		return reward_.GetExp();
	}
	
	public int GetCostPhysicalPower (){
		return reward_.GetCostPp();
	}
	
	public List<StoryEnemy> GetEnemies(){
		return enemies_;
	}
	
	public void AddEnemy(StoryEnemy enemy){
		enemies_.Add(enemy);
	}
	
	public StoryEnemy GetLastEnemy(){
		// Null when no enemy has been added.
		StoryEnemy enemy = null;
		if (enemies_.Count > 0) {
			enemy = enemies_[enemies_.Count-1];
		}
		return enemy;
	}
	
	public bool IsBoss(){
		return isBoss_;
	}
	
	public void SetBoss(bool val){
		isBoss_ = val;
	}

	public override string GetPrefab(){
		// Boss stories use the boss prefab set and the others use the normal set; both pick the
		// prefab by the node's current state.
		if (IsBoss()) {
			return GetBossPrefab();
		}
		return GetNormalPrefab();
	}

	public string GetNormalPrefab(){
		string prefab = null;
		switch(type_){
		case MapNodeType.fight:
			prefab = "GUI/Transcript/StoryFightNode";
			break;
		case MapNodeType.lockType:
			prefab = "GUI/Transcript/StoryLockNode";
			break;
		case MapNodeType.cleared:
			prefab = "GUI/Transcript/StoryClearedNode";
			break;
		}
		return prefab;
	}
	
	public string GetBossPrefab(){
		string prefab = null;
		switch(type_){
		case MapNodeType.fight:
			prefab = "GUI/Transcript/StoryBossFightNode";
			break;
		case MapNodeType.lockType:
			prefab = "GUI/Transcript/StoryBossLockNode";
			break;
		case MapNodeType.cleared:
			prefab = "GUI/Transcript/StoryBossClearedNode";
			break;
		}
		return prefab;
	}

	public override string GetGameObjectId(){
		// For example, chapter 100 and story 101 give "StoryNode_100_101".
		return "StoryNode_" + chapterId_ + "_" + storyId_;
	}
}
