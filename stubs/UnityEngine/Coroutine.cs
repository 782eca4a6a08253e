// Stand-in for the Unity engine (UnityEngine): coroutines and what they wait on.
using System.Collections;

namespace UnityEngine
{
    interface IWaiting
    {
        bool isDone { get; }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction, IWaiting
    {
        internal readonly MonoBehaviour owner_;
        internal readonly IEnumerator routine_;
        internal bool done_;
        internal int resumeFrame_;
        internal float resumeTime_;
        internal bool endOfFrame_;
        internal IWaiting wait_;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            owner_ = owner;
            routine_ = routine;
        }

        bool IWaiting.isDone
        {
            get { return done_; }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds_;

        public WaitForSeconds(float seconds)
        {
            seconds_ = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction, IWaiting
    {
        public bool isDone { get; internal set; }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }
    }
}
