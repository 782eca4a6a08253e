/*
 * Drives the scrollable chapter map. PostStart marks every chapter as cleared, current or locked
 * against the player's chapter id, builds nodes and paths for the cleared and current ones, and
 * computes horizontal scroll bounds from the map sprite width. NextFrame tweens the layer to the
 * current chapter, and only when that tween ends does Update apply drag momentum clamped to those
 * bounds. Selecting a node opens a MapStoryController for its chapter.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class MapController : UIRootComponent {
	private const string GUI_PATH = "GUI/Transcript/MapController";
	private const int FIRST_CHAPTER_ID = 100;

	public GameObject mapLayer;
	public GameObject nodeHolder;
	public GameObject mapSprite;
	
	public Transform[] mapNodePos;
	public MapPathController[] mapPaths;
	
	[System.Serializable]
	public class EliteNodePair{
		public int id;
		public GameObject preNode;
	}
	public EliteNodePair[] preEliteNodeObjects;
	
	public float startPosX;
	public float startAnimTime = 0.6f;
	
	/// <summary>
	/// Horizontal velocity of the map layer; OnDrag adds to it, and Update moves the layer by it
	/// and decays it every frame.
	/// </summary>
	private float moveSpeedX_;
	private Chapter lastNode_;
	private float minX_;
	private float maxX_;
	private float movingSmooth_ = 0.015f;
	
	private Camera camera_;
	private bool isDraging_;
	/// <summary>
	/// Set only by FinishAnim and cleared by Init and OnClose; while it is false, Update neither
	/// moves nor clamps the layer, so the tweens keep full control.
	/// </summary>
	private bool isLock_;
	private float animOverPosX_;
	public TreasureAnim treasureAnim;
	private ChatWidgetController chatWidgetController_;
	
	
	public static MapController Create(){
		GameObject map = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH));
		MapController controller = map.GetComponent<MapController>();
		controller.Init();
		return controller;
	}

	public void Init(){
		isLock_ = false;
		GUIHelpManager.GetInstance().SetMapController(this);
	}
	
	public override void PostStart (){
		AudioManager.GetInstance().PlayStoryMusic();
		camera_ = UIManager.GetInstance().GetUICamera().camera;
		
		float sx = mapSprite.transform.localScale.x;
		// Half the amount by which the sprite is wider than the visible width in UI units. For
		// example, a sprite width of 2000 with a 960-wide view gives a delta of 520, so minX_ =
		// -1480 and maxX_ = -520.
		float delta = Mathf.Abs(sx - camera_.pixelWidth / UIManager.GetInstance().GetScale())/2;
		
		minX_ = -Mathf.Abs(sx - delta);
		maxX_ = -delta;
		
		int chapterId = PlayerInfo.GetInstance().GetChapterId();
		
		System.Collections.Generic.List<Chapter> chapterList = new System.Collections.Generic.List<Chapter>();
		System.Collections.Generic.Dictionary<int,Chapter> chapters = TranscriptManager.GetInstance().GetChapters();
		foreach (System.Collections.Generic.KeyValuePair<int,Chapter> pair in chapters) {
			Chapter node = pair.Value;
			// Later chapters are only marked locked and get no node or path.
			if (pair.Key < chapterId) {
				node.SetClearedType();
				chapterList.Add(node);
			} else if (pair.Key == chapterId) {
				node.SetFightType();
				chapterList.Add(node);
				lastNode_ = node;
			} else {
				node.SetLockType();
			}
		}
		
		foreach (MapPathController mapPath in mapPaths) {
			mapPath.Unactive();
		}
		
		if (GuideManager.GetInstance().IsWorking()) {
			SessionManager.GetInstance().SetOpenNode(true);
		}
		
		foreach (Chapter node in chapterList) {
			// The current node is left out here so that OpenNewNode can reveal it with its path
			// animation instead.
			if (SessionManager.GetInstance().IsOpenNode() && lastNode_ == node) {
				continue;
			}
			CreateNode(node, false);
			CreatePath(node, false);
		}
		
		// If no chapter matches the player's id, the layer still scrolls to the chapter that
		// TranscriptManager reports as last.
		if (lastNode_ == null) {
			lastNode_ = TranscriptManager.GetInstance().GetLastChapter();
		}
		
		if (lastNode_ != null) {
			animOverPosX_ = -mapNodePos[lastNode_.GetIndex()].transform.position.x;
		}
		
		mapLayer.transform.localPosition = NGUIUtility.GetRefineVec(mapLayer.transform.localPosition, Vector3Flag.x, startPosX);
		
		if (SessionManager.GetInstance().IsOpenNode()) {
			SessionManager.GetInstance().SetOpenNode(false);
			OpenNewNode();
		}
		chatWidgetController_ = ChatWidgetController.Create(0);
	}

	public override void NextFrame (){
		Vector3 destPos = mapLayer.transform.position;
		destPos.x = animOverPosX_;
		HOTween.To(mapLayer.transform, startAnimTime, new TweenParms().Prop("position", destPos).OnComplete(FinishAnim)).Play();
	}

	public void FinishAnim(){
		isLock_ = true;
	}
	
	public void Update (){
		if (!isLock_) {
			return;
		}
		
		Vector3 pos = mapLayer.transform.position;
		pos.x += moveSpeedX_ * Time.deltaTime;
		mapLayer.transform.position = pos;
		// At 60 fps Time.deltaTime is about 0.0167, so the speed is multiplied by about 0.9 each
		// frame.
		moveSpeedX_ *= 1f - Time.deltaTime * 6f;
		
		UpdateBound();
	}
	
	private void OpenNewNode(){
		StartCoroutine(OpenNewNodeStep());
	}

	/// <summary>
	/// The path animates first. Index 0 has no path, so the extra one-second wait is skipped and
	/// the node appears after the first half second.
	/// </summary>
	private IEnumerator OpenNewNodeStep(){
		yield return new WaitForSeconds(0.5f);
		CreatePath(lastNode_, true);
		
		if (lastNode_.GetIndex() > 0) {
			yield return new WaitForSeconds(1f);
		}
		OpenNewNodeCallback();
	}
	
	private void OpenNewNodeCallback(){
		CreateNode(lastNode_, true);
	}
	
	public void OnClick(){
		Ray ray = camera_.ScreenPointToRay(UICamera.lastTouchPosition);
		// Only colliders on the gui layer count, and the first one in the returned array that is
		// not the map itself is taken.
		foreach(RaycastHit hit in Physics.RaycastAll(ray, Mathf.Infinity, 1 << LayerMask.NameToLayer("gui"))){
			if (hit.collider.gameObject != gameObject) {
				SendSelectNode(hit.collider.gameObject);
				break;
			}
		}
		
		// Cleared after the tap, so a click that ends a drag is swallowed but the next click goes
		// through.
		isDraging_ = false;
	}

	private void SendSelectNode(GameObject target){
		if (isDraging_) {
			return;
		}
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnDrag(Vector2 delta){
		// Drag pixels become velocity; for example, a 100-pixel drag frame adds 1.5 to
		// moveSpeedX_.
		moveSpeedX_ += delta.x * movingSmooth_;
		isDraging_ = true;
	}

	/// <summary>
	/// Hitting either edge also zeroes the velocity, so momentum does not keep pushing against the
	/// bound.
	/// </summary>
	private void UpdateBound(){
		if (mapLayer.transform.localPosition.x > maxX_) {
			moveSpeedX_ = 0;
			mapLayer.transform.localPosition = NGUIUtility.GetRefineVec(mapLayer.transform.localPosition,Vector3Flag.x,maxX_);
		}
		
		if (mapLayer.transform.localPosition.x < minX_) {
			moveSpeedX_ = 0;
			mapLayer.transform.localPosition = NGUIUtility.GetRefineVec(mapLayer.transform.localPosition,Vector3Flag.x,minX_);
		}
	}
	
	public void OnClose(){
		isLock_ = false;
		AudioManager.GetInstance().PlayMainMusic();
		Vector3 destPos = mapLayer.transform.localPosition;
		destPos.x = startPosX;
		// End runs only after the layer has tweened back to startPosX.
		HOTween.To(mapLayer.transform, startAnimTime, new TweenParms().Prop("localPosition", destPos).OnComplete(End)).Play();
		if (chatWidgetController_ != null) {
			chatWidgetController_.End();
		}	
	}
	
	public void OnTreasure(){
		if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfTreasure) {
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_treasure_no_enough_level"), GlobalConfigManager.BaseLevelOfTreasure));
			return;
		}
		TreasureController.Create(this);
	}
	
	public MapStoryController OpenHistory(int chapterId){
		MapStoryController controller = OnSelectNodeByChapterId(chapterId);
		return controller;
	}

	public MapStoryController OnSelectNodeByChapterId(int chapterId){
		return MapStoryController.Create(chapterId, GetPreEliteNode(chapterId));
	}

	public void OnSelectFirstNode(){
		GameObject obj = MapStoryController.Create(FIRST_CHAPTER_ID, GetPreEliteNode(FIRST_CHAPTER_ID)).gameObject;
		if (GuideManager.GetInstance().IsWorking()) {
			NavigatorManager.GetInstance().PushUI(obj);	
		}
	}
		
	public void OnSelectNode(ListItemController item){
		MapNodeController controller = (MapNodeController)item;
		OnSelectNodeByChapterId(controller.GetData().GetChapterId());
	}
	
	public void CreateNode(Chapter node,bool isNewNode){
		MapNodeController.Create(node, OnSelectNode, nodeHolder, mapNodePos[node.GetIndex()].transform.localPosition, isNewNode);
	}
	
	public void CreatePath(Chapter node, bool isNewNode){
		int index = node.GetIndex();
		// mapPaths[index-1] belongs to the node at index, and the node at index 0 has no path.
		// Display shows the path whole, while DoAnim reveals it gradually.
		if (index > 0) {
			if (!isNewNode) {
				mapPaths[index-1].Display();
			}else{
				mapPaths[index-1].DoAnim();
			}
		}
	}
	
	public void PlayTreasureGame(MiniJson.JsonValue json){
		StartCoroutine(DelayPlayTreasureBattle(json));
	}

	private IEnumerator DelayPlayTreasureBattle(MiniJson.JsonValue json){
		// Yielding a non-null value waits one frame; the battle scene loads only after
		// treasureAnim reports that it has finished.
		yield return 2;
		treasureAnim.gameObject.SetActive(true);
		treasureAnim.DoAnim();
		while(!treasureAnim.IsFinish()){
			yield return 2;
		}
		BattleParams battleParams = new BattleParams(BattleSourceType.treasure, json);
		int turnTotalCount = battleParams.GetRoundCount(BattleSourceType.treasure);
		battleParams.SetRoundCount(turnTotalCount);
		BattlePlayerScene battlePlayerScene = BattlePlayerScene.Create(battleParams);
		HTSceneManager.GetInstance().LoadScene(battlePlayerScene);
	}
	
	public GameObject GetPreEliteNode(int chapterId){
		// Returns the first matching pair's node, or null, in which case MapStoryController builds
		// no elite entry.
		foreach(EliteNodePair item in preEliteNodeObjects){
			if (item.id == chapterId) {
				return item.preNode;
			}
		}
		return null;
	}
}
