/*
 * Lazy singleton around the FB SDK. Publishing, photo posting and friend invites each check login
 * first; when logged out they only start a login and return, so the caller has to retry after
 * logging in. Replies are shown as success or failure tips, and an invite reply with enough
 * recipients sends request 21401 to refresh the invite-task flag.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A social manager.封装对fb sdk的底层使用，将社交接口都公布了出来供其他UI进行操作。
/// </summary>
public class SocialManager
{
    private static SocialManager instance_;
    /// <summary>
    /// Requested when the FB app package is installed, per GetCurFBPermission.
    /// </summary>
    public static string FACEBOOK_SECOND_PERMISSIONS = "basic_info,publish_actions";
    /// <summary>
    /// Requested when the FB app package is not installed.
    /// </summary>
    public static string FACEBOOK_PERMISSIONS = "public_profile,user_friends,publish_actions";
    static string fbPackName = "com.facebook.katana";
    
    /// <summary>
    /// Created on first use and not thread-safe; Init does nothing, so the instance is usable at
    /// once.
    /// </summary>
    public static SocialManager GetInstance ()
    {
        if (instance_ == null)
        {
            instance_ = new SocialManager ();
        }
        return instance_;
    }

    public void Init()
    {
    }

    public bool IsLogined()
    {
        return FB.IsLoggedIn;
    }
    
    public void Login()
    {
        // Permissions are chosen by GetCurFBPermission; FacebookLoginCallback is empty, so nothing
        // follows a completed login here.
        FB.Login (GetInstance ().GetCurFBPermission (), FacebookLoginCallback);
    }
    
    /// <summary>
    /// 登录回调函数
    /// </summary>
    /// <param name="result">Result.</param>
    public void FacebookLoginCallback(FBResult result)
    {
    }
    
    /// <summary>
    /// 获取相应fb权限，如果手机上装有fb app则申请第二权限，否则申请第一权限
    /// </summary>
    /// <returns>The current FB permission.</returns>
    public string GetCurFBPermission()
    {
        // For example, with the package installed the result is "basic_info,publish_actions".
        if (MobileSDK.IsInstallFB (fbPackName))
        {
            Debug.Log ("[SocialManager]: " + FACEBOOK_SECOND_PERMISSIONS);    
            return FACEBOOK_SECOND_PERMISSIONS;
        }
        Debug.Log ("[SocialManager]: " + FACEBOOK_PERMISSIONS);
        return FACEBOOK_PERMISSIONS;
    }
    
    /// <summary>
    /// 发送一个带有字符的fb的post信息.
    /// </summary>
    /// <param name="content">Content.</param>
    public void Publish(string content)
    {
        // When logged out, the content is dropped and only a login starts.
        if (!IsLogined ())
        {
            Login ();
            return;
        }
        
        FB.Feed (FB.UserId, "www.game.example", "Magellan", string.Empty, content, string.Empty, string.Empty, string.Empty, string.Empty , string.Empty, null, PostCallback);
    }
    
    /// <summary>
    /// 发送一个带有字符和截图的post信息.
    /// </summary>
    /// <param name="form">Form.</param>
    public void PublishWithPic(WWWForm form)
    {
        if (!IsLogined ())
        {
            Login ();
            return;
        }
        // The form is posted to the user's photos; PostCallback reports the result.
        FB.API ("me/photos", Facebook.HttpMethod.POST, PostCallback, form);
    }
    
    /// <summary>
    /// fb post的回调函数.
    /// </summary>
    /// <param name="result">Result.</param>
    void PostCallback(FBResult result)
    {

        Debug.Log("[SocialManager] " + result.Text);
        // A null Error shows the success tip; otherwise the failure tip shows.
        if (result.Error == null)
        {
            
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_sharing_success_notify"));
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_sharing_fail_notify"));
        }
    }
    
    #region invite fb friend
    /// <summary>
    /// 邀请朋友
    /// </summary>
    public void InviteFriends()
    {
        if (!IsLogined())
        {
            Login();
            return;
        }

        //fb bug： 现在如果不传参数filters，则不会弹出搜索框来让用户自行选择好友。
        List<object> filter = new List<object> ();
        filter.Add ("app_non_users");
        FB.AppRequest (LanguageManager.GetInstance ().GetFBShareText (LanguageSocial.dialog_social_invite_firends_message_notify.ToString ()), null, filter, null, 1000, string.Empty, string.Empty, InviteCallback);
    }
    
    /// <summary>
    /// 邀请朋友回调函数
    /// </summary>
    /// <param name="result">Result.</param>
    void InviteCallback(FBResult result)
    {
        Debug.Log("[SocialManager] " + result.Text);
        // The task check runs before the Error check; for example a reply whose "to" array has 5
        // entries meets a target of 5 and sends the task request.
        MiniJson.JsonValue json = MiniJson.JsonUtility.ToObject (result.Text);
        if (null != json && !json.IsNull ())
        {
            TaskInfo inviteTask = TaskManager.GetInstance ().GetFBInviteTask ();
            if (null != inviteTask && json.Get ("to").GetLength () >= inviteTask.GetTargetValue ())
            {
                RequestFBInviteTask ();
            }
        }
        // The success or failure tip is shown regardless of the task check above.
        if (result.Error == null)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_invite_friends_success_notify"));
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText ("dialog_social_invite_friends_fail_notify"));
        }
    }
    #endregion
    
    #region FBInvite
    
    void RequestFBInviteTask()
    {
            // Sent with blocking and global error handling turned off; only a success callback is
            // given.
            SocketNetCommand command = new SocketNetCommand (21401, RequestFBInviteTaskSuccess);
            command.SetIsBlock (false);
            command.SetDoGlobalHandle (false);
            SocketManager.GetInstance ().Send (command);

    }

    void RequestFBInviteTaskSuccess(MiniJson.JsonValue jsonData)
    {
        // The flag is set only when isFBInvite is present, and any value above 0 counts as true;
        // all tasks are then re-evaluated.
        if (!jsonData.Get("isFBInvite").IsNull())
        {
            PlayerInfo.GetInstance().SetFBInvite(jsonData.Get("isFBInvite").GetInt() > 0);
            TaskManager.GetInstance().ProcessAllTask();
        }
    }
    #endregion
}
