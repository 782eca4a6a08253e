// Stand-in for the NGUI plug-in: the panel that owns the widgets below it (alpha, clip window).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [SerializeField]
    float alpha_ = 1f;
    [SerializeField]
    Vector4 clipRange_;

    readonly BetterList<UIDrawCall> drawCalls_ = new BetterList<UIDrawCall>();

    public float alpha
    {
        get { return alpha_; }
        set { alpha_ = Mathf.Clamp01(value); }
    }

    // Centre (x, y) and size (z, w) of the clip window in the panel's local space; a zero size clips nothing.
    public Vector4 clipRange
    {
        get { return clipRange_; }
        set { clipRange_ = value; }
    }

    public BetterList<UIDrawCall> drawCalls
    {
        get { return drawCalls_; }
    }

    // The active widgets whose nearest panel is this one.
    public BetterList<UIWidget> widgets
    {
        get
        {
            BetterList<UIWidget> list = new BetterList<UIWidget>();
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
            {
                if (w.panel == this)
                {
                    list.Add(w);
                }
            }
            return list;
        }
    }
}
