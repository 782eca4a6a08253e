// Stand-in for the NGUI plug-in: a scroll bar's position, between 0 and 1.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
    [SerializeField]
    float scroll_;

    public float scrollValue
    {
        get { return scroll_; }
        set { scroll_ = Mathf.Clamp01(value); }
    }
}
