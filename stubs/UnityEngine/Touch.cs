// Stand-in for the Unity engine (UnityEngine): one finger on the screen, as Input.GetTouch reports it.
namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }
}
