/*
 * Opens one chapter's stage map. Init loads the chapter's map sprite and title, marks each story
 * as cleared, current or locked against the player's progress, and spawns clickable nodes for all
 * but the locked ones. It then starts the occupation display and adds the elite entry when a
 * template is given. Node objects are named after their story so that a click can be mapped back
 * to its Story.
 */
using UnityEngine;

public class MapStoryController : UIRootComponent {
	private const string GUI_PATH = "GUI/Transcript/MapStoryController";
	private const string STAR_PATH = "GUI/Transcript/SailorStar{0}";
	private const int FIRST_STORY_ID = 101;

	public GameObject mapLayer;
	public GameObject mapSprite;
	public UILabel titleLabel;
	
	public GameObject eliteStoryLight;
	private GameObject preEliteNode_;

	public BaseSocietyOccupyNode occupyNode;
	
	private int chapterId_;
	private const string SINGLE_FORMAT = "0{0}.{1}";
	private const string DOUBLE_FORMAT = "{0}.{1}";
	
	public static MapStoryController Create(int chapterId, GameObject preEliteNode){
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH));
		MapStoryController controller = obj.GetComponent<MapStoryController>();
		controller.Init(chapterId, preEliteNode);
		return controller;
	}

	public void Init(int chapterId, GameObject preEliteNode){
		SetChapterId(chapterId);
		preEliteNode_ = preEliteNode;
		Chapter chapter = TranscriptManager.GetInstance().GetChapter(chapterId_);
		
		NGUIUtility.AddSprite(mapSprite, chapter.GetMapAtlasPath(), chapter.GetMapSpriteName());
		
		string chapterName = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(chapterId_));
		string format = DOUBLE_FORMAT;
		// Title numbers are one-based and padded; for example, index 2 puts "03." before the name.
		// On the platform checked by IsGarvofenPlatform, the name is shown alone.
		if (chapter.GetIndex()+1 < 10) {
			format = SINGLE_FORMAT;
		}
		if(GamePlatform.GetInstance().IsGarvofenPlatform())
		{
			titleLabel.text = chapterName;
		}else
			titleLabel.text = string.Format(format, chapter.GetIndex()+1, chapterName);
		
		int curChapterId = PlayerInfo.GetInstance().GetChapterId();
		int curStoryId = PlayerInfo.GetInstance().GetStoryId();
		
		bool isPassed = false;
		// Every story of an earlier chapter is cleared; in the player's own chapter, each story is
		// compared with the current story id.
		if (chapterId_ < curChapterId) {
			isPassed = true;
		}
		
		System.Collections.Generic.List<Story> stories = TranscriptManager.GetInstance().GetStories(chapterId_);
		foreach(Story story in stories){
			if (isPassed) {
				story.SetClearedType();
			} else if (story.GetStoryId() < curStoryId) {
				story.SetClearedType();
			} else if (story.GetStoryId() == curStoryId) {
				story.SetFightType();
			} else {
				story.SetLockType();
			}
			
			if (!story.IsLock()) {
				CreateNode(story);
			}
		}
		//根据章节id开始占领
		occupyNode.StartOccupied(chapterId_);
		
		// Without an elite template, both the elite entry and its light are skipped.
		if (preEliteNode == null) {
			Debug.Log("elite node is null");
			return;
		}
		
		GameObject eliteNode = HTUtility.BuildPrefab(preEliteNode, gameObject.transform);
		UIButtonMessage eliteStoryMessage = eliteNode.GetComponent<UIButtonMessage>();
		eliteStoryMessage.target = gameObject;
		
		if (EliteStoryManager.GetInstance().IsEliteStoryUnlock(chapterId_)) {
			HTUtility.BuildPrefab(eliteStoryLight, eliteNode.transform);
		}
	}
	
	public override void OnResume (){
		base.OnResume ();
		occupyNode.Resume();
	}

	public void OnClose(){
		EndWithMask();
	}
	
	public void OnSelectFirstNode(){
		GameObject obj = StoryController.Create(TranscriptManager.GetInstance().GetStory(FIRST_STORY_ID)).gameObject;
		if (GuideManager.GetInstance().IsWorking()) {
			NavigatorManager.GetInstance().PushUI(obj);	
		}	
	}
	
	public void OnSelectNode(GameObject levelNode){
		BaseSocietyOccupyNode occupier = gameObject.GetComponent<BaseSocietyOccupyNode>();

		Story story = TranscriptManager.GetInstance().GetStoryWithGameObjectId(levelNode.name);
		StoryController.Create(story).SetIsMySocietyOccupy(occupier.IsOccupyAdd());
	}
	
	public void OnSelectEliteNode(GameObject eliteNode){
		if (EliteStoryManager.GetInstance().IsEliteStoryUnlock(chapterId_)) {
			EliteStoryController.Create(chapterId_);
			// The elite screen replaces this one, so this screen closes itself.
			OnClose();
		}else{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("elite_story_lock_tip"));
		}
	}
		
	public void CreateNode(Story node){
		StoryEnemy enemy = node.GetLastEnemy();
		
		GameObject obj;
		// A last enemy of four stars or more gets the boss variant of the prefab for the story's
		// state.
		if (enemy.GetStar() >= 4) {
			obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(node.GetBossPrefab()));
		} else {
			obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(node.GetPrefab()));
		}
		// This name is what OnSelectNode later passes to GetStoryWithGameObjectId.
		obj.name = node.GetGameObjectId();
		// The scale is saved because assigning transform.parent keeps the world scale, which
		// changes localScale under the new parent.
		Vector3 scale = obj.transform.localScale;
		obj.transform.parent = mapLayer.transform;
		obj.transform.localPosition = new Vector3(node.GetX(), node.GetY(), -1);
		obj.transform.localScale = scale;
		
		AddStar(enemy.GetStar(), obj.transform.FindChild("StarPoint"));
		
		UIButtonMessage message = obj.GetComponent<UIButtonMessage>();
		if (null != message) {
			message.target = gameObject;
		}
	}

	private void AddStar(int star, Transform starPoint){
		// Loads the star prefab by count; for example, 3 loads GUI/Transcript/SailorStar3.
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(string.Format(STAR_PATH, star)));
		NGUIUtility.SetParent(obj, starPoint.gameObject);
	}

	public void SetChapterId(int val){
		chapterId_ = val;
	}
}
