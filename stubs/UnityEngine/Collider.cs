// Stand-in for the Unity engine (UnityEngine): colliders. There is no physics; they keep their shape.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject
        {
            get { return collider != null ? collider.gameObject : null; }
        }
    }
}
