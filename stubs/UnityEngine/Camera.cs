// Stand-in for the Unity engine (UnityEngine): a camera. Nothing is drawn; screen and world map one to one.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public Color backgroundColor;
        public float orthographicSize = 1f;
        public float fieldOfView = 60f;
        public int cullingMask = -1;
        public float depth;

        /// <summary>
        /// Unity gives the camera now rendering, and null outside rendering; this gives the first
        /// enabled camera on an active object.
        /// </summary>
        public static Camera current
        {
            get
            {
                foreach (GameObject go in Engine.objects_)
                {
                    Camera c = go.activeInHierarchy ? go.Find(typeof(Camera)) as Camera : null;
                    if (c != null && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // The first enabled camera on an active object tagged MainCamera; null if none.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects_)
                {
                    Camera c = go.activeInHierarchy && go.CompareTag("MainCamera") ? go.Find(typeof(Camera)) as Camera : null;
                    if (c != null && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        public void Render()
        {
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(position), transform.forward);
        }

        /// <summary>
        /// No projection is done, unlike Unity: a point only passes through the camera's transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.TransformPoint(position);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return transform.InverseTransformPoint(position);
        }
    }
}
