/*
 * Shows a recruit chooser with localized title, bar, prison and close labels. Picking bar or
 * prison opens that screen, keeping the mask layer, and then closes the chooser with its mask.
 * Closing directly also resets the session's living-cabin recruit flag.
 */
using UnityEngine;

public class BarOrPrisonController : UIMaskComponent
{
	private static string GUI_PATH = "GUI/Sailor/BarOrPrisonPanel";
	
	public Transform titleTrans;
	public Transform barTrans;
	public Transform prisonTrans;
	public Transform closeTrans;

	public static BarOrPrisonController Create ()
	{
		GameObject obj = Instantiate (Resources.Load (GUI_PATH)) as GameObject;
		BarOrPrisonController controller = obj.GetComponent<BarOrPrisonController> ();
		controller.Init ();
		return controller;
	}

	public override void Start ()
	{
		base.Start ();
	}

	private void Init ()
	{
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_sailor_recruit_title"), titleTrans);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_button_bar"), barTrans);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_button_prison"), prisonTrans);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_button_close"), closeTrans);
	}
	
	public void OnClose ()
	{
		SessionManager.GetInstance ().SetLivingCabinRecruit (false);
		EndWithMask ();
	}

	public void OnBar ()
	{
		// Creates the next screen before this one ends, so a masked panel stays on screen
		// throughout.
		BarController.Create().SetIsHideMaskLayer(false);
		EndWithMask ();
	}

	public void OnPrison ()
	{
		PrisonController.Create().SetIsHideMaskLayer(false);
		EndWithMask ();
	}
}
