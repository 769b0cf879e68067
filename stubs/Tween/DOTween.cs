// Stand-in for the DOTween tween library (DG.Tweening: Tween, Tweener, Sequence, DOTween, DOVirtual); not the library's code.
// Tweens run on scaled time, advanced by the Update of one hidden "[DOTween]" object made on first use.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear, OutSine, OutQuad, OutBack, InOutBack
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal Sequence parent;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal float elapsed;
        internal bool started, completed, killed;

        internal Tween(UnityEngine.Object target)
        {
            this.target = target;
            DOTween.Register(this);
        }

        internal abstract float Duration { get; }

        public bool IsActive()
        {
            return !killed && !completed;
        }

        public void Kill(bool complete = false)
        {
            if (!IsActive())
            {
                return;
            }
            if (complete)
            {
                GoTo(Duration);
            }
            killed = true;
            OnKilled();
        }

        internal virtual void OnKilled()
        {
        }

        internal bool TargetGone
        {
            get { return !(target is null) && target == null; }
        }

        // Moves to `position` seconds since start; completes (end value, OnComplete) on reaching the duration.
        internal void GoTo(float position)
        {
            if (!IsActive())
            {
                return;
            }
            if (TargetGone)
            {
                killed = true;
                return;
            }
            if (!started)
            {
                started = true;
                OnStart();
            }
            // Within a rounding error of the end counts as the end, so frame sums of 1/60 s land on it.
            elapsed = position >= Duration - 1e-5f ? Duration : position;
            Apply(elapsed);
            if (elapsed >= Duration && !killed)
            {
                completed = true;
                OnFinish();
                if (onComplete != null)
                {
                    Host.Guard("DOTween.OnComplete", () => onComplete());
                }
            }
        }

        internal virtual void OnStart()
        {
        }

        internal abstract void Apply(float position);

        internal virtual void OnFinish()
        {
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            const float s2 = s * 1.525f;
            switch (ease)
            {
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutQuad: return t * (2f - t);
                case Ease.OutBack: { float u = t - 1f; return 1f + u * u * ((s + 1f) * u + s); }
                case Ease.InOutBack:
                    {
                        float u = 2f * t;
                        if (u < 1f)
                        {
                            return u * u * ((s2 + 1f) * u - s2) / 2f;
                        }
                        u -= 2f;
                        return (u * u * ((s2 + 1f) * u + s2) + 2f) / 2f;
                    }
                default: return t;
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly float _duration;
        private readonly Action _capture;
        private readonly Action<float> _set;

        // capture reads the start value; set writes the value at an eased fraction (0..1, may overshoot).
        internal Tweener(UnityEngine.Object target, float duration, Action capture, Action<float> set) : base(target)
        {
            _duration = duration;
            _capture = capture;
            _set = set;
        }

        internal override float Duration
        {
            get { return _duration; }
        }

        internal override void OnStart()
        {
            _capture?.Invoke();
        }

        internal override void Apply(float position)
        {
            if (_set != null)
            {
                _set(_duration <= 0f || position >= _duration ? 1f : Evaluate(ease, position / _duration));
            }
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float Start;
            public Tween Tween;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _duration;
        private float _lastStart;

        internal Sequence() : base(null)
        {
            ease = Ease.Linear;
        }

        internal override float Duration
        {
            get { return _duration; }
        }

        public Sequence Append(Tween t)
        {
            return Insert(_duration, t);
        }

        // Starts alongside the previously appended (or joined) item.
        public Sequence Join(Tween t)
        {
            return Insert(_lastStart, t);
        }

        public Sequence AppendInterval(float interval)
        {
            _lastStart = _duration;
            _duration += interval;
            return this;
        }

        private Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || t.parent != null || started)
            {
                return this;
            }
            t.parent = this;
            _items.Add(new Item { Start = atPosition, Tween = t });
            _lastStart = atPosition;
            _duration = Math.Max(_duration, atPosition + t.Duration);
            return this;
        }

        /// <summary>
        /// The sequence's own ease is not applied: children get linear time, whereas DOTween eases
        /// the sequence's whole timeline.
        /// </summary>
        internal override void Apply(float position)
        {
            foreach (Item item in _items.ToArray())
            {
                if (position >= item.Start)
                {
                    item.Tween.GoTo(position - item.Start);
                }
            }
        }

        internal override void OnKilled()
        {
            foreach (Item item in _items)
            {
                item.Tween.Kill();
            }
        }
    }

    internal sealed class DelayedCallTween : Tween
    {
        private readonly float _delay;
        private readonly TweenCallback _callback;

        internal DelayedCallTween(float delay, TweenCallback callback) : base(null)
        {
            _delay = delay;
            _callback = callback;
            ease = Ease.Linear;
        }

        internal override float Duration
        {
            get { return _delay; }
        }

        internal override void Apply(float position)
        {
        }

        internal override void OnFinish()
        {
            if (_callback != null)
            {
                Host.Guard("DOVirtual.DelayedCall", () => _callback());
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static GameObject _driver;

        static DOTween()
        {
            Host.Reset += Clear;
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Register(Tween t)
        {
            if (_driver == null)
            {
                // First tween, or the driver went with its scene: tweens of the old scene are dropped.
                _tweens.Clear();
                // Unlike DOTween's own object, which is kept across scene loads, this one is an
                // ordinary scene object, so even tweens with no target stop when their scene is
                // unloaded.
                _driver = new GameObject("[DOTween]");
                _driver.AddComponent<DOTweenDriver>();
            }
            _tweens.Add(t);
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tween t in _tweens.ToArray())
            {
                if (t.parent == null && t.IsActive())
                {
                    t.GoTo(t.elapsed + deltaTime);
                }
            }
            _tweens.RemoveAll(t => t.parent != null || !t.IsActive());
        }

        private static void Clear()
        {
            _tweens.Clear();
            _driver = null;
        }
    }

    internal sealed class DOTweenDriver : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// Counts scaled time like every tween here, whereas DOTween's DelayedCall ignores the time
        /// scale by default. With Time.timeScale at 0, this call never fires.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback)
        {
            return new DelayedCallTween(delay, callback);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
