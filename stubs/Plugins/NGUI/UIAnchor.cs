// Stand-in for the NGUI plug-in: sticks a UI object to a side of the screen. Nothing is drawn and the
// screen has no real size here, so the anchor keeps its settings and leaves the object where it is.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
    }

    public Side side = Side.Center;
    public Vector2 relativeOffset = Vector2.zero;
    public float fixedZ;
}
