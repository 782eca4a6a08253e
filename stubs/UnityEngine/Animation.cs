// Stand-in for the Unity engine (UnityEngine): legacy animation and the animator. A clip plays for its length
// on the frame clock; a placeholder clip has no length, so it ends as soon as it starts.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
        public AnimationEvent[] events = new AnimationEvent[0];

        public void AddEvent(AnimationEvent evt)
        {
            System.Array.Resize(ref events, events.Length + 1);
            events[events.Length - 1] = evt;
        }
    }

    public class AnimationState
    {
        internal float start_ = -1f;
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        /// <summary>
        /// Nothing here advances time while a clip plays, unlike Unity; Playing measures progress
        /// only from start_ against Time.time.
        /// </summary>
        public float time;
        public WrapMode wrapMode;

        public float length
        {
            get { return clip != null ? clip.length : 0f; }
        }

        public float normalizedTime
        {
            get { return length > 0 ? time / length : 1f; }
            set { time = value * length; }
        }

        internal bool Playing
        {
            get
            {
                if (start_ < 0)
                {
                    return false;
                }
                if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong)
                {
                    return true;
                }
                return speed != 0 && (Time.time - start_) * System.Math.Abs(speed) < length;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        readonly Dictionary<string, AnimationState> states_ = new Dictionary<string, AnimationState>();
        // The clips the prefab's component holds (Unity serializes them with it), as a view gives them: name and length.
        [SerializeField] ClipView[] clips;

        [System.Serializable]
        public struct ClipView
        {
            public string name;
            public float length;
        }

        void AddViewClips()
        {
            foreach (ClipView c in clips ?? new ClipView[0])
            {
                if (!states_.ContainsKey(c.name))
                {
                    states_[c.name] = new AnimationState { name = c.name, wrapMode = wrapMode, clip = new AnimationClip { name = c.name, length = c.length } };
                }
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                AddViewClips();
                // Unity gives null for any name the component holds no clip for; this gives null
                // only when the view lists clips, and with none it makes a clip-less state for any
                // name.
                if (!states_.TryGetValue(name, out AnimationState s))
                {
                    // A view's clips are all that the component holds: there is no state for another name. A placeholder
                    // (no clips given) has one for any name asked.
                    if (clips != null && clips.Length > 0)
                    {
                        return null;
                    }
                    s = new AnimationState { name = name, wrapMode = wrapMode };
                    states_[name] = s;
                }
                return s;
            }
        }

        public IEnumerator GetEnumerator()
        {
            AddViewClips();
            return new List<AnimationState>(states_.Values).GetEnumerator();
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states_.Values)
                {
                    if (s.Playing)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            return states_.TryGetValue(name, out AnimationState s) && s.Playing;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AddViewClips();
            states_[newName] = new AnimationState { name = newName, wrapMode = wrapMode, clip = clip };
        }

        public int GetClipCount()
        {
            int count = 0;
            foreach (AnimationState s in states_.Values)
            {
                count += s.clip != null ? 1 : 0;
            }
            return count;
        }

        public AnimationClip GetClip(string name)
        {
            return states_.TryGetValue(name, out AnimationState s) ? s.clip : null;
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        // A clip the component doesn't hold isn't played, and what plays goes on.
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null)
            {
                return false;
            }
            Stop();
            s.start_ = Time.time;
            s.time = 0f;
            return true;
        }

        /// <summary>
        /// Nothing fades here, unlike Unity: the clip starts at once and every other state stops.
        /// </summary>
        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        /// <summary>
        /// The target weight and fade length are ignored; the clip is only marked as started.
        /// </summary>
        public void Blend(string animation)
        {
            AnimationState s = this[animation];
            if (s != null)
            {
                s.start_ = Time.time;
            }
        }

        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            Blend(animation);
        }

        public void Rewind(string name)
        {
            AnimationState s = this[name];
            if (s != null)
            {
                s.time = 0f;
            }
        }

        public void Stop()
        {
            foreach (AnimationState s in states_.Values)
            {
                s.start_ = -1f;
            }
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null)
            {
                s.start_ = -1f;
            }
        }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;

        /// <summary>
        /// SetTrigger and SetFloat do nothing, and GetCurrentAnimatorStateInfo always reports
        /// normalizedTime 1, whereas Unity's animator drives a state machine with these.
        /// </summary>
        public void SetTrigger(string name)
        {
        }

        public void SetFloat(string name, float value)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = 1f };
        }
    }
}
