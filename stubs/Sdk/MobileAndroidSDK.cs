// Stand-in for the native SDK bridge's Android side: a named call into the plugin, which here only logs.
using UnityEngine;

public static class MobileAndroidSDK
{
    public static void Call(string name, params object[] args)
    {
        Debug.Log("[MobileAndroidSDK] " + name);
    }
}
