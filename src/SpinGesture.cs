/*
 * Turns a drag on this object into a single message. While a press is active, each drag step is
 * weighted per axis by dir, and once it exceeds threshold, funcName is sent to target with this
 * GameObject. A new press is needed before it can fire again.
 */
using UnityEngine;
using Holoville.HOTween;

public class SpinGesture : MonoBehaviour
{
    public GameObject target;
    public string funcName;
    public Vector2 dir;
    public float threshold;

    private Vector3 startPos;
    private bool isPressed;

    public void Start()
    {
        startPos = transform.localPosition;
    }

    public void OnPress(bool isDown)
    {
        isPressed = isDown;
    }

    public void OnDrag(Vector2 delta)
    {
        if (isPressed)
        {
            Vector2 realDir = new Vector2(dir.x * delta.x, dir.y * delta.y);
            // Squared lengths are compared, which avoids a square root. With dir (0,1) and
            // threshold 10, a vertical step over 10 in either direction fires, and horizontal
            // motion never does.
            if (realDir.sqrMagnitude > threshold * threshold)
            {
                target.SendMessage(funcName, gameObject, SendMessageOptions.DontRequireReceiver);
                isPressed = false;
            }
        }
    }
}
