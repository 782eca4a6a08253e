using MiniJson;
using UnityEngine;

// VelneVia sign-up: e-mail, password and the password again; the account command (401) makes the
// account and signs in with it, as the sign-in panel does.
public class VelneViaSignUpController : SignUpFormController
{
	private const string GUI_PATH = "GUI/Login/VelneViaSignUpPanel";
	private const short REQUEST_ACCOUNT = 401;

	public static VelneViaSignUpController Create()
	{
		GameObject gui = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		VelneViaSignUpController controller = gui.GetComponent<VelneViaSignUpController>();
		controller.Init();
		return controller;
	}

	public void Init()
	{
		InitForm("dialog_button_sign_up");
	}

	// The tip of a failed account command, or null for a code without one.
	public static string GetSignUpFailText(int statusCode)
	{
		int index = 0;
		if (statusCode >= 10001 && statusCode <= 10013)
		{
			index = statusCode - 10000;
		}
		else if (statusCode == 10101 || statusCode == 10102)
		{
			index = statusCode - 10101 + 14;
		}
		else if (statusCode >= 10201 && statusCode <= 10204)
		{
			index = statusCode - 10201 + 16;
		}
		else if (statusCode == 10301)
		{
			index = 20;
		}
		else if (statusCode == 100)
		{
			return LanguageManager.GetInstance().GetText("dialog_server_maintain");
		}
		if (index == 0)
		{
			return null;
		}
		return LanguageManager.GetInstance().GetText("dialog_sign_up_fail_" + index + "_notify");
	}

	// The tip of the first thing wrong with the account and passwords typed, or null.
	public static string CheckInput(string account, string password, string confirm)
	{
		if (string.IsNullOrEmpty(account))
		{
			return LanguageManager.GetInstance().GetText("dialog_input_email_need_notify");
		}
		if (string.IsNullOrEmpty(password))
		{
			return LanguageManager.GetInstance().GetText("dialog_input_password_need_notify");
		}
		if (!HTUtility.IsOnlyChar(password))
		{
			return LanguageManager.GetInstance().GetText("dialog_sign_up_fail_19_notify");
		}
		if (password != confirm)
		{
			return LanguageManager.GetInstance().GetText("dialog_input_password_confirm_notify");
		}
		return null;
	}

	// The account command (401) to the balancer; a failure shows the tip of its code.
	public static void SendAccount(string account, string password, int accountType, SystemDelegate.NetDelegate onSuccess)
	{
		SocketNetCommand command = new SocketNetCommand(REQUEST_ACCOUNT, onSuccess, new SystemDelegate.NetDelegate(ShowFailTip));
		command.UnAddGID();
		command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		command.AddField("account", account);
		command.AddField("password", password);
		command.AddField("accountType", accountType);
		SocketManager.GetInstance().Send(command);
	}

	private static void ShowFailTip(JsonValue jsonData)
	{
		string tip = GetSignUpFailText(NetUtility.GetStatusCode(jsonData));
		if (tip != null)
		{
			WeakTipController.Create(tip);
		}
	}

	public void OnSignUp()
	{
		SendForm(AccountType.Velnevia, new SystemDelegate.NetDelegate(this.SignUpSuccess));
	}

	private void SignUpSuccess(JsonValue jsonData)
	{
		VelneViaLoginManager.GetInstance().SetUserName(accountUIInput.text);
		VelneViaLoginManager.GetInstance().SetPassword(passwordUIInput.text);
		SessionManager.GetInstance().SetAccountType(AccountType.Velnevia);
		SessionManager.GetInstance().SetLoginId(jsonData.Get("uin").GetString());
		SessionManager.GetInstance().SetLoginName(VelneViaLoginManager.GetInstance().GetUserName());
		VelneViaLoginManager.GetInstance().Save();
		EventNotificationCenter.GetInstance().Broadcast<int>("stat_events", 1);
		LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
		End();
	}

	// Back to the sign-in panel.
	public void OnClose()
	{
		VelneViaLoginController.Create();
		EndWithMask();
	}
}
