/*
 * Shows the own-account sign-in panel. Create loads the prefab, gets its controller, and has Init
 * fill the labels and input hints with localized text. OnLogin checks the typed account and
 * password, shows a short tip if there is a problem, and otherwise sends them. On the reply,
 * LoginSuccess passes the returned uin and the account name to GalrotraLoginManager and closes the
 * panel. OnClose reopens the sign-in choice instead.
 */
using MiniJson;
using UnityEngine;

// Sign-in with an own (GalroTra) account: the account command (401) checks the account and
// password, then the account's id signs in to the game as the other sign-ins do (450).
public class GalroTraLoginController : UIRootComponent
{
	private const string GUI_PATH = "GUI/Login/GalroTraLoginPanel";

	public Transform titleTrans;
	public Transform loginLabelTrans;
	public Transform accountLabelTrans;
	public UIInput accountUIInput;
	public Transform passwordLabelTrans;
	public UIInput passwordUIInput;

	public static GalroTraLoginController Create()
	{
		// The prefab must carry this component; otherwise GetComponent returns null and the Init
		// call below throws.
		GameObject gui = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		GalroTraLoginController controller = gui.GetComponent<GalroTraLoginController>();
		controller.Init();
		return controller;
	}

	public void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_account_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_login"), loginLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_input_email"), accountLabelTrans);
		accountUIInput.defaultText = LanguageManager.GetInstance().GetText("dialog_input_email_notify");
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_input_password"), passwordLabelTrans);
		passwordUIInput.defaultText = LanguageManager.GetInstance().GetText("dialog_input_password_notify");
	}

	public void OnLogin()
	{
		// The password is passed a second time as its own confirmation, because this panel has
		// only one password field.
		string tip = VelneViaSignUpController.CheckInput(accountUIInput.text, passwordUIInput.text, passwordUIInput.text);
		if (tip != null)
		{
			WeakTipController.Create(tip);
			return;
		}

		VelneViaSignUpController.SendAccount(accountUIInput.text, passwordUIInput.text, AccountType.GalroTra, new SystemDelegate.NetDelegate(this.LoginSuccess));
	}

	private void LoginSuccess(JsonValue jsonData)
	{
		// The account name is read from the input again, so it is whatever text the field holds
		// when the reply arrives.
		GalrotraLoginManager.GetInstance().LoginGalrotraAccount(jsonData.Get("uin").GetString(), accountUIInput.text, AccountType.GalroTra);
		End();
	}

	// Back to the sign-in choice.
	public void OnClose()
	{
		GarvofenLoginController.Create();
		EndWithMask();
	}
}
