// Stand-in for DOTween (namespace DG.Tweening), the tweening library. Tweens run over frames of the
// Unity stand-in's player loop (on a hidden behaviour kept across scene loads): a tween starts on
// the frame after it is made, waits its delay, lasts its duration (scaled time unless SetUpdate
// (true)), then takes its end value and calls OnComplete. Nothing is drawn, so the values between
// start and end are not computed; eases are kept and not applied. A sequence plays its steps one
// after another.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack, InOutBack, Flash }

    public enum LoopType { Restart, Yoyo, Incremental }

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

        internal void Add(Tween step)
        {
            DOTween.Active.Remove(step);
            _steps.Enqueue(step);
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
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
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

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            To(target, duration, () => target.alpha = endValue);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            To(target, duration, () => target.color = new Color(target.color.r, target.color.g, target.color.b, endValue));

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            To(target, duration, () => target.fillAmount = endValue);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => target.localScale = endValue);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => target.position = endValue);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => target.localPosition = endValue);

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            To(target, duration, () => target.rotation = endValue);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            To(target, duration, () => target.sizeDelta = endValue);

        private static Tweener To(object target, float duration, Action apply) =>
            DOTween.Start(new Tweener { Target = target, Duration = duration, Apply = apply });
    }
}
