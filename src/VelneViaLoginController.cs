/*
 * The main login panel, offering email login, sign-up, quick play and Facebook login. Create loads
 * the prefab and runs Init, which fills the labels and, when VelneViaLoginManager holds a saved
 * account, fills the input values with the saved user name and password. A successful email or
 * quick login writes the id, name and account type into SessionManager, broadcasts stat_events
 * with 1, sets LoginManager to LoginFinish and ends the panel. The Facebook path instead hands a
 * Facebook id to VelneViaLoginManager.VelneViaThirdLogin. Failed server replies go to
 * VelneViaLoginFail, which shows a localized tip and leaves the panel open so the user can retry.
 */
using System.Collections.Generic;

using Facebook;
using MiniJson;
using UnityEngine;


public class VelneViaLoginController : UIRootComponent
{
    /// <summary>
    /// Resources path of the prefab that Create instantiates.
    /// </summary>
    private const string GUI_PATH = "GUI/Login/VelneViaLoginPanel";
    /// <summary>
    /// These transforms and inputs are never assigned in code, so they must already be set on the
    /// loaded prefab before Init runs.
    /// </summary>
    public Transform titleTrans;
    public Transform loginLabelTrans;
    public Transform signUpLabelTrans;
    public Transform quickLabelTrans;
    public Transform accountLabelTrans;
    public UIInput accountUIInput;
    public Transform passwordLabelTrans;
    public UIInput passwordUIInput;

    public static VelneViaLoginController Create()
    {
        // The cast and GetComponent expect the prefab to exist and to carry this component.
        GameObject gui = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        VelneViaLoginController velneViaLoginController = gui.GetComponent<VelneViaLoginController>();
        velneViaLoginController.Init();
        return velneViaLoginController;
    }

    public void Init()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_account_title"), titleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_login"), loginLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_sign_up"), signUpLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_quick_game"), quickLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_input_email"), accountLabelTrans);
        // Prompts go into the input labels. The saved credentials below go into the input values,
        // which are what OnLogin reads.
        accountUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_input_email_notify");
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_input_password"), passwordLabelTrans);
        passwordUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_input_password_notify");

        //填入已保存的账号
        if(VelneViaLoginManager.GetInstance().HasAccount()) {
            // Runs only when HasAccount reports a stored account. Otherwise the inputs keep only
            // their prompts.
            accountUIInput.text = VelneViaLoginManager.GetInstance().GetUserName();
            passwordUIInput.text = VelneViaLoginManager.GetInstance().GetPassword();
        }
    }

    public void OnSignUp()
    {
        VelneViaSignUpController.Create();
        EndWithMask();
    }

    public void OnFacebook()
    {
        // Any Facebook session is ended first, so the login starts fresh with GetCurFBPermission's
        // permissions.
        if (FB.IsLoggedIn)
        {
            FB.Logout();
        }
        FB.Login(SocialManager.GetInstance().GetCurFBPermission(), new FacebookDelegate(this.FBLoginForNameCallback));
        // ClearAccount is called right after FB.Login is issued, not from its callback. Saved
        // email credentials are dropped however the Facebook login ends.
        VelneViaLoginManager.GetInstance().ClearAccount();
    }

    /// <summary>
    /// Reached from FBGetUserNameCallback on channels other than gamebase. It requests the
    /// ids_for_business endpoint, whose reply goes to FacebookGetUserDataCallback. Errors are only
    /// logged.
    /// </summary>
    public void FacebookLoginCallback(FBResult result)
    {
        if (FB.IsLoggedIn)
        {
            FB.API("/v2.0/me/ids_for_business", HttpMethod.GET, new FacebookDelegate(this.FacebookGetUserDataCallback), new Dictionary<string, string>());
            FB.ActivateApp();
            return;
        }
        if (result.Error != null)
        {
            Debug.Log("[VelneViaLoginController]" + result.Error);
        }
    }

    /// <summary>
    /// Callback of FB.Login. If logged in, it asks /me for the name. Otherwise it logs any error
    /// and leaves the panel open.
    /// </summary>
    public void FBLoginForNameCallback(FBResult result)
    {
        if (FB.IsLoggedIn)
        {
            FB.API("/me", HttpMethod.GET, new FacebookDelegate(this.FBGetUserNameCallback), new Dictionary<string, string>());
            FB.ActivateApp();
            return;
        }
        if (result.Error != null)
        {
            Debug.Log("[VelneViaLoginController]" + result.Error);
        }
    }

    public void FBGetUserNameCallback(FBResult result)
    {
        // Stops quietly when the reply does not parse or parses to a JSON null.
        JsonValue jsonValue = JsonUtility.ToObject(result.Text);
        if (!(null != jsonValue) || jsonValue.IsNull())
        {
            return;
        }
        Debug.Log("FbResult: " + result.Text);
        // The Facebook name becomes the session login name on both branches.
        SessionManager.GetInstance().SetLoginName(jsonValue.Get("name").GetString());
        // On gamebase the /me id is used directly for login and the panel ends. Other channels
        // look up the business ids first.
        if(GamePlatform.GetInstance().GetChannelType() == ChannelType.gamebase) {
            VelneViaLoginManager.GetInstance().VelneViaThirdLogin(jsonValue.Get("id").GetString(), AccountType.VelneviaFacebook);
            End();
        }
        else {
             FacebookLoginCallback(result);
        }
    }

    public void FacebookGetUserDataCallback(FBResult result)
    {
        // The raw reply is logged before parsing, so it is visible even when the guard below
        // returns.
        Debug.Log("[VelneViaLoginController] FB API /me : " + result.Text);
        JsonValue jsonValue = JsonUtility.ToObject(result.Text);
        if (!(null != jsonValue) || jsonValue.IsNull())
        {
            return;
        }
        // Logs in with the ids parsed by FBUtility.ParseMultiPlayers, with type VelneviaFacebook,
        // and then closes the panel.
        VelneViaLoginManager.GetInstance().VelneViaThirdLogin(FBUtility.ParseMultiPlayers(jsonValue), AccountType.VelneviaFacebook);
        End();
    }

    /// <summary>
    /// Logs the publish response and, when present, its error. It changes no state.
    /// </summary>
    public void PublishComplete(FBResult result)
    {
        Debug.Log("publish response: " + result.Text);
        if (result.Error != null)
        {
            Debug.Log("publish error: " + result.Error);
        }
    }

    //快速游戏
    public void OnQuickLogin()
    {
        // QuickPlayerBuilder supplies the id and a temporary name. In the Esa channel group,
        // command 401 is sent with the builder id as account, type QuickGame and no password, and
        // failures reuse VelneViaLoginFail. On other channels the session is filled locally with
        // no server request.
        QuickPlayerBuilder account = new QuickPlayerBuilder();
        if(GamePlatform.GetInstance().IsEsaChannelGroup()) {
            SocketNetCommand socketNetCommand = new SocketNetCommand(401, new SystemDelegate.NetDelegate(this.QuickLoginSuccess), new SystemDelegate.NetDelegate(this.VelneViaLoginFail));
            socketNetCommand.UnAddGID();
            socketNetCommand.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
            socketNetCommand.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
            socketNetCommand.AddField("account", account.GetID());
            socketNetCommand.AddField("accountType", AccountType.QuickGame);
            SocketManager.GetInstance().Send(socketNetCommand);
        }
        else {
            SessionManager.GetInstance().SetLoginId(account.GetID());
            SessionManager.GetInstance().SetLoginName(account.GetTempName());
            SessionManager.GetInstance().SetAccountType(AccountType.QuickGame);
            // The local branch finishes in the same steps as QuickLoginSuccess, except that the
            // login id is the builder id.
            LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
            EventNotificationCenter.GetInstance().Broadcast<int>("stat_events", 1);
            VelneViaLoginManager.GetInstance().ClearAccount();
            End();
        }
    }

    private void QuickLoginSuccess(JsonValue jsonData)
    {
        // A new builder is made here only for its temporary name. The login id comes from the
        // reply's uin rather than the builder id.
        QuickPlayerBuilder account = new QuickPlayerBuilder();
        SessionManager.GetInstance().SetLoginId(jsonData.Get("uin").GetString());
        SessionManager.GetInstance().SetLoginName(account.GetTempName());
        SessionManager.GetInstance().SetAccountType(AccountType.QuickGame);
        LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
        EventNotificationCenter.GetInstance().Broadcast<int>("stat_events", 1);
        // Clears any saved email credentials, so the next Init starts with empty inputs.
        VelneViaLoginManager.GetInstance().ClearAccount();
        End();
    }

    //登入
    public void OnLogin()
    {
        // Reads the input values, not the labels. Checks run in order: empty account, empty
        // password, then a password failing HTUtility.IsOnlyChar. The first failure shows its tip
        // and returns, and the last one reuses the fail_19 text.
        if (string.IsNullOrEmpty(accountUIInput.text))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_input_email_need_notify"));
            return;
        }
        if (string.IsNullOrEmpty(passwordUIInput.text))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_input_password_need_notify"));
            return;
        }
        if (!HTUtility.IsOnlyChar(passwordUIInput.text))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_19_notify"));
            return;
        }

        VelneViaLogin(accountUIInput.text, passwordUIInput.text);
    }

    public void VelneViaLogin(string account, string password)
    {
        // Command 401 goes without the GID field, with the account type fixed to Velnevia.
        SocketNetCommand socketNetCommand = new SocketNetCommand(401, new SystemDelegate.NetDelegate(this.VelneViaLoginSuccess), new SystemDelegate.NetDelegate(this.VelneViaLoginFail));
        socketNetCommand.UnAddGID();
        socketNetCommand.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        socketNetCommand.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        socketNetCommand.AddField("account", account);
        socketNetCommand.AddField("password", password);
        socketNetCommand.AddField("accountType", AccountType.Velnevia);
        SocketManager.GetInstance().Send(socketNetCommand);
    }

    private void VelneViaLoginSuccess(JsonValue jsonData)
    {
        // The user name and password come from the input labels. The user name also becomes the
        // session login name.
        VelneViaLoginManager.GetInstance().SetUserName(accountUIInput.label.text);
        VelneViaLoginManager.GetInstance().SetPassword(passwordUIInput.label.text);
        SessionManager.GetInstance().SetAccountType(AccountType.Velnevia);
        SessionManager.GetInstance().SetLoginId(jsonData.Get("uin").GetString());
        SessionManager.GetInstance().SetLoginName(VelneViaLoginManager.GetInstance().GetUserName());
        // Saves the credentials through VelneViaLoginManager before the statistics event and the
        // state change, so a stored account is ready for Init next time.
        VelneViaLoginManager.GetInstance().Save();
        EventNotificationCenter.GetInstance().Broadcast<int>("stat_events", 1);
        LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
        End();
    }

    private void VelneViaLoginFail(JsonValue jsonData)
    {
        // Maps each status code to its own tip. Codes 10001–10013 go to fail_1–13, 10101–10102 to
        // 14–15, 10201–10204 to 16–19, 10301 to 20, and 100 to dialog_server_maintain. Other codes
        // show nothing. In all cases the panel stays open.
        int statusCode = NetUtility.GetStatusCode(jsonData);
        if (statusCode == 10001)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_1_notify"));
        }
        else if (statusCode == 10002)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_2_notify"));
        }
        else if (statusCode == 10003)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_3_notify"));
        }
        else if (statusCode == 10004)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_4_notify"));
        }
        else if (statusCode == 10005)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_5_notify"));
        }
        else if (statusCode == 10006)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_6_notify"));
        }
        else if (statusCode == 10007)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_7_notify"));
        }
        else if (statusCode == 10008)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_8_notify"));
        }
        else if (statusCode == 10009)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_9_notify"));
        }
        else if (statusCode == 10010)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_10_notify"));
        }
        else if (statusCode == 10011)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_11_notify"));
        }
        else if (statusCode == 10012)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_12_notify"));
        }
        else if (statusCode == 10013)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_13_notify"));
        }
        else if (statusCode == 10101)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_14_notify"));
        }
        else if (statusCode == 10102)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_15_notify"));
        }
        else if (statusCode == 10201)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_16_notify"));
        }
        else if (statusCode == 10202)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_17_notify"));
        }
        else if (statusCode == 10203)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_18_notify"));
        }
        else if (statusCode == 10204)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_19_notify"));
        }
        else if (statusCode == 10301)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_sign_up_fail_20_notify"));
        }
        else if (statusCode == 100) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_server_maintain"));
        }
    }

    public void OnClose()
    {
        // Closing the panel still moves LoginManager to LoginFinish before ending it, without
        // writing anything to the session here.
        LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
        End();
    }
}
