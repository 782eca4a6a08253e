// Stand-in for the NGUI plug-in: NGUITools, the helpers for children, activation, layers, colours and sound.
using UnityEngine;

public static class NGUITools
{
    static float soundVolume_ = 1f;
    static bool soundLoaded_;

    // Kept in PlayerPrefs under "Sound", as NGUI does.
    public static float soundVolume
    {
        get
        {
            if (!soundLoaded_)
            {
                soundLoaded_ = true;
                soundVolume_ = PlayerPrefs.GetFloat("Sound", 1f);
            }
            return soundVolume_;
        }
        set
        {
            if (!soundLoaded_ || soundVolume_ != value)
            {
                soundLoaded_ = true;
                soundVolume_ = value;
                PlayerPrefs.SetFloat("Sound", value);
            }
        }
    }

    /// <summary>
    /// The pitch argument is ignored here, unlike NGUI, which sets the pitch on its audio source;
    /// this stub plays the clip at the world origin through AudioSource.PlayClipAtPoint.
    /// </summary>
    public static void PlaySound(AudioClip clip, float volume, float pitch)
    {
        volume *= soundVolume;
        if (clip != null && volume > 0.01f)
        {
            AudioSource.PlayClipAtPoint(clip, Vector3.zero, volume);
        }
    }

    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(parent, go);
        return go;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null)
        {
            Attach(parent, go);
        }
        return go;
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (parent == null)
        {
            return;
        }
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    // Activating also activates the children when none of them is active, down the hierarchy;
    // deactivating switches off only the object itself.
    public static void SetActive(GameObject go, bool state)
    {
        if (state)
        {
            Activate(go.transform);
        }
        else
        {
            go.SetActive(false);
        }
    }

    static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf)
            {
                return;
            }
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Activate(t.GetChild(i));
        }
    }

    public static void Destroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        GameObject go = obj as GameObject;
        if (go != null)
        {
            go.transform.parent = null;
        }
        // This stub always calls Object.Destroy, while NGUI calls DestroyImmediate when the
        // application is not playing.
        Object.Destroy(obj);
    }

    public static string EncodeColor(Color c)
    {
        int r = Mathf.Clamp(Mathf.RoundToInt(c.r * 255f), 0, 255);
        int g = Mathf.Clamp(Mathf.RoundToInt(c.g * 255f), 0, 255);
        int b = Mathf.Clamp(Mathf.RoundToInt(c.b * 255f), 0, 255);
        return ((r << 16) | (g << 8) | b).ToString("X6");
    }

    // The camera that draws the layer: a UI camera first, else the current camera if its mask holds the layer.
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (UICamera uc in UICamera.list)
        {
            Camera cam = uc.cachedCamera;
            if (cam != null && cam.enabled && (cam.cullingMask & mask) != 0)
            {
                return cam;
            }
        }
        // NGUI goes on to search the other active cameras, but this stub only tries
        // Camera.current, which Unity sets only while a camera renders, so the result is often
        // null.
        Camera current = Camera.current;
        return current != null && (current.cullingMask & mask) != 0 ? current : null;
    }

    // Looks on the object and up its parents; never adds the component.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
        {
            return null;
        }
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T[] found = t.gameObject.GetComponents<T>();
            if (found.Length > 0)
            {
                return found[0];
            }
        }
        return null;
    }

    public static bool IsChild(Transform parent, Transform child)
    {
        if (parent == null || child == null)
        {
            return false;
        }
        for (Transform t = child; t != null; t = t.parent)
        {
            if (t == parent)
            {
                return true;
            }
        }
        return false;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i).gameObject, layer);
        }
    }
}
