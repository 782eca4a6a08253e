// Stand-in for the native SDK bridge: one local user (MOBILE_SDK_USER_ID / MOBILE_SDK_USER_NAME) signs in; share and invite answer cancelled.
using UnityEngine;

public static class MobileSDK
{
    // The native plugin answers a named object whose name is unknown; the host names the
    // object holding MobileSDKPlatformMsgHandler so.
    public static string HandlerName = "MobileSDKPlatformMsgHandler";

    const int RESULT_TYPE_SHARE = 1001;
    const int RESULT_TYPE_INVITE_ALL = 1002;

    static int accountType_;
    static bool isLogined_;

    public static void Init()
    {
        Answer("kNdCPInitDidFinishNotification", string.Empty);
    }

    public static void InitSDK(int accountType)
    {
        accountType_ = accountType;
    }

    public static bool IsLogined()
    {
        return isLogined_;
    }

    public static void Login()
    {
        string userId = SdkCallbacks.Setting("MOBILE_SDK_USER_ID", "1000001");
        string userName = SdkCallbacks.Setting("MOBILE_SDK_USER_NAME", "Local Player");
        string payload = "userId=" + userId + "&userName=" + userName + "&accountType=" + accountType_;
        SdkCallbacks.Post(() =>
        {
            isLogined_ = true;
            Send("kNdCPLoginNotification", payload);
        });
    }

    public static void Logout()
    {
        isLogined_ = false;
    }

    public static void GoURL(string url)
    {
        Debug.Log("[MobileSDK] GoURL " + url);
    }

    public static void Share(string text, string file)
    {
        Answer("kNdCPDidResultNotification", "type=" + RESULT_TYPE_SHARE + "&result=0");
    }

    public static void InviteAll(string text)
    {
        Answer("kNdCPDidResultNotification", "type=" + RESULT_TYPE_INVITE_ALL + "&result=0");
    }

    public static bool IsInstallFB(string packageName)
    {
        return false;
    }

    public static void RateApp()
    {
        Debug.Log("[MobileSDK] RateApp");
    }

    static void Answer(string method, string payload)
    {
        SdkCallbacks.Post(() => Send(method, payload));
    }

    static void Send(string method, string payload)
    {
        GameObject handler = GameObject.Find(HandlerName);
        if (handler == null)
        {
            Debug.LogWarning("[MobileSDK] no object named " + HandlerName + " for " + method);
            return;
        }
        handler.SendMessage(method, payload, SendMessageOptions.DontRequireReceiver);
    }
}
