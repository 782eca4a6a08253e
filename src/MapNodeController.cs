/*
 * Instantiates one chapter node on the chapter map and styles it from its Chapter: a numbered
 * localized name, a flag sprite for the current or cleared state and, for cleared chapters, a
 * status sprite from EliteStoryManager. A new node is revealed piece by piece by a HOTween
 * sequence. Clicks reach MapController through the stored callback, which reads the chapter back
 * with GetData.
 */
using UnityEngine;
using Holoville.HOTween;

public class MapNodeController : ListItemController {
	private const string GUI_PATH = "GUI/Transcript/ChapterNode";
	
	private const string FIGHT_SPRITE_NAME = "chapter_play_enable";
	private const string CLEARED_SPRITE_NAME = "chapter_play_win";
	
	private const string PLAYING_ELITE_SPRITE_NAME = "elite_playing";
	private const string PASS_ELITE_SPRITE_NAME = "elite_pass";
	private const string LOCK_ELITE_SPRITE_NAME = "elite_lock";
	private const string NO_ELITE_SPRITE_NAME = "elite_no";
	
	private const string STORY_PREFIX_NAME = "story_";
	
	public UISprite flagSprite;
	
	public UISprite traySprite;
	
	public UISprite statusSprite;
	
	public UILabel nameLabel;
	
	private Chapter item_;
	
	public static MapNodeController Create(Chapter chapter, ListItemController.ListDelegate callback, GameObject parent, Vector3 localPos, bool isNewNode){
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(obj, parent);
		// The z value is forced to -1; only the anchor's x and y are used.
		obj.transform.localPosition = new Vector3(localPos.x, localPos.y, -1);
		MapNodeController controller = obj.GetComponent<MapNodeController>();
		controller.Init(chapter, callback, isNewNode);
		return controller;
	}

	public void Init(Chapter chapter, ListItemController.ListDelegate callback, bool isNewNode){
		item_ = chapter;
		callback_ = callback;
		
		string text = LanguageManager.GetInstance().GetText(STORY_PREFIX_NAME + item_.GetNodeName());
		
		// Numbers are one-based and padded to two digits: index 4 puts "05 " before the name, and
		// index 11 puts "12 ".
		if (item_.GetIndex() + 1 < 10) {
			text = "0" + (item_.GetIndex() + 1) + " " + text;
		} else {
			text = item_.GetIndex() + 1 + " " + text;
		}
		
		nameLabel.text = text;
		
		// Only fight and cleared chapters get sprites set here, and the fight node hides its
		// status sprite.
		if (item_.IsFight()) {
			NGUIUtility.SetSprite(FIGHT_SPRITE_NAME, flagSprite.transform, true);
			statusSprite.gameObject.SetActive(false);
		} else if(item_.IsCleared()){
			NGUIUtility.SetSprite(CLEARED_SPRITE_NAME, flagSprite.transform, true);
			if (EliteStoryManager.GetInstance().IsEliteStoryUnlock(item_.GetChapterId() )) {
				if (EliteStoryManager.GetInstance().IsFighting(item_.GetChapterId() )) {
					NGUIUtility.SetSprite(PLAYING_ELITE_SPRITE_NAME, statusSprite.transform);
				}else{
					NGUIUtility.SetSprite(PASS_ELITE_SPRITE_NAME, statusSprite.transform);
				}
			}else if(EliteStoryManager.GetInstance().IsNoEliteStory( item_.GetChapterId()) ){
				NGUIUtility.SetSprite(NO_ELITE_SPRITE_NAME, statusSprite.transform);
			}else{
				NGUIUtility.SetSprite(LOCK_ELITE_SPRITE_NAME, statusSprite.transform);
			}
		}
		
		if (isNewNode) {
			// The node starts invisible; the tweens to white below bring the alpha back to 1.
			flagSprite.alpha = 0;
			traySprite.alpha = 0;
			Color color = nameLabel.color;
			nameLabel.alpha = 0;
			
			Vector3 localPos = flagSprite.transform.localPosition;
			// Raises the flag by 80% of its own y (for example, 20 becomes 36), so the later tween
			// back to localPos drops it into place.
			flagSprite.transform.localPosition = new Vector3(localPos.x, localPos.y + localPos.y * 0.8f, localPos.z);
			
			Vector3 orginalLocalScale = flagSprite.transform.localScale;
			
			// Appended tweens run one after another: tray fade, flag fade, flag drop, a 90% squash
			// played there and back, then the label fading to its saved color.
			Sequence sequence = new Sequence();
			sequence.Append(HOTween.To(traySprite, 0.3f, new TweenParms().Prop("color", Color.white)));
			sequence.Append(HOTween.To(flagSprite, 0.3f, new TweenParms().Prop("color", Color.white)));
			sequence.Append(HOTween.To(flagSprite.transform, 0.3f, new TweenParms().Prop("localPosition", localPos).Ease(EaseType.EaseInBack)));
			sequence.Append(HOTween.To(flagSprite.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(orginalLocalScale.x, orginalLocalScale.y * 0.9f, orginalLocalScale.z)).Loops(2, LoopType.Yoyo)));
			sequence.Append(HOTween.To(nameLabel, 0.8f, new TweenParms().Prop("color", color)));
			
			sequence.Play();
		}
	}
	
	public Chapter GetData(){
		return item_;
	}
}
