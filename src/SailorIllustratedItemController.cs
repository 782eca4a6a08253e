/*
 * One tappable entry in the collection list. Create instantiates the prefab under the list, sets z
 * to -1 and runs Init, which shows the sailor's icon and tints it when the current ship has no
 * sailor with that icon. Taps reach OnButtonDown, which passes this item to the callback given to
 * Create. The owner then uses GetData and SetSelect to show the details and swap the background
 * sprite.
 */
using UnityEngine;

public class SailorIllustratedItemController : MonoBehaviour {
	private static string GUI_PATH = "GUI/Sailor/Illustrated/SailorIllustratedItem";

	private static string SPRITE_SELECTED = "box_selected";
	private static string SPRITE_NORMAL = "box_normal";

	public Transform iconTrans;
	public Transform backgroundTrans;

	private SailorInfo item_;

	public delegate void SailorIllDelegate(SailorIllustratedItemController item);
	private SailorIllDelegate callback_;

	private static Color INVIDE_COLOR = new Color(0.38039216f, 0.34901962f, 0.34901962f, 1);
	
	public static SailorIllustratedItemController Create(SailorInfo item, SailorIllDelegate callback, GameObject parent) {
		GameObject gameObj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		// Parenting comes before the z change, so the -1 is applied in the list's local space.
		NGUIUtility.SetParent(gameObj, parent);
		Vector3 pos = gameObj.transform.localPosition;
		pos.z = -1;
		gameObj.transform.localPosition = pos;
		SailorIllustratedItemController controller = gameObj.GetComponent<SailorIllustratedItemController>();
		controller.Init(item, callback);
		return controller;
	}
	
	private void Init(SailorInfo item, SailorIllDelegate callback) {
		item_ = item;
		callback_ = callback;
		
		NGUIUtility.SetSprite(item_.GetIconImage(), iconTrans);

		// Sailors the ship doesn't have keep their icon but are tinted with INVIDE_COLOR.
		if(!PlayerInfo.GetInstance().GetCurShip().HasSailorWithIcon(item_.GetIcon())) {
			NGUIUtility.SetWidgetColor(INVIDE_COLOR, iconTrans);
		}
	}
	
	public void SetSelect(bool val) {
		// Selection only swaps the background sprite; the icon is left as Init set it.
		if(val) {
			NGUIUtility.SetSprite(SPRITE_SELECTED, backgroundTrans, true);
		} else {
			NGUIUtility.SetSprite(SPRITE_NORMAL, backgroundTrans, true);
		}
	}
	
	public SailorInfo GetData() {
		return item_;
	}
	
	public void OnButtonDown(GameObject sender) {
		// Without a callback, taps are ignored.
		if(callback_ == null) {
			return;
		}
		
		callback_(this);
	}
}
