using MiniJson;
using UnityEngine;

// The VelneVia account kept on the device (user name and password, or the third-party account of
// a Facebook sign-in) in PlayerPrefs, and the sign-ins and account bindings that go through the
// account server.
public class VelneViaLoginManager
{
	private const string USER_NAME_KEY = "velnevia_user_name";
	private const string PASSWORD_KEY = "velnevia_password";
	private const string THIRD_ACCOUNT_KEY = "velnevia_third_account";

	private static VelneViaLoginManager instance_;

	private string userName_;
	private string password_;
	private string thirdAccount_;

	// The account being bound, until the binding succeeds.
	private string loginId_;
	private string loginName_;
	private int accountType_;

	private SystemDelegate.VoidDelegate bindingCallback_;

	public static VelneViaLoginManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new VelneViaLoginManager();
			instance_.Clear();
		}
		return instance_;
	}

	// Drops what was not saved: the account being bound, and account values set since the last
	// Save.
	public void Clear()
	{
		userName_ = PlayerPrefs.GetString(USER_NAME_KEY, string.Empty);
		password_ = PlayerPrefs.GetString(PASSWORD_KEY, string.Empty);
		thirdAccount_ = PlayerPrefs.GetString(THIRD_ACCOUNT_KEY, string.Empty);
		loginId_ = string.Empty;
		loginName_ = string.Empty;
		accountType_ = AccountType.None;
		bindingCallback_ = null;
	}

	public void Save()
	{
		PlayerPrefs.SetString(USER_NAME_KEY, userName_);
		PlayerPrefs.SetString(PASSWORD_KEY, password_);
		PlayerPrefs.SetString(THIRD_ACCOUNT_KEY, thirdAccount_);
		PlayerPrefs.Save();
	}

	// Forgets the saved account, on the device too.
	public void ClearAccount()
	{
		userName_ = string.Empty;
		password_ = string.Empty;
		thirdAccount_ = string.Empty;
		PlayerPrefs.DeleteKey(USER_NAME_KEY);
		PlayerPrefs.DeleteKey(PASSWORD_KEY);
		PlayerPrefs.DeleteKey(THIRD_ACCOUNT_KEY);
		PlayerPrefs.Save();
	}

	public bool HasAccount()
	{
		return !string.IsNullOrEmpty(userName_) && !string.IsNullOrEmpty(password_);
	}

	public string GetUserName()
	{
		return userName_;
	}

	public void SetUserName(string val)
	{
		userName_ = val;
	}

	public string GetPassword()
	{
		return password_;
	}

	public void SetPassword(string val)
	{
		password_ = val;
	}

	public string GetThirdAccount()
	{
		return thirdAccount_;
	}

	public void SetLoginId(string val)
	{
		loginId_ = val;
	}

	public void SetLoginName(string val)
	{
		loginName_ = val;
	}

	public void SetAccountType(int val)
	{
		accountType_ = val;
	}

	// Signs in with a third-party account (cmd 401 to the account server): the reply's "uin"
	// becomes the login id. The sign-in panel is already closed, so a failure ends the sign-in too.
	public void VelneViaThirdLogin(string account, int accountType)
	{
		accountType_ = accountType;
		thirdAccount_ = account;
		SocketNetCommand command = new SocketNetCommand(401, new SystemDelegate.NetDelegate(VelneViaThirdLoginSuccess), new SystemDelegate.NetDelegate(VelneViaThirdLoginFail));
		command.UnAddGID();
		command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		command.AddField("account", account);
		command.AddField("accountType", accountType);
		SocketManager.GetInstance().Send(command);
	}

	private void VelneViaThirdLoginSuccess(JsonValue jsonData)
	{
		SessionManager.GetInstance().SetLoginId(jsonData.Get("uin").GetString());
		SessionManager.GetInstance().SetAccountType(accountType_);
		Save();
		EventNotificationCenter.GetInstance().Broadcast<int>("stat_events", 1);
		LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
	}

	private void VelneViaThirdLoginFail(JsonValue jsonData)
	{
		int statusCode = NetUtility.GetStatusCode(jsonData);
		if (statusCode == 10001)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_1_notify"));
		}
		else if (statusCode == 10002)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_2_notify"));
		}
		LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
	}

	// Binds the playing account to the VelneVia account set before (user name, password, its
	// login id and name), cmd 451; the callback runs once it is bound.
	public void BindingAccount(SystemDelegate.VoidDelegate callback)
	{
		SendBinding(userName_, callback);
	}

	// Binds the playing account to a third-party account (Facebook ids), cmd 451.
	public void VelneViaThirdBindingAccount(string account)
	{
		thirdAccount_ = account;
		SendBinding(account, null);
	}

	private void SendBinding(string account, SystemDelegate.VoidDelegate callback)
	{
		bindingCallback_ = callback;
		SocketNetCommand command = new SocketNetCommand(451, new SystemDelegate.NetDelegate(BindingAccountSuccess), new SystemDelegate.NetDelegate(BindingAccountFail));
		command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
		command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		command.AddField("uid", SessionManager.GetInstance().GetLoginId());
		command.AddField("account", account);
		command.AddField("accountType", accountType_);
		command.AddField("areaId", SessionManager.GetInstance().GetCurrentServerId());
		SocketManager.GetInstance().Send(command);
	}

	// The bound account is now the session's: its login id (when the sign-in gave one), name and
	// type are saved with the account.
	private void BindingAccountSuccess(JsonValue jsonData)
	{
		if (!string.IsNullOrEmpty(loginId_))
		{
			SessionManager.GetInstance().SetLoginId(loginId_);
		}
		if (!string.IsNullOrEmpty(loginName_))
		{
			SessionManager.GetInstance().SetLoginName(loginName_);
		}
		SessionManager.GetInstance().SetAccountType(accountType_);
		SessionManager.GetInstance().Save();
		Save();
		WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_account_binding_success_notify"));

		SystemDelegate.VoidDelegate callback = bindingCallback_;
		bindingCallback_ = null;
		if (callback != null)
		{
			callback();
		}
	}

	private void BindingAccountFail(JsonValue jsonData)
	{
		bindingCallback_ = null;
		if (NetUtility.GetStatusCode(jsonData) == 1050)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_login_id_had_existed_notify"));
		}
	}
}
