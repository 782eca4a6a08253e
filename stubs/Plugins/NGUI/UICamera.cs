// Stand-in for the NGUI plug-in: the UI camera's event state. There is no input device: a tap is a
// SendMessage("OnClick") (or OnPress, OnDrag...) to the object, so these statics only hold what was set.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public static readonly List<UICamera> list = new List<UICamera>();
    public static Vector2 lastTouchPosition = Vector2.zero;
    public static RaycastHit lastHit;

    static GameObject selectedObject_;

    public Camera cachedCamera
    {
        get { return GetComponent<Camera>(); }
    }

    // Selecting sends OnSelect(false) to the object losing the selection and OnSelect(true) to the new one.
    public static GameObject selectedObject
    {
        get { return selectedObject_; }
        set
        {
            if (selectedObject_ == value)
            {
                return;
            }
            GameObject old = selectedObject_;
            selectedObject_ = value;
            if (old != null)
            {
                old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
            }
            if (value != null && selectedObject_ == value)
            {
                value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }
}
