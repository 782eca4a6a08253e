// Stand-in for the Unity engine (UnityEngine): physics queries. There is no physics: a ray hits nothing.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; internal set; }

        public Transform transform
        {
            // This always gives the collider's own transform, unlike Unity, which gives the
            // transform of the collider's attached Rigidbody when there is one.
            get { return collider != null ? collider.transform : null; }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return Raycast(ray, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(ray, out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(origin, direction, out hitInfo, distance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, LayerMask layerMask)
        {
            return Raycast(origin, direction, out hitInfo, distance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            return false;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance)
        {
            return new RaycastHit[0];
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            return new RaycastHit[0];
        }
    }
}
