// Stand-in for DOTween (DG.Tweening): the shortcut tweens on transforms, cameras, rect transforms,
// sprite renderers and audio sources, and the settings that only they take (speed based, relative).
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens one to four numbers of a target. Relative: the end value is added to the start value.
    /// Speed based: the duration given is a speed in units per second, turned into a duration at the
    /// start from the distance to go.
    /// </summary>
    internal sealed class ShortcutTweener : Tweener
    {
        private readonly Func<float[]> _getter;
        private readonly Action<float[]> _setter;
        private readonly float[] _endValue;
        private float _duration;
        private float[] _from;
        private float[] _to;
        internal bool _speedBased;
        internal bool _relative;

        private ShortcutTweener(object target, Func<float[]> getter, Action<float[]> setter, float[] endValue, float duration)
        {
            this.target = target;
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _duration = duration;
        }

        public override float Duration() => _duration;

        internal override void Start()
        {
            _from = _getter();
            _to = new float[_endValue.Length];
            float distance = 0f;
            for (int i = 0; i < _to.Length; i++)
            {
                _to[i] = _relative ? _from[i] + _endValue[i] : _endValue[i];
                distance += (_to[i] - _from[i]) * (_to[i] - _from[i]);
            }
            if (_speedBased)
            {
                _duration = _duration > 0f ? (float)Math.Sqrt(distance) / _duration : 0f;
            }
        }

        internal override void ApplyAt(float fraction, float previousLocal, float local)
        {
            float eased = fraction >= 1f ? 1f : fraction <= 0f ? 0f : Eased(fraction);
            float[] value = new float[_to.Length];
            for (int i = 0; i < value.Length; i++)
            {
                value[i] = eased == 1f ? _to[i] : _from[i] + (_to[i] - _from[i]) * eased;
            }
            _setter(value);
        }

        internal static Tweener To(object target, Func<float[]> getter, Action<float[]> setter, float[] endValue, float duration)
        {
            return DOTween.Add(new ShortcutTweener(target, getter, setter, endValue, duration));
        }
    }

    public static partial class TweenSettingsExtensions
    {
        /// <summary>Makes a shortcut tween's duration a speed, in units per second.</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (t is ShortcutTweener tweener)
            {
                tweener._speedBased = isSpeedBased;
            }
            return t;
        }

        /// <summary>Makes a shortcut tween's end value an offset from its start value.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t is ShortcutTweener tweener)
            {
                tweener._relative = true;
            }
            return t;
        }

        /// <summary>Called once, when the tween starts after its delay.</summary>
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }
    }

    public static partial class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's snapping argument, which rounds each value to a whole number, is absent from
        /// the move shortcuts here and from DOAnchorPos and DOSizeDelta.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.position, v => target.position = v, new Vector3(endValue, 0f), duration, 0);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.position, v => target.position = v, new Vector3(0f, endValue), duration, 1);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, new Vector3(endValue, 0f), duration, 0);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, new Vector3(0f, endValue), duration, 1);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, 0f), duration, 0);
        }

        /// <summary>Turns the transform to the given euler angles; the end rotation is exact.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            // The euler angles are read back as the engine gives them and interpolated one
            // component at a time, with no shortest-route choice. On one axis, a turn from 10 to
            // 350 degrees passes through 180 here, whereas DOTween's default rotate mode turns 20
            // degrees the other way through 0.
            return To(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return ShortcutTweener.To(target, () => new[] { target.orthographicSize }, v => target.orthographicSize = v[0], new[] { endValue }, duration);
        }

        /// <summary>Tweens a whole vector, or only its axis 0 (x), 1 (y) or 2 (z).</summary>
        private static Tweener To(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration, int axis = -1)
        {
            return ShortcutTweener.To(
                target,
                () => axis < 0 ? Of(get()) : new[] { Of(get())[axis] },
                v =>
                {
                    float[] value = Of(get());
                    if (axis < 0)
                    {
                        value = v;
                    }
                    else
                    {
                        value[axis] = v[0];
                    }
                    set(new Vector3(value[0], value[1], value[2]));
                },
                axis < 0 ? Of(endValue) : new[] { Of(endValue)[axis] },
                duration);
        }

        private static float[] Of(Vector3 v) => new[] { v.x, v.y, v.z };
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return ShortcutTweener.To(
                target,
                () => new[] { target.sizeDelta.x, target.sizeDelta.y },
                v => target.sizeDelta = new Vector2(v[0], v[1]),
                new[] { endValue.x, endValue.y },
                duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return ShortcutTweener.To(
                target,
                () => new[] { target.anchoredPosition.x, target.anchoredPosition.y },
                v => target.anchoredPosition = new Vector2(v[0], v[1]),
                new[] { endValue.x, endValue.y },
                duration);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ShortcutTweener.To(
                target,
                () => new[] { target.color.r, target.color.g, target.color.b, target.color.a },
                v => target.color = new Color(v[0], v[1], v[2], v[3]),
                new[] { endValue.r, endValue.g, endValue.b, endValue.a },
                duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return ShortcutTweener.To(
                target,
                () => new[] { target.color.a },
                v => target.color = new Color(target.color.r, target.color.g, target.color.b, v[0]),
                new[] { endValue },
                duration);
        }
    }

    public static class DOTweenModuleAudio
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return ShortcutTweener.To(target, () => new[] { target.volume }, v => target.volume = v[0], new[] { endValue }, duration);
        }
    }
}
