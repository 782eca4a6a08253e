// Stand-in for the NGUI plug-in: a clipped panel whose content is scrolled by moving the panel while
// its clip window moves the other way, so the window stays in place on screen.
// Move and isSpringPositive are this project's own additions.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
    // Per axis, how much a drag moves the content; zero on an axis stops dragging along it.
    public Vector3 scale = Vector3.one;
    // Set to put the content back to its start on the next frame.
    public bool repositionClipping;
    // Whether the content springs back past its start; there is no drag momentum here to spring.
    public bool isSpringPositive = true;

    Vector3 home_;
    bool hasHome_;

    public UIPanel panel
    {
        get { return GetComponent<UIPanel>(); }
    }

    // The box of the content's widgets in the panel's local space.
    public Bounds bounds
    {
        get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); }
    }

    public bool shouldMoveHorizontally
    {
        get { return bounds.size.x > panel.clipRange.z; }
    }

    public bool shouldMoveVertically
    {
        get { return bounds.size.y > panel.clipRange.w; }
    }

    // How far the content has been scrolled from where the panel started.
    public Vector3 Move
    {
        get
        {
            Home();
            return transform.localPosition - home_;
        }
        set
        {
            MoveRelative(value - Move);
        }
    }

    void Awake()
    {
        Home();
    }

    void LateUpdate()
    {
        if (repositionClipping)
        {
            repositionClipping = false;
            ResetPosition();
        }
    }

    void Home()
    {
        if (!hasHome_)
        {
            hasHome_ = true;
            home_ = transform.localPosition;
        }
    }

    public void MoveRelative(Vector3 relative)
    {
        Home();
        transform.localPosition += relative;
        Vector4 cr = panel.clipRange;
        cr.x -= relative.x;
        cr.y -= relative.y;
        panel.clipRange = cr;
    }

    // Called by UIDragPanelContents as the content is dragged.
    public void Drag(Vector2 delta)
    {
        MoveRelative(Vector3.Scale(new Vector3(delta.x, delta.y, 0f), scale));
    }

    // Shows the top-left corner of the content.
    public void ResetPosition()
    {
        SetDragAmount(0f, 0f, false);
    }

    // Scrolls so that the clip window sits at x (0 left .. 1 right) and y (0 top .. 1 bottom) of the content.
    // An axis with no clip size or no scale does not scroll.
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        Bounds b = bounds;
        Vector4 cr = panel.clipRange;
        float hx = cr.z * 0.5f;
        float hy = cr.w * 0.5f;
        Vector3 relative = Vector3.zero;
        if (cr.z > 0f && scale.x != 0f)
        {
            relative.x = cr.x - Mathf.Lerp(b.min.x + hx, b.max.x - hx, x);
        }
        if (cr.w > 0f && scale.y != 0f)
        {
            relative.y = cr.y - Mathf.Lerp(b.max.y - hy, b.min.y + hy, y);
        }
        MoveRelative(relative);
    }
}
