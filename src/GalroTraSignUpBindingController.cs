using MiniJson;
using UnityEngine;

// Own (GalroTra) account for binding: the account command (401) makes or checks the account, then
// the playing account is bound to it (451), as the other binding ways do.
public class GalroTraSignUpBindingController : UIRootComponent
{
	private const string GUI_PATH = "GUI/Login/GalroTraSignUpBindingPanel";

	public Transform titleTrans;
	public Transform signUpLabelTrans;
	public Transform accountLabelTrans;
	public UIInput accountUIInput;
	public Transform passwordLabelTrans;
	public UIInput passwordUIInput;
	public Transform confirmLabelTrans;
	public UIInput confirmUIInput;

	public static GalroTraSignUpBindingController Create()
	{
		GameObject gui = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		GalroTraSignUpBindingController controller = gui.GetComponent<GalroTraSignUpBindingController>();
		controller.Init();
		return controller;
	}

	public void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_account_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_binding_account"), signUpLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_input_email"), accountLabelTrans);
		accountUIInput.defaultText = LanguageManager.GetInstance().GetText("dialog_input_email_notify");
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_input_password"), passwordLabelTrans);
		passwordUIInput.defaultText = LanguageManager.GetInstance().GetText("dialog_input_password_notify");
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_confirm_password"), confirmLabelTrans);
		confirmUIInput.defaultText = LanguageManager.GetInstance().GetText("dialog_input_password_notify");
	}

	public void OnSignUp()
	{
		string tip = VelneViaSignUpController.CheckInput(accountUIInput.text, passwordUIInput.text, confirmUIInput.text);
		if (tip != null)
		{
			WeakTipController.Create(tip);
			return;
		}

		VelneViaSignUpController.SendAccount(accountUIInput.text, passwordUIInput.text, AccountType.GalroTra, new SystemDelegate.NetDelegate(this.SignUpSuccess));
	}

	private void SignUpSuccess(JsonValue jsonData)
	{
		GalrotraLoginManager.GetInstance().BindingGalrotraAccount(jsonData.Get("uin").GetString(), accountUIInput.text, AccountType.GalroTra);
		End();
	}

	// Back to the binding choice.
	public void OnClose()
	{
		GarvofenLoginBindingController.Create();
		EndWithMask();
	}
}
