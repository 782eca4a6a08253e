// Stand-in for the HOTween plug-in: creates tweens and runs them each frame from a kept hidden object.
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class HOTween : MonoBehaviour
    {
        static HOTween instance_;
        readonly List<ABSTweenComponent> tweens_ = new List<ABSTweenComponent>();

        /// <summary>
        /// permanentInstance is ignored here: the stub's object is always kept across scene loads,
        /// while HOTween keeps its instance only when this flag is true.
        /// </summary>
        public static void Init(bool permanentInstance)
        {
            Instance();
        }

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            return Add(new Tweener(target, duration, parms, false));
        }

        public static Tweener From(object target, float duration, TweenParms parms)
        {
            return Add(new Tweener(target, duration, parms, true));
        }

        public static int Kill()
        {
            if (instance_ == null)
            {
                return 0;
            }
            int count = instance_.tweens_.Count;
            foreach (ABSTweenComponent tween in instance_.tweens_)
            {
                tween.killed_ = true;
            }
            instance_.tweens_.Clear();
            return count;
        }

        // Kills that tween or sequence, or every tween of that target; no OnComplete is called.
        public static int Kill(object target)
        {
            if (target is ABSTweenComponent component)
            {
                bool running = !component.killed_;
                component.Kill();
                return running ? 1 : 0;
            }
            if (instance_ == null)
            {
                return 0;
            }
            int count = 0;
            foreach (ABSTweenComponent tween in instance_.tweens_)
            {
                count += tween.KillTarget(target);
            }
            instance_.tweens_.RemoveAll(t => t.killed_);
            return count;
        }

        static HOTween Instance()
        {
            if (instance_ == null)
            {
                GameObject go = new GameObject("HOTween");
                DontDestroyOnLoad(go);
                instance_ = go.AddComponent<HOTween>();
            }
            return instance_;
        }

        internal static T Add<T>(T tween) where T : ABSTweenComponent
        {
            Instance().tweens_.Add(tween);
            return tween;
        }

        internal static void Remove(ABSTweenComponent tween)
        {
            if (instance_ != null)
            {
                instance_.tweens_.Remove(tween);
            }
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (ABSTweenComponent tween in tweens_.ToArray())
            {
                if (tween.isPaused_ || !tweens_.Contains(tween))
                {
                    continue;
                }
                if (tween.GoTo(tween.elapsed_ + dt))
                {
                    tweens_.Remove(tween);
                }
            }
        }
    }
}
