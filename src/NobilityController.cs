/*
 * Create loads the panel prefab and fills it at once through Init. Init writes the fixed captions,
 * then the names of the ranks at the player's level and at level + 1, both looked up in
 * NobilityManager. If level + 1 has no rank, the next slot shows the max-rank text instead.
 * OnClose chooses between EndWithMask and End by the number of open UIs.
 */
using UnityEngine;

// The player's nobility rank and the next one, from the nobility config.
public class NobilityController : UIRootComponent
{
	private const string GUI_PATH = "GUI/User/NobilityPanel";

	public Transform titleTrans;
	public Transform currentLabelTrans;
	public Transform currentNameTrans;
	public Transform nextLabelTrans;
	public Transform nextNameTrans;

	public static NobilityController Create()
	{
		GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		NobilityController controller = go.GetComponent<NobilityController>();
		controller.Init();
		return controller;
	}

	public void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_nobility_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_current_nobility"), currentLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_next_nobility"), nextLabelTrans);

		int level = PlayerInfo.GetInstance().GetNobilityLevel();
		NGUIUtility.SetLabelText(GetName(level), currentNameTrans);
		// At the top rank, level + 1 has no config entry, so Get returns null.
		NobilityInfo next = NobilityManager.GetInstance().Get(level + 1);
		if (next != null)
		{
			NGUIUtility.SetLabelText(next.GetLocalName(), nextNameTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_nobility_max_notify"), nextNameTrans);
		}
	}

	/// <summary>
	/// A level missing from the config gives an empty string, so the label is blank rather than
	/// null.
	/// </summary>
	private string GetName(int level)
	{
		NobilityInfo info = NobilityManager.GetInstance().Get(level);
		if (info == null)
		{
			return string.Empty;
		}
		return info.GetLocalName();
	}

	// Opened from the user info panel, which closed keeping the mask.
	public void OnClose()
	{
		if (UIManager.GetInstance().GetUICount() > 2)
		{
			EndWithMask();
		}
		else
		{
			End();
		}
	}
}
