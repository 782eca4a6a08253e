// Stand-in for the Unity engine (UnityEngine): a script component, with coroutines run by Engine.Step.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started_;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return Engine.Invoke(this, methodName, null, false, out object r) && r is IEnumerator e ? Engine.StartCoroutine(this, e) : null;
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }
    }
}
