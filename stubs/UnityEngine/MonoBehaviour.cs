// Stand-in for the Unity engine: MonoBehaviour, coroutines and the yield instructions they wait on.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        internal bool _awoken;
        internal bool _started;
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            // Unity calls OnEnable or OnDisable when this flag changes. This stub only stores the
            // value.
            set { _enabled = value; }
        }

        public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Runtime.StartCoroutine(this, routine);
        }
    }

    public class YieldInstruction
    {
        /// <summary>True while the coroutine that yielded this must wait.</summary>
        internal virtual bool Waiting => false;
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly System.Collections.Generic.Stack<IEnumerator> _stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal readonly MonoBehaviour Owner;
        private object _waitingOn;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _stack.Push(routine);
        }

        internal override bool Waiting => !Done;

        internal void Stop()
        {
            Done = true;
        }

        /// <summary>Runs the routine until it yields something that is still pending.</summary>
        internal void Step()
        {
            while (!Done)
            {
                // The coroutine ends only when its owner is destroyed. Unity also stops a
                // behaviour's coroutines when its GameObject is deactivated.
                if (Object.IsNull(Owner))
                {
                    Done = true;
                    return;
                }
                if (_waitingOn != null)
                {
                    if (IsPending(_waitingOn))
                    {
                        return;
                    }
                    _waitingOn = null;
                }
                if (_stack.Count == 0)
                {
                    Done = true;
                    return;
                }
                IEnumerator top = _stack.Peek();
                if (!top.MoveNext())
                {
                    _stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                // In Unity, WaitForEndOfFrame resumes late in the same frame and
                // WaitForFixedUpdate resumes after the next physics step. This stub treats both
                // like null and resumes on the next frame.
                if (current == null || current is WaitForEndOfFrame || current is WaitForFixedUpdate)
                {
                    // Resume on the next frame.
                    _waitingOn = NextFrame.Create();
                    return;
                }
                _waitingOn = current;
            }
        }

        private static bool IsPending(object instruction)
        {
            switch (instruction)
            {
                case YieldInstruction yieldInstruction:
                    return yieldInstruction.Waiting;
                case CustomYieldInstruction custom:
                    return custom.keepWaiting;
                default:
                    return false;
            }
        }

        private sealed class NextFrame : YieldInstruction
        {
            private int _frame;

            internal static NextFrame Create()
            {
                return new NextFrame { _frame = Time.frameCount };
            }

            internal override bool Waiting => Time.frameCount == _frame;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        private readonly float _until;

        public WaitForSeconds(float seconds)
        {
            // The end time is fixed when the instance is built, not when it is yielded as in
            // Unity. A cached instance yielded a second time therefore no longer waits once that
            // time has passed.
            _until = Time.time + seconds;
        }

        internal override bool Waiting => Time.time < _until;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool _isDone;

        private Action<AsyncOperation> _completed;

        /// <summary>A handler added after the operation is done is called at once, as in the engine.</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value?.Invoke(this);
                    return;
                }
                _completed += value;
            }
            remove { _completed -= value; }
        }

        public virtual bool isDone => _isDone;

        internal float _progress;

        public float progress => isDone ? 1f : _progress;

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        internal override bool Waiting => !isDone;

        internal void Complete()
        {
            _isDone = true;
            _completed?.Invoke(this);
        }
    }
}
