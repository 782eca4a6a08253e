// Stand-in for the NGUI plug-in: the base of every widget (colour, depth, material, its panel).
// Nothing is drawn: a widget keeps its state, and its size is its transform's scale times relativeSize.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField]
    protected Color color_ = Color.white;
    [SerializeField]
    protected int depth_;
    [SerializeField]
    protected Material material_;

    UIPanel panel_;

    public Color color
    {
        get { return color_; }
        set { color_ = value; }
    }

    public float alpha
    {
        get { return color_.a; }
        set
        {
            Color c = color_;
            c.a = value;
            color = c;
        }
    }

    public int depth
    {
        get { return depth_; }
        set { depth_ = value; }
    }

    public virtual Material material
    {
        get { return material_; }
        set { material_ = value; }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    // The widget's size in units of its transform's scale; NGUI 2.x sizes widgets by scale.
    public virtual Vector2 relativeSize
    {
        get { return new Vector2(1f, 1f); }
    }

    // The nearest UIPanel up the hierarchy; as in NGUI, one is added to the top-most parent when none is there.
    public UIPanel panel
    {
        get
        {
            if (panel_ == null || !IsAbove(panel_.transform))
            {
                panel_ = FindPanel();
            }
            return panel_;
        }
    }

    bool IsAbove(Transform t)
    {
        for (Transform p = transform; p != null; p = p.parent)
        {
            if (p == t)
            {
                return true;
            }
        }
        return false;
    }

    UIPanel FindPanel()
    {
        Transform top = transform;
        for (Transform t = transform; t != null; t = t.parent)
        {
            UIPanel[] found = t.GetComponents<UIPanel>();
            if (found.Length > 0)
            {
                return found[0];
            }
            top = t;
        }
        return top != transform ? top.gameObject.AddComponent<UIPanel>() : null;
    }

    // Nothing is drawn, so there is no geometry to rebuild.
    public virtual void MarkAsChanged()
    {
    }

    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), pos.z);
    }
}
