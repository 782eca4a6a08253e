// Stand-in for the Unity engine (UnityEngine): a scene object holding a Transform and components.
// A blank placeholder (missing art) gets every component asked of it and every child path looked up.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components_ = new List<Component>();
        internal Transform transform_;
        internal bool activeSelf_ = true;
        internal bool kept_;
        internal bool isAsset_;
        internal bool blank_;
        internal int blankDepth_;
        internal bool building_;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            isAsset_ = isAsset;
            transform_ = new Transform();
            transform_.gameObject_ = this;
            components_.Add(transform_);
            if (!isAsset)
            {
                Engine.objects_.Add(this);
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return transform_; }
        }

        public bool activeSelf
        {
            get { return activeSelf_; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform_.parent;
                return activeSelf_ && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        internal bool Live
        {
            get { return !isAsset_ && !building_ && !destroyed_; }
        }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelf_ = value;
            if (Live && was != activeInHierarchy)
            {
                Engine.ActivationChanged(this, value);
            }
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject_ = this;
            components_.Add(c);
            if (blank_)
            {
                Engine.FillBlank(c, blankDepth_);
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (req != null && GetComponent(req) == null && !req.IsAbstract)
                    {
                        AddComponent(req);
                    }
                }
            }
            if (Live && activeInHierarchy)
            {
                Engine.Awaken(c);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component Find(Type type)
        {
            foreach (Component c in components_)
            {
                if (!c.destroyed_ && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component AddComponent(string className)
        {
            return AddComponent(Engine.FindType(className));
        }

        public Component GetComponent(Type type)
        {
            Component found = Find(type);
            if (found != null)
            {
                return found;
            }
            // On a blank placeholder, a missing component of a concrete type is added and
            // returned, so callers get a working component where Unity would return null. An
            // abstract type still gives null.
            return blank_ && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract ? AddComponent(type) : null;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components_)
            {
                if (!c.destroyed_ && c.GetType().Name == type)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in components_)
            {
                if (!c.destroyed_ && c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return (T)GetComponentInChildren(typeof(T));
        }

        public Component GetComponentInChildren(Type type)
        {
            if (activeInHierarchy || isAsset_)
            {
                foreach (Component c in components_)
                {
                    if (!c.destroyed_ && type.IsInstanceOfType(c))
                    {
                        return c;
                    }
                }
            }
            foreach (Transform child in transform_.children_)
            {
                Component c = child.gameObject.GetComponentInChildren(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !isAsset_)
            {
                return;
            }
            foreach (Component c in components_)
            {
                if (!c.destroyed_ && c is T t)
                {
                    list.Add(t);
                }
            }
            foreach (Transform child in transform_.children_)
            {
                child.gameObject.CollectInChildren(list, includeInactive);
            }
        }

        public void SendMessage(string methodName)
        {
            Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            Engine.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Engine.Send(this, methodName, null, false, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Engine.Send(this, methodName, value, true, options);
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Engine.Send(this, methodName, parameter, parameter != null, SendMessageOptions.DontRequireReceiver) && options == SendMessageOptions.RequireReceiver && transform_.childCount == 0)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
            foreach (Transform child in transform_.children_.ToArray())
            {
                child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        // A name with '/' is a path: the object's own name last, its parents' before it ("/Root/Child" from a root).
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject go in Engine.objects_)
            {
                if (Shown(go, path))
                {
                    return go;
                }
            }
            return null;
        }

        internal static bool Shown(GameObject go, string[] path)
        {
            return go.activeInHierarchy && !go.destroyed_ && EndsWith(go.transform_, path, path.Length - 1);
        }

        static bool EndsWith(Transform t, string[] path, int last)
        {
            if (last < 0)
            {
                return true;
            }
            if (path[last].Length == 0)
            {
                return last == 0 && t == null;
            }
            return t != null && t.gameObject.name == path[last] && EndsWith(t.parent_, path, last - 1);
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            // Every shape gets a box collider and the mesh filter is left without a mesh. Unity
            // instead fills in the shape's mesh and matches the collider to the shape: a sphere
            // collider for spheres, a capsule collider for capsules and cylinders, and a mesh
            // collider for planes.
            go.AddComponent<BoxCollider>();
            return go;
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public Renderer renderer
        {
            get { return (Renderer)GetComponent(typeof(Renderer)); }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public Collider collider
        {
            get { return (Collider)GetComponent(typeof(Collider)); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public ParticleSystem particleSystem
        {
            get { return GetComponent<ParticleSystem>(); }
        }

        public Light light
        {
            get { return GetComponent<Light>(); }
        }
    }
}
