// Stand-in for the Unity engine (UnityEngine): a ray, its direction kept normalized.
namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 origin_;
        private Vector3 direction_;

        public Ray(Vector3 origin, Vector3 direction)
        {
            origin_ = origin;
            direction_ = direction.normalized;
        }

        public Vector3 origin
        {
            get { return origin_; }
            set { origin_ = value; }
        }

        public Vector3 direction
        {
            get { return direction_; }
            set { direction_ = value.normalized; }
        }

        public Vector3 GetPoint(float distance)
        {
            return origin_ + direction_ * distance;
        }
    }
}
