// Stand-in for DOTween (namespace DG.Tweening), the tweening library. Tweens run over frames of the
// Unity stand-in's player loop (on a hidden behaviour kept across scene loads): a tween starts on
// the frame after it is made, waits its delay, lasts its duration (scaled time unless SetUpdate
// (true)), then takes its end value and calls OnComplete. Nothing is drawn, so the values between
// start and end are not computed; eases are kept and not applied. A sequence plays its steps one
// after another; a joined or inserted tween plays alongside the step it joins.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, OutSine, InBack, OutBack }

    public enum LoopType { Restart, Yoyo }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object Target;
        internal float Delay;
        internal float Duration;
        internal int Loops = 1;
        internal bool IgnoreTimeScale;
        internal bool IsPlaying = true;
        internal bool Killed;
        internal bool Relative;
        internal int MadeOnFrame = Time.frameCount;
        internal TweenCallback Started;
        internal TweenCallback Completed;
        internal Action Apply;
        private float _waited;
        private float _elapsed;
        private bool _hasStarted;

        /// <summary>Moves the tween on by dt, taking what it uses from dt; true once it has completed.</summary>
        internal virtual bool Advance(ref float dt)
        {
            if (!PassDelay(ref dt))
                return false;
            if (Loops < 0)
            {
                dt = 0;
                return false;
            }
            var used = Math.Min(dt, Duration * Loops - _elapsed);
            _elapsed += used;
            dt -= used;
            if (_elapsed < Duration * Loops)
                return false;
            Complete();
            return true;
        }

        /// <summary>Waits out the delay, then calls OnStart once; true once the delay has passed.</summary>
        protected bool PassDelay(ref float dt)
        {
            if (_hasStarted)
                return true;
            var used = Math.Min(dt, Delay - _waited);
            _waited += used;
            dt -= used;
            if (_waited < Delay)
                return false;
            _hasStarted = true;
            Call(Started);
            return true;
        }

        internal void Complete()
        {
            Apply?.Invoke();
            Call(Completed);
        }

        internal static void Call(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
        private readonly Queue<Tween> _steps = new Queue<Tween>();
        private Together _first, _last;

        internal void Add(Tween step)
        {
            DOTween.Active.Remove(step);
            _last = new Together(step);
            _first = _first ?? _last;
            _steps.Enqueue(_last);
        }

        /// <summary>Plays the tween alongside the last step (the first one when at the start).</summary>
        internal void AddAlongside(Tween step, bool atStart)
        {
            var with = atStart ? _first : _last;
            if (with == null || (atStart && _steps.Count > 0 && _steps.Peek() != _first))
            {
                Add(step);
                return;
            }
            DOTween.Active.Remove(step);
            with.Tweens.Add(step);
        }

        /// <summary>Tweens that play at the same time; done when all are.</summary>
        private sealed class Together : Tween
        {
            internal readonly List<Tween> Tweens = new List<Tween>();
            private readonly HashSet<Tween> _done = new HashSet<Tween>();

            public Together(Tween first) => Tweens.Add(first);

            internal override bool Advance(ref float dt)
            {
                var left = dt;
                foreach (var tween in Tweens.Where(t => !_done.Contains(t)).ToList())
                {
                    var step = dt;
                    if (tween.Advance(ref step))
                        _done.Add(tween);
                    left = Math.Min(left, step);
                }
                if (_done.Count < Tweens.Count)
                {
                    dt = 0;
                    return false;
                }
                dt = left;
                return true;
            }
        }

        internal override bool Advance(ref float dt)
        {
            if (!PassDelay(ref dt))
                return false;
            while (_steps.Count > 0)
            {
                if (!_steps.Peek().Advance(ref dt))
                    return false;
                _steps.Dequeue();
            }
            Complete();
            return true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Active = new List<Tween>();
        private static Runner _runner;

        public static Sequence Sequence() => Start(new Sequence());

        /// <summary>Kills the tweens whose target is the given object; with complete, they end at their end values first.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            var killed = Active.Where(t => Equals(t.Target, targetOrId)).ToList();
            foreach (var tween in killed)
            {
                Active.Remove(tween);
                tween.Killed = true;
                if (complete)
                    tween.Complete();
            }
            return killed.Count;
        }

        public static bool IsTweening(object targetOrId) => Active.Any(t => !t.Killed && Equals(t.Target, targetOrId));

        /// <summary>Tweens the alpha of the colour the getter and setter reach.</summary>
        public static Tweener ToAlpha(Core.DOGetter<Color> getter, Core.DOSetter<Color> setter, float endValue, float duration) =>
            Start(new Tweener
            {
                Duration = duration,
                Apply = () =>
                {
                    var color = getter();
                    color.a = endValue;
                    setter(color);
                }
            });

        internal static T Start<T>(T tween) where T : Tween
        {
            if (_runner == null)
            {
                Active.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<Runner>();
            }
            Active.Add(tween);
            return tween;
        }

        private sealed class Runner : MonoBehaviour
        {
            private void Update()
            {
                foreach (var tween in Active.ToList())
                {
                    if (tween.Killed || !tween.IsPlaying || tween.MadeOnFrame == Time.frameCount)
                        continue;
                    var dt = tween.IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                    if (tween.Advance(ref dt))
                        Active.Remove(tween);
                }
            }
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            DOTween.Start(new Tweener { Duration = delay, Completed = callback, IgnoreTimeScale = ignoreTimeScale });
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Both overloads drop the ease here and return the tween unchanged, whereas DOTween shapes
        /// the tween's interpolation with the ease or curve.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween => t;

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.Delay = delay;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.IgnoreTimeScale = isIndependentUpdate;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.Target = target;
            return t;
        }

        /// <summary>-1 loops for ever: the tween never completes.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            // The loop type is ignored here, whereas in DOTween Yoyo makes every other loop run
            // backwards.
            t.Loops = loops;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.Started = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.Completed = action;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.IsPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.IsPlaying = true;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t);
            return s;
        }

        /// <summary>The end value is added to the start value.</summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            // Only DOAnchorPosX, DOAnchorPosY and DOSizeDelta read this flag here; every other
            // shortcut sets its end value as given, whereas DOTween can make any tween relative.
            t.Relative = isRelative;
            return t;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.AddAlongside(t, false);
            return s;
        }

        /// <summary>Here the tween starts with the sequence and waits atPosition first.</summary>
        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            t.Delay += atPosition;
            s.AddAlongside(t, true);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.Add(new Tweener { Duration = interval });
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(new Tweener { Completed = callback });
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// With infinite loops (-1) this gives one loop's duration, whereas DOTween returns
        /// infinity when includeLoops is true.
        /// </summary>
        public static float Duration(this Tween t, bool includeLoops = true) => includeLoops && t.Loops > 0 ? t.Duration * t.Loops : t.Duration;
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            To(target, duration, () => target.alpha = endValue);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            To(target, duration, () => target.color = new Color(target.color.r, target.color.g, target.color.b, endValue));

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            To(target, duration, () => target.color = new Color(target.color.r, target.color.g, target.color.b, endValue));

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            To(target, duration, () => target.color = endValue);

        public static Tweener DOValue(this Slider target, float endValue, float duration) =>
            To(target, duration, () => target.value = endValue);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            To(target, duration, () => target.localScale = Vector3.one * endValue);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            To(target, duration, () => target.localScale = new Vector3(endValue, target.localScale.y, target.localScale.z));

        /// <summary>
        /// The jump power and number of jumps are ignored here, so the target just ends at the end
        /// position, whereas DOTween moves it along jumping arcs.
        /// </summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) =>
            DOTween.Sequence().Append(target.DOMove(endValue, duration)).SetTarget(target);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            To(target, duration, () => target.anchoredPosition = endValue);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            var start = 0f;
            var tween = To(target, duration, null);
            tween.Started = () => start = target.anchoredPosition.x;
            tween.Apply = () => target.anchoredPosition = new Vector2((tween.Relative ? start : 0f) + endValue, target.anchoredPosition.y);
            return tween;
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            var start = 0f;
            var tween = To(target, duration, null);
            tween.Started = () => start = target.anchoredPosition.y;
            tween.Apply = () => target.anchoredPosition = new Vector2(target.anchoredPosition.x, (tween.Relative ? start : 0f) + endValue);
            return tween;
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            To(target, duration, () => target.fillAmount = endValue);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => target.localScale = endValue);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => target.position = endValue);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            To(target, duration, () => target.position = new Vector3(endValue, target.position.y, target.position.z));

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => target.localPosition = endValue);

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            To(target, duration, () => target.rotation = endValue);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            var start = Vector2.zero;
            var tween = To(target, duration, null);
            tween.Started = () => start = target.sizeDelta;
            tween.Apply = () => target.sizeDelta = (tween.Relative ? start : Vector2.zero) + endValue;
            return tween;
        }

        private static Tweener To(object target, float duration, Action apply) =>
            DOTween.Start(new Tweener { Target = target, Duration = duration, Apply = apply });
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
