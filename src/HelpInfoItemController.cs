/*
 * Renders one section of a help detail panel. It shows a colored title whose measured width sizes
 * the background sprite, and a body label built from the sub-entry's lines, each tinted and
 * followed by a newline.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class HelpInfoItemController : MonoBehaviour {

	#region FORMAT
	private const string TITLE_FORMAT = "[eea642]{0}[-]";
	private const string CONTENT_ITEM_FORMAT = "[d1c1b8]{0}[-]\n";
	#endregion

	#region UI SIZE
	/// <summary>
	/// Padding added on each side of the title; the background width never goes below
	/// BACKGROUND_MIN_WIDTH.
	/// </summary>
	private const int BACKGROUND_GAP = 25;
	private const int BACKGROUND_MIN_WIDTH = 110;
	#endregion

	private const string GUI_PATH = "GUI/Help/HelpInfoItem";
	
	public UILabel titleUILabel;
	
	public Transform contentTrans;
	
	public UISprite backgroundSprite;
	
	private HelpTipSubInfo item_;
	
	public static HelpInfoItemController Create(HelpTipSubInfo helpInfo, GameObject parent) {
		GameObject go = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		NGUIUtility.SetParent(go, parent);
		
		go.transform.localPosition = NGUIUtility.GetRefineVec(go.transform.localPosition, Vector3Flag.z, -1f);
		
		HelpInfoItemController controller = go.GetComponent<HelpInfoItemController>();
		controller.Init(helpInfo);
		
		return controller;
	}
	
	public void Init(HelpTipSubInfo helpInfo) {
		item_ = helpInfo;

		NGUIUtility.SetLabelText(string.Format(TITLE_FORMAT, item_.GetTitle()), titleUILabel.transform);

		// The size is read right after the title text is set, so it measures the new text.
		Vector2 titleSize = titleUILabel.relativeSize;

		// The value passed for x is max(title width × label scale + 2×25, 110). A scaled title of
		// 40 gives max(90, 110) = 110, and one of 100 gives 150.
		backgroundSprite.transform.localScale = NGUIUtility.GetRefineVec(backgroundSprite.transform.localScale, Vector3Flag.x, Mathf.Max((titleSize.x * titleUILabel.cachedTransform.localScale.x) + BACKGROUND_GAP * 2, BACKGROUND_MIN_WIDTH));

		// Every line, the last included, ends with a newline; an empty content list gives an empty
		// body.
		StringBuilder text = new StringBuilder();
		List<string> content = item_.GetContent();
		foreach (string itemString in content) {

			text.Append(string.Format(CONTENT_ITEM_FORMAT, itemString));
		}
		
		NGUIUtility.SetLabelText(text.ToString(), contentTrans);
	}

	/// <summary>
	/// Detaching first takes the item out of its parent's children at once, because Destroy only
	/// completes later in the frame.
	/// </summary>
	public void End() {
		transform.parent = null;
		Destroy(gameObject);
	}
}
