// Stands in for the DOTween tween library (namespaces DG and DG.Tweening): the shortcut methods,
// tweens, sequences and settings that src/ calls, advanced each frame by a hidden driver component.
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DG
{
    // The hidden component, kept across scenes, that advances every running tween once per frame.
    public class TweenDriver : MonoBehaviour
    {
        static TweenDriver instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                instance = go.AddComponent<TweenDriver>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            instance.tweens.Add(tween);
        }

        // Kills the running tweens of one target; returns how many.
        internal static int Kill(object target, bool complete)
        {
            var running = instance == null ? new List<Tween>() : instance.tweens.FindAll(t => t.target == target && !t.killed && !t.completed);
            running.ForEach(t => t.Kill(complete));
            return running.Count;
        }

        void Update()
        {
            // A copy, so tweens made by callbacks wait for the next frame.
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.parent != null || tween.Step(Time.deltaTime))
                {
                    tweens.Remove(tween);
                }
            }
        }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    /// <summary>
    /// Only these three eases exist, unlike DOTween's full Ease set; Evaluate treats any other
    /// value as OutQuad.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative;
        internal bool started;
        internal bool completed;
        internal bool killed;
        internal Sequence parent;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;

        internal Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            TweenDriver.Add(this);
        }

        // Reads the start value from the target.
        internal abstract void Capture();

        // Sets the target to the value at a position in [0, duration].
        internal abstract void Apply(float position);

        internal virtual bool TargetGone
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        public float Duration(bool includeLoops = true)
        {
            if (!includeLoops)
            {
                return duration;
            }
            return loops < 0 ? float.PositiveInfinity : duration * Math.Max(loops, 1);
        }

        public void Kill(bool complete = false)
        {
            if (killed || completed)
            {
                return;
            }
            if (complete)
            {
                Complete();
            }
            killed = true;
        }

        internal void Begin()
        {
            if (started)
            {
                return;
            }
            started = true;
            Capture();
            onStart?.Invoke();
        }

        internal void Complete()
        {
            Begin();
            bool backAtStart = loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0;
            Apply(backAtStart ? 0 : duration);
            completed = true;
            onComplete?.Invoke();
        }

        // Advances the tween on its own; true when it is done and leaves the driver.
        internal bool Step(float deltaTime)
        {
            if (killed || completed)
            {
                return true;
            }
            if (TargetGone)
            {
                killed = true;
                return true;
            }
            elapsed += deltaTime;
            if (elapsed < delay)
            {
                return false;
            }
            Begin();
            if (killed)
            {
                return true;
            }
            float time = elapsed - delay;
            if (duration <= 0 || (loops >= 0 && time >= duration * Math.Max(loops, 1)))
            {
                Complete();
                return true;
            }
            int loop = (int)(time / duration);
            float local = time - loop * duration;
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - local : local);
            return false;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                default:
                    return t * (2 - t);
            }
        }
    }

    public class Tweener : Tween
    {
        Action capture;
        Action<float> set;

        Tweener(object target, float duration) : base(target, duration)
        {
        }

        // A tween of one value; lerp is unclamped, add gives the end of a relative tween.
        internal static Tweener Create<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue,
            float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            var tweener = new Tweener(target, duration);
            T start = default(T);
            T end = endValue;
            tweener.capture = () =>
            {
                start = getter();
                end = tweener.relative ? add(start, endValue) : endValue;
            };
            tweener.set = f => setter(f == 1f ? end : f == 0f ? start : lerp(start, end, f));
            return tweener;
        }

        internal override void Capture()
        {
            capture();
        }

        internal override void Apply(float position)
        {
            set(position >= duration ? 1f : position <= 0 ? 0f : Evaluate(ease, position / duration));
        }
    }

    public class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> parts = new List<KeyValuePair<float, Tween>>();
        float lastStart;

        internal Sequence() : base(null, 0)
        {
        }

        public Sequence Append(Tween tween)
        {
            return Insert(duration, tween);
        }

        public Sequence Join(Tween tween)
        {
            return Insert(lastStart, tween);
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            tween.parent = this;
            parts.Add(new KeyValuePair<float, Tween>(atPosition, tween));
            lastStart = atPosition;
            // A part's own loops are not counted, and Apply below plays it once; in DOTween a
            // nested tween's finite loops lengthen the Sequence and play in full.
            duration = Math.Max(duration, atPosition + tween.delay + tween.duration);
            return this;
        }

        internal override bool TargetGone
        {
            get { return parts.Exists(p => p.Value.TargetGone); }
        }

        internal override void Capture()
        {
        }

        // Puts each part at its place on the timeline; a part starts when the timeline first reaches it.
        internal override void Apply(float position)
        {
            // The position is used as given and the Sequence's ease is never read, so SetEase on a
            // Sequence changes nothing, while DOTween eases the whole Sequence timeline.
            foreach (var part in parts)
            {
                Tween tween = part.Value;
                float local = position - part.Key - tween.delay;
                if (!tween.started)
                {
                    if (local < 0)
                    {
                        continue;
                    }
                    tween.Begin();
                }
                tween.Apply(Math.Clamp(local, 0, tween.duration));
                if (local >= tween.duration && !tween.completed)
                {
                    tween.completed = true;
                    tween.onComplete?.Invoke();
                }
            }
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return ShortcutExtensions.Float(null, getter, setter, endValue, duration);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetRelative<T>(this T tween) where T : Tween
        {
            tween.relative = true;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }

        public static T OnStart<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onStart = action;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        internal static Tweener Float(object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration)
        {
            return Tweener.Create(target, getter, setter, end, duration, (a, b, f) => a + (b - a) * f, (a, b) => a + b);
        }

        static Tweener V2(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 end, float duration)
        {
            return Tweener.Create(target, getter, setter, end, duration, (a, b, f) => a + (b - a) * f, (a, b) => a + b);
        }

        static Tweener V3(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration)
        {
            return Tweener.Create(target, getter, setter, end, duration, (a, b, f) => a + (b - a) * f, (a, b) => a + b);
        }

        // Euler angles, each axis turning the short way round.
        static Tweener Euler(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration)
        {
            return Tweener.Create(target, getter, setter, end, duration,
                (a, b, f) => new Vector3(a.x + Turn(a.x, b.x) * f, a.y + Turn(a.y, b.y) * f, a.z + Turn(a.z, b.z) * f),
                (a, b) => a + b);
        }

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenDriver.Kill(target, complete);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tweener.Create(target, () => target.color, c => target.color = c, endValue, duration,
                (a, b, f) => new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localScale.y, y =>
            {
                Vector3 v = target.localScale;
                target.localScale = new Vector3(v.x, y, v.z);
            }, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.position.x, x =>
            {
                Vector3 v = target.position;
                target.position = new Vector3(x, v.y, v.z);
            }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.position.y, y =>
            {
                Vector3 v = target.position;
                target.position = new Vector3(v.x, y, v.z);
            }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Euler(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Euler(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return V2(target, () => target.anchoredPosition,
                v => target.anchoredPosition = snapping ? new Vector2(MathF.Round(v.x), MathF.Round(v.y)) : v,
                endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return V2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);
        }
    }
}
