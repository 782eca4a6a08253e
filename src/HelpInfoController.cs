/*
 * Detail panel for one help entry. Create instantiates the prefab, and Init stores the entry, sets
 * its title and the close label, adds one HelpInfoItemController per sub-entry under the table,
 * and then repositions the table.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpInfoController : UIMaskComponent {

	private static string GUI_PATH = "GUI/Help/HelpInfoPanel";
	
	public Transform tilteTrans;
	public Transform closeTrans;
	
	public UITable table;

	private HelpTipInfo info_;

	public static HelpInfoController Create(HelpTipInfo helpInfo) {
		GameObject go = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		HelpInfoController controller = go.GetComponent<HelpInfoController>();
		controller.Init(helpInfo);
		
		return controller;
	}
	
	public void Init(HelpTipInfo helpInfo) {
		info_ = helpInfo;

		NGUIUtility.SetLabelText(info_.GetTitle(), tilteTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeTrans);

		List<HelpTipSubInfo> content = info_.GetContent();
		foreach (HelpTipSubInfo item in content) {
			HelpInfoItemController.Create(item, table.gameObject);
		}
		
		table.Reposition();
	}
	
	public void OnClose() {
		// Ends through EndWithMask, which leaves the shared mask layer shown when this panel is
		// destroyed.
		EndWithMask();
	}
}
