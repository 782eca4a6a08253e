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

    // The move of the content (bounds min..max) that keeps the clip window covered: a content that is
    // smaller than the window keeps its top at the window's top.
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        return new Vector3(Constrain(min.x, max.x, clipRange_.x, clipRange_.z), Constrain(min.y, max.y, clipRange_.y, clipRange_.w), 0f);
    }

    static float Constrain(float min, float max, float center, float size)
    {
        float clipMin = center - size * 0.5f;
        float clipMax = center + size * 0.5f;
        if (max - min < size || max < clipMax)
        {
            return clipMax - max;
        }
        return min > clipMin ? clipMin - min : 0f;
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
