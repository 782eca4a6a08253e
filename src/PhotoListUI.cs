/*
 * Init builds one cell per portrait id from 1 to PHOTO_COUNT, cloning prePhotoItem under the grid.
 * Each cell is named by its id, gets its icon, and shows its Select mark only for the owner's
 * current portrait. photos_ maps each cell back to its id. A tap looks the cell up, hands the id
 * to the owner and closes the panel; an object not in the map is ignored.
 */
using UnityEngine;
using System.Collections.Generic;

// Portrait choice of character creation: one cell a portrait; tapping one gives it to the new
// character and closes the list.
public class PhotoListUI : UIMaskComponent
{
	private const string GUI_PATH = "GUI/Login/PhotoListPanel";
	// Portraits 1 to 7, the ones GameCreateUI picks a random start from.
	private const int PHOTO_COUNT = 7;
	private const string ICON_NAME = "Icon";
	private const string SELECT_NAME = "Select";

	public Transform titleTrans;
	public UIGrid photoGrid;
	public GameObject prePhotoItem;

	private GameCreateUI owner_;
	private Dictionary<GameObject, int> photos_ = new Dictionary<GameObject, int>();

	public static PhotoListUI Create(GameCreateUI owner)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		PhotoListUI controller = go.GetComponent<PhotoListUI>();
		controller.Init(owner);
		return controller;
	}

	public void Init(GameCreateUI owner)
	{
		owner_ = owner;
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_select_photo"), titleTrans);

		for (int id = 1; id <= PHOTO_COUNT; ++id)
		{
			GameObject item = (GameObject)Instantiate(prePhotoItem);
			NGUIUtility.SetParent(item, photoGrid.gameObject);
			// z is set after SetParent, because SetParent restores the template's local position.
			item.transform.localPosition = NGUIUtility.GetRefineVec(item.transform.localPosition, Vector3Flag.z, -1);
			item.name = id.ToString();
			NGUIUtility.SetSprite(GlobalConfig.GetPhotoNameById(id), item.transform.Find(ICON_NAME));
			NGUITools.SetActive(item.transform.Find(SELECT_NAME).gameObject, owner_.GetPhotoId() == id);
			UIEventListener.Get(item).onClick = OnSelectPhoto;
			photos_[item] = id;
		}
		// The grid lays the cells out once, after all of them have been added.
		photoGrid.Reposition();
	}

	public void OnSelectPhoto(GameObject item)
	{
		int id;
		if (!photos_.TryGetValue(item, out id))
		{
			return;
		}
		owner_.SetPhotoID(id);
		End();
	}
}
