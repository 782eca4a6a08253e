using MiniJson;
using UnityEngine;

// VelneVia sign-up for binding: makes the account (401), then binds the playing account to it (451),
// as the binding sign-in panel does with an account that exists.
public class VelneViaSignUpBindingController : UIRootComponent
{
	private const string GUI_PATH = "GUI/Login/VelneViaSignUpBindingPanel";

	public Transform titleTrans;
	public Transform signUpLabelTrans;
	public Transform accountLabelTrans;
	public UIInput accountUIInput;
	public Transform passwordLabelTrans;
	public UIInput passwordUIInput;
	public Transform confirmLabelTrans;
	public UIInput confirmUIInput;

	public static VelneViaSignUpBindingController Create()
	{
		GameObject gui = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		VelneViaSignUpBindingController controller = gui.GetComponent<VelneViaSignUpBindingController>();
		controller.Init();
		return controller;
	}

	public void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_account_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_sign_up"), signUpLabelTrans);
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

		VelneViaSignUpController.SendAccount(accountUIInput.text, passwordUIInput.text, AccountType.Velnevia, new SystemDelegate.NetDelegate(this.SignUpSuccess));
	}

	private void SignUpSuccess(JsonValue jsonData)
	{
		VelneViaLoginManager.GetInstance().SetUserName(accountUIInput.text);
		VelneViaLoginManager.GetInstance().SetPassword(passwordUIInput.text);
		VelneViaLoginManager.GetInstance().SetLoginId(jsonData.Get("uin").GetString());
		VelneViaLoginManager.GetInstance().SetLoginName(VelneViaLoginManager.GetInstance().GetUserName());
		VelneViaLoginManager.GetInstance().SetAccountType(AccountType.Velnevia);
		VelneViaLoginManager.GetInstance().BindingAccount(new SystemDelegate.VoidDelegate(this.OnBound));
	}

	private void OnBound()
	{
		End();
	}

	// Back to the binding sign-in panel.
	public void OnClose()
	{
		VelneViaLoginBindingController.Create();
		EndWithMask();
	}
}
