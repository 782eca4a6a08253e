// Stand-in for the NGUI plug-in: NGUIMath, the bounds of the widgets under a transform.
// A widget covers relativeSize around its position, scaled by its transform (no pivot: every widget is centred).
using UnityEngine;

public static class NGUIMath
{
    // In world space; a transform without active widgets gives an empty box at its position.
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        return Calculate(trans, null);
    }

    // In the local space of root.
    public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
    {
        return Calculate(child, root);
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        return Calculate(trans, trans);
    }

    static Bounds Calculate(Transform trans, Transform space)
    {
        bool any = false;
        Bounds b = new Bounds(Into(space, trans.position), Vector3.zero);
        foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
        {
            Vector2 size = w.relativeSize;
            float hx = size.x * 0.5f;
            float hy = size.y * 0.5f;
            Transform t = w.cachedTransform;
            foreach (Vector3 corner in new[] { new Vector3(-hx, -hy, 0f), new Vector3(-hx, hy, 0f), new Vector3(hx, hy, 0f), new Vector3(hx, -hy, 0f) })
            {
                Vector3 p = Into(space, t.TransformPoint(corner));
                if (!any)
                {
                    b = new Bounds(p, Vector3.zero);
                    any = true;
                }
                else
                {
                    b.Encapsulate(p);
                }
            }
        }
        return b;
    }

    static Vector3 Into(Transform space, Vector3 world)
    {
        return space == null ? world : space.InverseTransformPoint(world);
    }
}
