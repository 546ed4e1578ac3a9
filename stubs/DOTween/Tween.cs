// Stand-in for DOTween (DG.Tweening): the tween, the tweener of one value and the sequence.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// Of DOTween's tween controls only Kill is present. There is no Play, Pause, Complete, Restart
    /// or IsActive, so a tween plays from the first frame after it is made until it ends or is
    /// killed.
    /// </summary>
    public abstract class Tween
    {
        public object target;
        public object id;
        public TweenCallback onComplete;
        public TweenCallback onUpdate;
        public TweenCallback onStart;
        public TweenCallback onKill;
        /// <summary>
        /// This is a public field that nothing but DOVirtual sets, because there is no SetUpdate.
        /// In DOTween it is internal and set through SetUpdate.
        /// </summary>
        public bool isIndependentUpdate;

        internal float _delay;
        internal Ease _ease = DOTween.defaultEaseType;
        internal int _loops = 1;
        internal LoopType _loopType = LoopType.Restart;
        internal Sequence _sequence;

        private float _elapsedDelay;
        private float _position;
        private bool _started;
        private bool _completed;

        internal bool active { get; private set; } = true;

        /// <summary>Length of one loop, in seconds.</summary>
        public abstract float Duration();

        /// <summary>Goes back to the start of the first loop; the start values taken stay.</summary>
        internal void Rewind()
        {
            _position = 0f;
            _elapsedDelay = 0f;
            _completed = false;
        }

        internal void Advance(float deltaTime)
        {
            if (!active)
            {
                return;
            }
            if (_elapsedDelay < _delay)
            {
                _elapsedDelay += deltaTime;
                if (_elapsedDelay < _delay)
                {
                    return;
                }
                deltaTime = _elapsedDelay - _delay;
            }
            Goto(_position + deltaTime);
        }

        /// <summary>Moves the tween to a time after its delay, loops included.</summary>
        internal void Goto(float time)
        {
            if (!active || _completed)
            {
                return;
            }
            if (!_started)
            {
                _started = true;
                Start();
                onStart?.Invoke();
            }
            float previous = _position;
            _position = time;
            float duration = Duration();
            if (_loops >= 0 && time >= duration * Math.Max(1, _loops))
            {
                int last = Math.Max(1, _loops) - 1;
                Apply(last, 1f, previous - last * duration, duration);
                onUpdate?.Invoke();
                Finish();
                return;
            }
            int loop = duration > 0 ? (int)(time / duration) : 0;
            float local = time - loop * duration;
            Apply(loop, duration > 0 ? local / duration : 1f, previous - loop * duration, local);
            onUpdate?.Invoke();
        }

        private void Apply(int loop, float fraction, float previousLocal, float local)
        {
            if (_loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                fraction = 1f - fraction;
            }
            ApplyAt(fraction, previousLocal, local);
        }

        /// <summary>Sets the tweened value for a point of one loop (0..1, not eased yet).</summary>
        internal abstract void ApplyAt(float fraction, float previousLocal, float local);

        internal virtual void Start()
        {
        }

        private void Finish()
        {
            _completed = true;
            onComplete?.Invoke();
            if (_sequence == null)
            {
                Kill(false);
            }
        }

        /// <summary>Kills the tween; with complete it first jumps to its end and calls back.</summary>
        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }
            if (complete && !_completed)
            {
                Goto(Duration() * Math.Max(1, _loops));
            }
            if (!active)
            {
                return;
            }
            active = false;
            DOTween.Remove(this);
            onKill?.Invoke();
        }

        /// <summary>Ends the tween without calling back.</summary>
        internal void Stop()
        {
            active = false;
            DOTween.Remove(this);
        }

        internal float Eased(float fraction) => EaseFunctions.Evaluate(_ease, fraction);
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class Tweener<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly T _endValue;
        private readonly float _duration;
        private readonly Func<T, T, float, T> _lerp;
        private T _startValue;

        internal Tweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _duration = duration;
            _lerp = lerp;
        }

        public override float Duration() => _duration;

        internal override void Start()
        {
            _startValue = _getter();
        }

        internal override void ApplyAt(float fraction, float previousLocal, float local)
        {
            if (fraction >= 1f)
            {
                _setter(_endValue);
            }
            else if (fraction <= 0f)
            {
                _setter(_startValue);
            }
            else
            {
                _setter(_lerp(_startValue, _endValue, Eased(fraction)));
            }
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            internal float At;
            internal Tween Tween;
            internal TweenCallback Callback;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _duration;

        internal Sequence()
        {
            _ease = Ease.Linear;
        }

        public override float Duration() => _duration;

        internal Sequence AppendTween(Tween tween)
        {
            DOTween.Remove(tween);
            tween._sequence = this;
            _items.Add(new Item { At = _duration + tween._delay, Tween = tween });
            _duration += tween._delay + tween.Duration() * Math.Max(1, tween._loops);
            return this;
        }

        internal Sequence AppendIntervalTime(float interval)
        {
            _duration += interval;
            return this;
        }

        internal Sequence AppendCallbackAction(TweenCallback callback)
        {
            _items.Add(new Item { At = _duration, Callback = callback });
            return this;
        }

        internal override void ApplyAt(float fraction, float previousLocal, float local)
        {
            if (previousLocal < 0f)
            {
                // A new loop began: the previous loop plays to its end, then the children start over.
                ApplyAt(1f, previousLocal + _duration, _duration);
                foreach (Item item in _items)
                {
                    item.Tween?.Rewind();
                }
            }
            // The fraction is used unchanged and never passed through Eased, so SetEase on a
            // sequence changes nothing here, whereas in DOTween it reshapes the timing of the
            // whole sequence.
            float position = fraction * _duration;
            foreach (Item item in _items)
            {
                if (item.Callback != null)
                {
                    bool passed = item.At <= position && (item.At > previousLocal || (item.At == 0f && previousLocal <= 0f && !_firedAtStart));
                    if (passed)
                    {
                        item.Callback();
                    }
                }
                else if (position >= item.At)
                {
                    item.Tween.Goto(position - item.At);
                }
            }
            _firedAtStart = true;
        }

        private bool _firedAtStart;
    }
}
