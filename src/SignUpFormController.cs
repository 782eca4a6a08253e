using UnityEngine;

// The form of the sign-up panels: the account (an e-mail), its password and the password again.
public abstract class SignUpFormController : UIRootComponent
{
	public Transform titleTrans;
	public Transform signUpLabelTrans;
	public Transform accountLabelTrans;
	public UIInput accountUIInput;
	public Transform passwordLabelTrans;
	public UIInput passwordUIInput;
	public Transform confirmLabelTrans;
	public UIInput confirmUIInput;

	// The labels and the inputs' hints; the button reads the text of buttonKey.
	protected void InitForm(string buttonKey)
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_account_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(buttonKey), signUpLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_input_email"), accountLabelTrans);
		accountUIInput.defaultText = LanguageManager.GetInstance().GetText("dialog_input_email_notify");
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_input_password"), passwordLabelTrans);
		passwordUIInput.defaultText = LanguageManager.GetInstance().GetText("dialog_input_password_notify");
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_confirm_password"), confirmLabelTrans);
		confirmUIInput.defaultText = LanguageManager.GetInstance().GetText("dialog_input_password_notify");
	}

	// The account typed goes to the account command (401) once the form is filled right; otherwise
	// the tip of its first fault shows.
	protected void SendForm(int accountType, SystemDelegate.NetDelegate onSuccess)
	{
		string tip = VelneViaSignUpController.CheckInput(accountUIInput.text, passwordUIInput.text, confirmUIInput.text);
		if (tip != null)
		{
			WeakTipController.Create(tip);
			return;
		}

		VelneViaSignUpController.SendAccount(accountUIInput.text, passwordUIInput.text, accountType, onSuccess);
	}
}
