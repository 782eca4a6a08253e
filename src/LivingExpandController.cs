/*
 * Shows a confirmation dialog for expanding living space. Create loads the panel prefab and calls
 * Init, which sets the localized title, button and subtitle texts, a build-time line and a
 * coin-cost line from the given config, and stores the confirm callback. OnConfirm passes this
 * panel's GameObject to that callback and then closes the panel with the mask, while OnClose only
 * closes it.
 */
using UnityEngine;

public class LivingExpandController : UIMaskComponent {
	
	private static string GUI_PATH = "GUI/Sailor/LivingExpandPanel";
	
	public Transform subTitleLabelTrans;
	public Transform titleTrans;
	public Transform enterTrans;
	public Transform cancelTrans;
	public UILabel contentValueLabel;	
	public UILabel timeLabel;
	public TableAdjust consumeTable;
	
	/// <summary>
	/// The number and the localized unit follow ", " directly: a time of 5 gives ", 5" with the
	/// unit text joined straight after, and no space between them.
	/// </summary>
	protected static string REQUIREMENT_FORMAT = ", {0}{1}";
	private CabinValueConfig levelValueConfig_;
	protected SystemDelegate.GoDelegate confirmFun_;
	
    public static LivingExpandController Create(
			CabinValueConfig levelValueConfig,
			int expandCount,
			SystemDelegate.GoDelegate confirmFun)
    {
        GameObject gameObject = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        LivingExpandController livingExpandController = gameObject.GetComponent<LivingExpandController>();
        livingExpandController.Init(levelValueConfig, expandCount, confirmFun);
        return livingExpandController;
    }
	
    private void Init(
			CabinValueConfig levelValueConfig,
			int expandCount,
			SystemDelegate.GoDelegate confirmFun)
	{		
		levelValueConfig_ = levelValueConfig;		
		confirmFun_ = confirmFun;
		
		// language		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_confirm_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_enter"), enterTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), cancelTrans);		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_cabin_living_expand_confirm"), subTitleLabelTrans);
		
		// The build time is divided by 60 to give minutes, so an integer build time of 150 gives
		// 2. A result of 0 or less takes the seconds branch, which shows the raw buildTime_
		// instead.
		int time = System.Convert.ToInt32( levelValueConfig_.buildTime_ / 60);

		if (time > 0) {
			timeLabel.text = string.Format (REQUIREMENT_FORMAT, time, LanguageManager.GetInstance ().GetText ("dialog_time_min"));
		} else {
			timeLabel.text = string.Format (REQUIREMENT_FORMAT,  levelValueConfig_.buildTime_ , LanguageManager.GetInstance ().GetText ("dialog_time_sec"));
		}
		contentValueLabel.text = string.Format (LanguageManager.GetInstance().GetText ("dialog_living_cabin_expand_requirement_notify"), 
			levelValueConfig_.costCoin_.ToString ());
		// Called after the labels are filled, so the table lays them out with their new text.
		consumeTable.Reposition();
	}		
	
	public void OnConfirm() {
		// The callback runs before EndWithMask, while this panel's gameObject is still there to
		// pass.
		confirmFun_(gameObject);
		EndWithMask();	
	}
	
	public void OnClose() {		
		EndWithMask();
	}
}
