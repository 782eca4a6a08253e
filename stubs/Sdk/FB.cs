// Stand-in for the Facebook SDK: one local user (FB_USER_ID / FB_USER_NAME) signs in; share and invite answer cancelled.
using System.Collections.Generic;
using System.Text;
using Facebook;
using UnityEngine;

public static class FB
{
    static bool isLoggedIn_;

    public static bool IsLoggedIn
    {
        get { return isLoggedIn_; }
    }

    public static string UserId
    {
        get { return isLoggedIn_ ? LocalId() : string.Empty; }
    }

    /// <summary>
    /// Signs in at once with no login dialog, unlike the SDK: on a later frame the answer names the
    /// user from the FB_USER_ID setting and reports the asked scope as granted.
    /// </summary>
    public static void Login(string scope, FacebookDelegate callback)
    {
        string text = "{\"is_logged_in\":true,\"user_id\":" + Quote(LocalId())
            + ",\"access_token\":\"local\",\"granted_scopes\":" + Quote(scope ?? string.Empty) + "}";
        SdkCallbacks.Post(() =>
        {
            isLoggedIn_ = true;
            Answer(callback, new FBResult(text, null));
        });
    }

    public static void Logout()
    {
        isLoggedIn_ = false;
    }

    public static void ActivateApp()
    {
        Debug.Log("[FB] ActivateApp");
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
    {
        Request(query, method, callback);
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData)
    {
        Request(query, method, callback);
    }

    /// <summary>
    /// Feed and AppRequest show no dialog and always answer cancelled on a later frame, where the
    /// SDK opens Facebook's share or request dialog.
    /// </summary>
    public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
    {
        Cancelled(callback);
    }

    public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
    {
        Cancelled(callback);
    }

    /// <summary>
    /// No Graph API request is sent: only GET me and GET me/ids_for_business give data, taken from
    /// the local settings, and any other query answers with an error.
    /// </summary>
    static void Request(string query, HttpMethod method, FacebookDelegate callback)
    {
        string path = Path(query);
        if (method == HttpMethod.POST && (path == "me/photos" || path == "me/feed"))
        {
            // A post is a share: it is cancelled, as the other shares are.
            Cancelled(callback);
            return;
        }
        SdkCallbacks.Post(() =>
        {
            string text = null;
            if (isLoggedIn_ && method == HttpMethod.GET && path == "me")
            {
                text = "{\"id\":" + Quote(LocalId()) + ",\"name\":" + Quote(LocalName()) + "}";
            }
            else if (isLoggedIn_ && method == HttpMethod.GET && path == "me/ids_for_business")
            {
                text = "{\"data\":[{\"id\":" + Quote(LocalId()) + "}]}";
            }
            if (text != null)
            {
                Answer(callback, new FBResult(text, null));
            }
            else
            {
                string error = isLoggedIn_ ? "unsupported request: " + method + " " + query : "not logged in";
                Answer(callback, new FBResult("{\"error\":{\"message\":" + Quote(error) + "}}", error));
            }
        });
    }

    static void Cancelled(FacebookDelegate callback)
    {
        SdkCallbacks.Post(() => Answer(callback, new FBResult("{\"cancelled\":true}", "cancelled")));
    }

    static void Answer(FacebookDelegate callback, FBResult result)
    {
        if (callback != null)
        {
            callback(result);
        }
    }

    static string Path(string query)
    {
        string path = query ?? string.Empty;
        int q = path.IndexOf('?');
        if (q >= 0)
        {
            path = path.Substring(0, q);
        }
        path = path.Trim('/');
        if (path.StartsWith("v") && path.IndexOf('/') > 0 && char.IsDigit(path[1]))
        {
            path = path.Substring(path.IndexOf('/') + 1);
        }
        return path;
    }

    static string LocalId()
    {
        return SdkCallbacks.Setting("FB_USER_ID", "1000001");
    }

    static string LocalName()
    {
        return SdkCallbacks.Setting("FB_USER_NAME", "Local Player");
    }

    static string Quote(string s)
    {
        StringBuilder sb = new StringBuilder("\"");
        foreach (char c in s)
        {
            if (c == '"' || c == '\\')
            {
                sb.Append('\\').Append(c);
            }
            else if (c < ' ')
            {
                sb.Append("\\u").Append(((int)c).ToString("x4"));
            }
            else
            {
                sb.Append(c);
            }
        }
        return sb.Append('"').ToString();
    }
}
