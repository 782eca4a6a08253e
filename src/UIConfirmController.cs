/*
 * Confirm dialog that hosts any widget. Create instantiates the panel, stores the confirm and
 * cancel callbacks, moves the given widget onto the mount point and sets the button labels. The
 * other factories first wrap text in a label prefab and then choose info mode and mask handling.
 * Each button calls its callback, if one is set, with the dialog object and then ends the dialog.
 * Whether ending hides the shared mask depends on SetIsHideMaskLayer.
 */
using UnityEngine;

public class UIConfirmController : UIMaskComponent {

	private const string PANELPATH = "GUI/UIConfirmPanel";
	private const string NULLTEXTLABEL = "GUI/UINullLabel";

	public Transform titleTrans;
	public Transform enterTrans;
	public Transform cancelTrans;

	public Transform mountTrans;

	public GameObject enterButtonObj;
	public GameObject closeButtonObj;
	
	#region void delegate
	protected SystemDelegate.GoDelegate confirmFun_;
	protected SystemDelegate.GoDelegate cancelFun_;
	#endregion

	#region Create
	/// <summary>
	/// Passes empty labels, so Init falls back to the default enter and close texts.
	/// </summary>
	public static UIConfirmController Create(SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, GameObject mountWidget, bool isInfo) {
		return Create(confirmFun, cancelFun, mountWidget, string.Empty, string.Empty, isInfo);
	}

	public static UIConfirmController Create(SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, GameObject mountWidget, string enterLabel, string cancelLabel, bool isInfo) {
		GameObject go = Instantiate(Resources.Load(PANELPATH) as GameObject) as GameObject;
		go.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
		go.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
		UIConfirmController controller = go.GetComponent<UIConfirmController>();
		controller.confirmFun_ = confirmFun;
		controller.cancelFun_ = cancelFun;

		// Info mode hides the close button and centres the enter button at x 0.
		if(isInfo) {
			NGUITools.SetActive(controller.closeButtonObj, false);

			Vector3 temp = controller.enterButtonObj.transform.localPosition;
			temp.x = 0f;
			controller.enterButtonObj.transform.localPosition = temp;
		}

		// Scale is saved before reparenting and restored afterwards, so the widget keeps its own
		// local scale under the dialog.
		Vector3 originalScale = mountWidget.transform.localScale;

		mountWidget.transform.parent = go.transform;
		mountWidget.transform.localPosition = controller.mountTrans.localPosition;

		Vector3 nowPos = mountWidget.transform.localPosition;
		// The widget takes the mount's local x and y, with z forced to -10.
		nowPos.z = -10;
		mountWidget.transform.localPosition = nowPos;
		mountWidget.transform.localScale = originalScale;

		controller.Init(enterLabel, cancelLabel);

		// By default the mask stays shown when this dialog ends; the Root factories set the flag
		// back to true.
		controller.SetIsHideMaskLayer(false);

		return controller;
	}

	public static UIConfirmController CreateInfoPanel(SystemDelegate.GoDelegate confirmFun, string text) {
		GameObject go = Instantiate(Resources.Load(NULLTEXTLABEL) as GameObject) as GameObject;
		UILabel label1 = go.transform.GetComponent<UILabel>();
		label1.text = text;

		// Info panels have no cancel callback and show a single centred button.
		return Create(confirmFun, null, go, true);
	}

	public static UIConfirmController CreateRootPanel(SystemDelegate.GoDelegate confirmFun, string text) {
		UIConfirmController controller = CreateInfoPanel(confirmFun, text);
		controller.SetIsHideMaskLayer(true);

		return controller;
	}

	public static UIConfirmController CreateWithText(SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string text) {
		GameObject go = Instantiate(Resources.Load(NULLTEXTLABEL) as GameObject) as GameObject;
		UILabel label1 = go.transform.GetComponent<UILabel>();
		label1.text = text;

		// When neither callback is set, the dialog opens in info mode, with one centred button and
		// no close button.
		bool isHideMask = false;
		if(confirmFun == null && cancelFun == null) {
			isHideMask = true;
		}

		return Create(confirmFun, cancelFun, go, isHideMask);
	}

	public static UIConfirmController CreateRootText(SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string text) {
		UIConfirmController controller = CreateWithText(confirmFun, cancelFun, text);
		controller.SetIsHideMaskLayer(true);

		return controller;
	}
	
	public static UIConfirmController CreateAppRate(SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string text) {
		GameObject go = Instantiate(Resources.Load(NULLTEXTLABEL) as GameObject) as GameObject;
		UILabel label1 = go.transform.GetComponent<UILabel>();
		label1.text = text;

		bool isHideMask = false;
		if(confirmFun == null && cancelFun == null) {
			isHideMask = true;
		}

		// Works like CreateWithText but uses the localized rate-app texts for both buttons.
		return Create(confirmFun, cancelFun, go, LanguageManager.GetInstance().GetText("dialog_button_rate_app"), LanguageManager.GetInstance().GetText("dialog_button_rate_app_cancel"), isHideMask);
	}
	#endregion
	
	public void Init(string enterLabel, string cancelLabel) {
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_confirm_title"), titleTrans);

		// A null or empty label falls back to the localized default.
		if(string.IsNullOrEmpty(enterLabel)) {
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_enter"), enterTrans);
		} else {
			NGUIUtility.SetLabelText(enterLabel, enterTrans);
		}

		if(string.IsNullOrEmpty(cancelLabel)) {
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), cancelTrans);
		} else {
			NGUIUtility.SetLabelText(cancelLabel, cancelTrans);
		}
	}

	public void OnConfirm() {
		if(confirmFun_ != null) {
			confirmFun_(this.gameObject);
		}
		
		// End runs even when there is no callback, so the dialog always closes.
		End();
	}
	
	public void OnCancel() {
		if(cancelFun_ != null) {
			cancelFun_(this.gameObject);
		}
		
		End();
	}
}
