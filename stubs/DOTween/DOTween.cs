// Stand-in for DOTween (DG.Tweening): tweens run on the engine stand-in's clock, stepped at the
// start of each frame. Delays, eases, loops (Restart and Yoyo), OnComplete/OnUpdate, Kill,
// DOKill and sequences (Append, AppendInterval, AppendCallback) work; a finished tween sets its
// exact end value. A tween whose target object was destroyed is killed, as in safe mode.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum LogBehaviour
    {
        ErrorsOnly
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public interface IDOTweenInit
    {
        IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
    }

    public static class DOTween
    {
        private sealed class Init_ : IDOTweenInit
        {
            /// <summary>
            /// Both capacities are ignored and nothing is reserved, whereas DOTween grows its
            /// tweener and sequence pools to them.
            /// </summary>
            public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity) => this;
        }

        private static readonly List<Tween> _tweens = new List<Tween>();
        private static bool _hooked;

        public static bool useSafeMode = true;
        public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;
        public static Ease defaultEaseType = Ease.OutQuad;

        /// <summary>
        /// recycleAllByDefault is ignored and no tween is ever pooled, whereas DOTween makes
        /// recycling the default for new tweens. The stored logBehaviour is read by nothing in
        /// these stubs.
        /// </summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            Hook();
            if (useSafeMode.HasValue)
            {
                DOTween.useSafeMode = useSafeMode.Value;
            }
            if (logBehaviour.HasValue)
            {
                DOTween.logBehaviour = logBehaviour.Value;
            }
            return new Init_();
        }

        /// <summary>Kills every tween without calling back.</summary>
        public static void Clear(bool destroy = false)
        {
            // The destroy argument is ignored, whereas DOTween with true also destroys its own
            // engine object and resets its setup.
            foreach (Tween tween in _tweens.ToArray())
            {
                tween.Stop();
            }
            _tweens.Clear();
        }

        /// <summary>Kills the tweens whose target or id is the given object.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween tween in _tweens.ToArray())
            {
                if (Equals(tween.target, targetOrId) || Equals(tween.id, targetOrId))
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new Tweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Add(new Tweener<Color>(getter, setter, endValue, duration, (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t)));
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            Hook();
            _tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        private static void Hook()
        {
            if (!_hooked)
            {
                _hooked = true;
                Runtime.FrameStarting += Update;
            }
        }

        private static void Update()
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (!tween.active)
                {
                    continue;
                }
                // A destroyed target stops the tween here even when useSafeMode is false, whereas
                // DOTween makes this check only in safe mode.
                if (tween.target is UnityEngine.Object o && o == null)
                {
                    tween.Stop();
                    continue;
                }
                try
                {
                    tween.Advance(tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    // The engine logs an exception from a callback and the other tweens go on.
                    Debug.LogException(e);
                }
            }
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(delay);
            sequence.OnComplete(callback);
            sequence.isIndependentUpdate = ignoreTimeScale;
            return sequence;
        }
    }
}
