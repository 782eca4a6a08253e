/*
 * Opens the arena battle history window from a prefab and fills its grid with one item per record
 * held by ArenaManager. After the items exist, the grid is laid out once and the title and close
 * labels are localized; OnConfirm closes the window.
 */
using UnityEngine;

public class ArenaInfoListUI : UIRootComponent {

	public GameObject preItem;
	public UIGrid container;
	public Transform titleTrans;

	public Transform closeTrans;

	public static ArenaInfoListUI CreateListUI(GameObject preArenaInfoObj){

		GameObject obj = GameObject.Instantiate(preArenaInfoObj) as GameObject;
		ArenaInfoListUI arenaInfoList = obj.GetComponent<ArenaInfoListUI> ();
		arenaInfoList.Init ();
		return arenaInfoList;
	}
	
	public void Init() {
		
		ArenaInfo[] arenaInfoArray = ArenaManager.GetInstance().GetArenaInfoList();
		
		// Walks the array backwards, so the record that comes last in ArenaManager's sorted order
		// is created first.
		for(int i=arenaInfoArray.Length-1;i>=0;i--){			
			AreaInfoListItemController arenaInfoController = AreaInfoListItemController.Create(preItem,
			                                                                                   arenaInfoArray[i],
			                                                                                   container.gameObject);
		}

		// Called once after every item is created, so the grid lays them all out in one pass.
		container.Reposition();
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_arena_info_title"),titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"),closeTrans);
	}

	public void OnConfirm(){
		EndWithMask();
	}
}
