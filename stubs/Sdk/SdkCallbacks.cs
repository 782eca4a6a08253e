// Stand-in for the phone SDKs' callback thread: answers queued by FB and MobileSDK run later, in a frame's Update, never inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class SdkCallbacks
{
    static readonly Queue<Action> pending_ = new Queue<Action>();
    static SdkCallbackRunner runner_;

    public static void Post(Action answer)
    {
        pending_.Enqueue(answer);
        if (!runner_)
        {
            GameObject go = new GameObject("SdkCallbacks");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner_ = go.AddComponent<SdkCallbackRunner>();
        }
    }

    public static void RunPending()
    {
        int count = pending_.Count;
        for (int i = 0; i < count && pending_.Count > 0; i++)
        {
            Action answer = pending_.Dequeue();
            try
            {
                answer();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public static string Setting(string name, string fallback)
    {
        string value = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(value) ? fallback : value;
    }
}

internal class SdkCallbackRunner : MonoBehaviour
{
    void Update()
    {
        SdkCallbacks.RunPending();
    }
}
