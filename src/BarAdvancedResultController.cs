/*
 * Shows the reward from an advanced bar refresh in a panel with four fixed token slots. Create
 * loads the panel prefab and calls Init, which sets the localized title, close and tip labels and
 * then fills the slots from the reward's items. Slot i shows item i. Slots past the item count are
 * blanked, and items past the fourth are not shown. OnClose closes the panel with its mask.
 */
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

public class BarAdvancedResultController : UIRootComponent
{
	private static string GUI_PATH = "GUI/Sailor/BarAdvancedResultPanel";
	private static int MAX_SIZE = 4;
	private static string NUM_FORMAT = "x{0}";
	
	public Transform titleLabelTrans;
	/// <summary>
	/// Sized by MAX_SIZE. RefreshUI indexes these entries directly, so the prefab must fill all
	/// four.
	/// </summary>
	public GameObject[] tokenObjs = new GameObject[MAX_SIZE];
	public Transform closeTrans;
	public Transform tipLabelTrans;
	
	private static string FIELD_ICON = "IconSprite";
	private static string FIELD_NAME = "NameLabel";
	private static string FIELD_NUM = "NumLabel";
	private static string FIELD_STAR_POINT = "StarPoint";
	
	private RewardInfo reward_;

	public static BarAdvancedResultController Create (RewardInfo reward)
	{
		GameObject obj = Instantiate (Resources.Load (GUI_PATH)) as GameObject;
		BarAdvancedResultController controller = obj.GetComponent<BarAdvancedResultController> ();
		controller.Init (reward);
		return controller;
	}

	private void Init (RewardInfo reward)
	{
		reward_ = reward;
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_bar_title"), titleLabelTrans);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_button_close"), closeTrans);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_bar_advanced_result_notify"), tipLabelTrans);
		RefreshUI ();
	}

	private void RefreshUI ()
	{
		List<KnapsackItem> sailors = reward_.GetItems ();
		for (int i = 0; i < MAX_SIZE; i++) {
			// Example: with 2 items, slots 0 and 1 get items and slots 2 and 3 get null and are
			// blanked.
			if (i > sailors.Count - 1) {
				AddToken (tokenObjs [i], null);
			} else {
				AddToken (tokenObjs [i], sailors [i]);
			}
		}
	}

	/// <summary>
	/// Expects the token to have children named IconSprite, NameLabel, NumLabel and StarPoint.
	/// </summary>
	public void AddToken (GameObject token, KnapsackItem item)
	{
		Transform icon = token.transform.FindChild (FIELD_ICON);
		Transform name = token.transform.FindChild (FIELD_NAME);
		Transform num = token.transform.FindChild (FIELD_NUM);
		GameObject starObj = token.transform.FindChild (FIELD_STAR_POINT).gameObject;
		if (item != null) {
			KnapsackItemHelper helper = KnapsackItemHelper.Create (item);
			SailorInfo sailor = helper.GetSailor ();
			NGUIUtility.SetSprite (sailor.GetIconImage (), icon);
			NGUIUtility.SetLabelText (helper.GetName (), name);
			// NUM_FORMAT turns a count of 3 into "x3".
			NGUIUtility.SetLabelText (string.Format (NUM_FORMAT, item.GetNum ()), num);
			// The star prefab path depends on the sailor's star count. The instance is placed
			// under the StarPoint child.
			GameObject sailorStar = Instantiate (Resources.Load (GlobalConfig.GetSailorStarPrefab (sailor.GetStar ()))) as GameObject;
			NGUIUtility.SetParent (sailorStar, starObj);
		} else {
			// An empty slot hides only the icon and clears both labels.
			NGUITools.SetActive (icon.gameObject, false);
			NGUIUtility.SetLabelText (string.Empty, name);
			NGUIUtility.SetLabelText (string.Empty, num);
		}
	}

	public void OnClose ()
	{
		EndWithMask ();
	}
}
