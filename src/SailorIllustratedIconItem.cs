/*
 * Shows one partner member's icon in the collection detail: normal if the current ship has that
 * icon, grayed out otherwise. A tap shows a short tip naming the sailor and the chapter it comes
 * from.
 */
using UnityEngine;

public class SailorIllustratedIconItem : MonoBehaviour {
	public Transform iconTrans;
	private int icon_;

	public void Init(int icon) {
		icon_ = icon;

		CSNameIconHelper helper = new CSNameIconHelper();
		if(PlayerInfo.GetInstance().GetCurShip().IsSailorIconIn(icon_)) {
			helper.SetNormalIcon(icon_, iconTrans, true);
		} else {
			helper.SetGrayIcon(icon_, iconTrans, true);
		}
	}

	public void OnIconSelect(GameObject selectIconObj)
	{
		// The sailor is looked up again by the stored icon id, which must belong to a known
		// sailor.
		SailorInfo info = SailorTokenManager.GetInstance().GetSailorByIcon(icon_);

		string text = string.Format(LanguageManager.GetInstance().GetText("light_tip_illustrated_icon_select_info"), info.GetLocalName(), GetChapterName(info.GetStoryId()));	   		
		LightTipController.Create(text, 20, transform.position);
	}


	public string GetChapterName(int storyId) {
		// A story with no chapter falls back to a fixed notice text.
		Chapter chapter = TranscriptManager.GetInstance().GetChapterByStoryId(storyId);
		if(chapter != null) {
			return chapter.GetLocalName();
		} else {
			return LanguageManager.GetInstance().GetText("dialog_sailor_token_activity_notify");
		}
	}
}
