/*
 * Invite-friends dialog with localized title and close labels; one button opens the social invite,
 * and another goes through the VK SDK.
 */
using System;
using UnityEngine;

public class FriendInviteController : UIRootComponent {
    private static string GUI_PATH = "GUI/Friend/FriendInvitePanel";

    public Transform titleTrans;
    public Transform closeTrans;


    public static FriendInviteController Create() {
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;

        FriendInviteController cnt = go.GetComponent<FriendInviteController>();
        cnt.Init();

        return cnt;
    }

    public void Init() {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_invite_friends"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeTrans);
    }

    public void OnFacebook() {
        SocialManager.GetInstance().InviteFriends();
    }

    /// <summary>
    /// The SDK is initialized for VK on every tap. When the player is not logged in, the tap only
    /// starts the login; the invite is sent on a later tap, once IsLogined is true.
    /// </summary>
    public void OnVKLogin() {
        MobileSDK.InitSDK(AccountType.VK);
        if (!MobileSDK.IsLogined()) {
            MobileSDK.Login();
        }
        else {
            MobileSDK.InviteAll(LanguageManager.GetInstance().GetFBShareText(
                LanguageSocial.dialog_social_invite_firends_message_notify.ToString()));
        }
    }

    public void OnClose() {
        End();
    }
}
