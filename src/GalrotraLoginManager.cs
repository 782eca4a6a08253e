/*
 * Sends account login, account binding and third-party id update requests through SocketManager,
 * then copies the server's answers into SessionManager. A single lazily created instance holds the
 * login name, account type and third-party id between a request and its success callback. Because
 * of this, a bind or update request must come before the callback that reads those fields back.
 * Every request goes to the host and port from GamePlatform's GetSlbProp, and each has a success
 * delegate and a failure delegate. A failed login still moves LoginManager to LoginFinish, while a
 * failed bind or id update only shows a tip.
 */
using System.IO;
using System.Text;
using Facebook;
using MiniJson;
using UnityEngine;

public class GalrotraLoginManager
{
    /// <summary>
    /// Shared instance, built on the first GetInstance call.
    /// </summary>
    private static GalrotraLoginManager instance_;
    
    /// <summary>
    /// Set by BindingGalrotraAccount and copied into SessionManager only when the bind succeeds.
    /// </summary>
    private string loginName_;

    private int accountType_;

    /// <summary>
    /// Cleared by Init and by both bind callbacks. Only SetBindingAccount sets it to true.
    /// </summary>
    private bool isBinding_;

    /// <summary>
    /// 第三方uid
    /// </summary>
    private string thirdUinId_;

    /// <summary>
    /// Creates the instance on the first call and runs Init on it, so isBinding_ starts false.
    /// Later calls return the same object.
    /// </summary>
    public static GalrotraLoginManager GetInstance()
    {
        if (null == instance_)
        {
            instance_ = new GalrotraLoginManager();
            instance_.Init();
        }
        return instance_;
    }

    public void Init()
    {
        this.isBinding_ = false;
    }

    public void Clear()
    {
    }

    public void Login()
    {
        // SwitchAccount reuses this path, so both open the same controller.
        GarvofenLoginController.Create();
    }

    /// <summary>
    /// Command 450 is sent without the GID field, with channelVersion built as store id, a space,
    /// then channel type, so store "7" and channel X give "7 X". The name and type go into the
    /// session before sending, so they are already set whether the reply succeeds or fails.
    /// </summary>
    public void LoginGalrotraAccount(string account, string name, int type)
    {
        SocketNetCommand socketNetCommand = new SocketNetCommand(450, new SystemDelegate.NetDelegate(this.LoginGalrotraAccountSuccess), new SystemDelegate.NetDelegate(this.LoginGalrotraAccountFail));
        socketNetCommand.UnAddGID();
        socketNetCommand.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        socketNetCommand.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        socketNetCommand.AddField("account", account);
        socketNetCommand.AddField("accountType", type);
        socketNetCommand.AddField("channelVersion", GamePlatform.GetInstance().GetStoreId() + " " + GamePlatform.GetInstance().GetChannelType().ToString());
        SessionManager.GetInstance().SetLoginName(name);
        SessionManager.GetInstance().SetAccountType(type);
        SocketManager.GetInstance().Send(socketNetCommand);
    }

    /// <summary>
    /// Takes uid and thirdUinId from the reply, broadcasts stat_events with 1, closes every UI and
    /// marks the login finished.
    /// </summary>
    private void LoginGalrotraAccountSuccess(JsonValue jsonData)
    {
        SessionManager.GetInstance().SetLoginId(jsonData.Get("uid").GetString());
        SessionManager.GetInstance().SetThirdUinId(jsonData.Get("thirdUinId").GetString());
        EventNotificationCenter.GetInstance().Broadcast<int>("stat_events", 1);
        UIManager.GetInstance().CloseAllUI();
        LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
    }

    /// <summary>
    /// Only codes 10001 and 10002 show a tip. Any code still advances the state to LoginFinish.
    /// </summary>
    private void LoginGalrotraAccountFail(JsonValue jsonData)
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

    /// <summary>
    /// Unlike login, this keeps the GID and stores the name and type only in this object until
    /// success. It sends the current session's uid and the current server id as areaId.
    /// </summary>
    public void BindingGalrotraAccount(string account, string name, int type)
    {
        this.SetLoginName(name);
        this.SetAccountType(type);
        SocketNetCommand socketNetCommand = new SocketNetCommand(451, new SystemDelegate.NetDelegate(this.BindingGalrotraAccountSuccess), new SystemDelegate.NetDelegate(this.BindingGalrotraAccountFail));
        socketNetCommand.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        socketNetCommand.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        socketNetCommand.AddField("uid", SessionManager.GetInstance().GetLoginId());
        socketNetCommand.AddField("account", account);
        socketNetCommand.AddField("accountType", this.GetAccountType());
        socketNetCommand.AddField("areaId", SessionManager.GetInstance().GetCurrentServerId());
        SocketManager.GetInstance().Send(socketNetCommand);
    }

    private void BindingGalrotraAccountSuccess(JsonValue jsonData)
    {
        SessionManager.GetInstance().SetLoginName(this.GetLoginName());
        SessionManager.GetInstance().SetAccountType(this.GetAccountType());
        // Save runs after both values are in the session, so both are persisted together.
        SessionManager.GetInstance().Save();
        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_account_binding_success_notify"));
        isBinding_ = false;
    }

    private void BindingGalrotraAccountFail(JsonValue jsonData)
    {
        // Only status 1050 shows a tip. The flag is cleared for every code.
        int statusCode = NetUtility.GetStatusCode(jsonData);
        if (statusCode == 1050)
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_login_id_had_existed_notify"));
        isBinding_ = false;
    }

    //更换三方绑定账号
    public void UpdateAccountThirdUinId(string thirdUinId) {
        // The new id is stored here first so that the success callback can copy it into the
        // session. Command 452 carries the session uid and this id.
        SetThirdUinId(thirdUinId);
        SocketNetCommand c = new SocketNetCommand(452,
            UpdateAccountThirdUinIdSuccess,
            UpdateAccountThirdUinIdFail);

        c.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        c.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        c.AddField("uid", SessionManager.GetInstance().GetLoginId());
        c.AddField("thirdUinId", GetThirdUinId());
        SocketManager.GetInstance().Send(c);
    }

    //三方绑定成功

    private void UpdateAccountThirdUinIdSuccess(JsonValue jsonData) {
        // Copies the id kept by UpdateAccountThirdUinId, saves the session, and then reprocesses
        // all tasks before the tip.
        SessionManager.GetInstance().SetThirdUinId(GetThirdUinId());
        SessionManager.GetInstance().Save();
        TaskManager.GetInstance().ProcessAllTask();
        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_account_binding_success_notify"));
    }

    private void UpdateAccountThirdUinIdFail(JsonValue jsonData)
    {
        // On failure thirdUinId_ keeps the new value while the session keeps its previous one.
        // Only 1050 shows a tip.
        int statusCode = NetUtility.GetStatusCode(jsonData);
        if (statusCode == 1050)
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_login_id_had_existed_notify"));
    }

    public void SwitchAccount()
    {
        Login();
    }

    public void SetLoginName(string val)
    {
        loginName_ = val;
    }

    public string GetLoginName()
    {
        return loginName_;
    }

    public void SetAccountType(int type)
    {
        accountType_ = type;
    }
    
    public int GetAccountType()
    {
        return accountType_;
    }
    
    public void SetBindingAccount(bool val)
    {
        isBinding_ = val;
    }

    public bool IsBindingAccount()
    {
        return isBinding_;
    }
    
    //============ Third 

    public void SetThirdUinId(string val) {
        thirdUinId_ = val;
    }

    public string GetThirdUinId() {
        return thirdUinId_;
    }

}
