// Stand-in for the Unity engine (UnityEngine): a part of a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObject_;
        internal bool awoken_;

        public GameObject gameObject
        {
            get { return gameObject_; }
        }

        public Transform transform
        {
            get { return gameObject_.transform_; }
        }

        public new string name
        {
            get { return gameObject_.name; }
            set { gameObject_.name = value; }
        }

        public string tag
        {
            get { return gameObject_.tag; }
            set { gameObject_.tag = value; }
        }

        public bool active
        {
            get { return gameObject_.active; }
            set { gameObject_.active = value; }
        }

        public Component GetComponent(Type type)
        {
            return gameObject_.GetComponent(type);
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject_.GetComponent<T>();
        }

        public Component GetComponent(string type)
        {
            return gameObject_.GetComponent(type);
        }

        public T[] GetComponents<T>() where T : Component
        {
            return gameObject_.GetComponents<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return gameObject_.GetComponentInChildren<T>();
        }

        public Component GetComponentInChildren(Type type)
        {
            return gameObject_.GetComponentInChildren(type);
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return gameObject_.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return gameObject_.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            gameObject_.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            gameObject_.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            gameObject_.SendMessage(methodName, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            gameObject_.SendMessage(methodName, value, options);
        }

        public void BroadcastMessage(string methodName)
        {
            gameObject_.BroadcastMessage(methodName);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            gameObject_.BroadcastMessage(methodName, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            gameObject_.BroadcastMessage(methodName, parameter, options);
        }

        public bool CompareTag(string tag)
        {
            return gameObject_.CompareTag(tag);
        }

        public Animation animation
        {
            get { return gameObject_.animation; }
        }

        public Renderer renderer
        {
            get { return gameObject_.renderer; }
        }

        public Camera camera
        {
            get { return gameObject_.camera; }
        }

        public Collider collider
        {
            get { return gameObject_.collider; }
        }

        public AudioSource audio
        {
            get { return gameObject_.audio; }
        }

        public ParticleSystem particleSystem
        {
            get { return gameObject_.particleSystem; }
        }

        public Light light
        {
            get { return gameObject_.light; }
        }
    }

    public class Behaviour : Component
    {
        internal bool enabled_ = true;

        public bool enabled
        {
            get { return enabled_; }
            set
            {
                if (enabled_ == value)
                {
                    return;
                }
                enabled_ = value;
                if (awoken_ && gameObject_.Live && gameObject_.activeInHierarchy)
                {
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }
}
