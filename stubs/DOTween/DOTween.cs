// Stand-in for DOTween (DG.Tweening): tweens that move their value over the frames of the stand-in's loop,
// sequences that run their parts in order, callbacks when done, and Kill. Only the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        OutCirc
    }

    public enum RotateMode
    {
        Fast
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal float Duration;
        internal float Position;
        internal bool IsPlaying = true;
        internal bool IsKilled;
        internal bool InSequence;

        internal abstract void Goto(float position);

        // Advances a tween that plays on its own; done, it calls back and is killed
        internal void Advance(float deltaTime)
        {
            if (IsKilled || !IsPlaying)
            {
                return;
            }
            Position = Math.Min(Position + deltaTime, Duration);
            Goto(Position);
            if (Position >= Duration && !IsKilled)
            {
                IsKilled = true;
                onComplete?.Invoke();
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Ease Ease = Ease.OutQuad;

        internal float Evaluate(float position)
        {
            float t = Duration <= 0f ? 1f : Mathf.Clamp01(position / Duration);
            switch (Ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutCirc:
                    return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
                default:
                    return -t * (t - 2f);
            }
        }
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> m_Getter;
        private readonly Action<T> m_Setter;
        private readonly T m_End;
        private readonly Func<T, T, float, T> m_Lerp;
        private bool m_Started;
        private T m_Start;

        public ValueTweener(Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_End = end;
            m_Lerp = lerp;
            Duration = duration;
            DOTween.Add(this);
        }

        internal override void Goto(float position)
        {
            if (!m_Started)
            {
                m_Started = true;
                m_Start = m_Getter();
            }
            m_Setter(m_Lerp(m_Start, m_End, Evaluate(position)));
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float At, Tween Tween, TweenCallback Callback)> m_Items = new List<(float, Tween, TweenCallback)>();
        private float m_LastStart;
        // Where the last Goto ended: a callback runs once, when the sequence passes or reaches it
        private float m_Done = -1f;

        internal Sequence() { DOTween.Add(this); }

        internal void Insert(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.InSequence = true;
                Duration = Math.Max(Duration, at + tween.Duration);
            }
            m_Items.Add((at, tween, callback));
            m_LastStart = at;
        }

        internal float End { get { return Duration; } }
        internal float LastStart { get { return m_LastStart; } }
        internal void Extend(float interval) { Duration += interval; }

        internal override void Goto(float position)
        {
            foreach ((float at, Tween tween, TweenCallback callback) in m_Items.ToArray())
            {
                if (position < at || IsKilled)
                {
                    continue;
                }
                if (tween != null)
                {
                    tween.Goto(Math.Min(position - at, tween.Duration));
                }
                else if (at > m_Done)
                {
                    callback?.Invoke();
                }
            }
            m_Done = position;
        }
    }

    public class DOTween
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();

        public static Sequence Sequence() { return new Sequence(); }

        internal static void Add(Tween tween) { s_Tweens.Add(tween); }

        internal static void Clear() { s_Tweens.Clear(); }

        // Called by the stand-in's frame loop
        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (!tween.InSequence)
                {
                    tween.Advance(deltaTime);
                }
            }
            s_Tweens.RemoveAll(t => t.IsKilled || t.InSequence);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here and in DOLocalMoveY, DOMoveX and DOMoveY; in DOTween, true
        /// rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector3>(() => target.localPosition, v => target.localPosition = v, endValue, duration, LerpUnclamped);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<float>(() => target.localPosition.y, v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z), endValue, duration, LerpUnclamped);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<float>(() => target.position.x, v => target.position = new Vector3(v, target.position.y, target.position.z), endValue, duration, LerpUnclamped);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<float>(() => target.position.y, v => target.position = new Vector3(target.position.x, v, target.position.z), endValue, duration, LerpUnclamped);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(() => target.localScale, v => target.localScale = v, endValue, duration, LerpUnclamped);
        }

        // Fast: each angle turns the short way round
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new ValueTweener<Vector3>(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration,
                (a, b, t) => new Vector3(LerpAngle(a.x, b.x, t), LerpAngle(a.y, b.y, t), LerpAngle(a.z, b.z, t)));
        }

        internal static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }
        internal static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

        internal static Color LerpUnclamped(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        private static float LerpAngle(float a, float b, float t)
        {
            float delta = ((b - a) % 360f + 540f) % 360f - 180f;
            return a + delta * t;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(() => target.color, v => target.color = v, endValue, duration, ShortcutExtensions.LerpUnclamped);
        }

        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(() => target.color, v => target.color = v, endValue, duration, ShortcutExtensions.LerpUnclamped);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(s.End, t, null);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Insert(s.LastStart, t, null);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.Extend(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Insert(s.End, null, callback);
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // A Sequence keeps no ease in this stub; DOTween applies an ease set on a Sequence to
            // its whole timeline.
            if (t is Tweener tweener)
            {
                tweener.Ease = ease;
            }
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.IsKilled)
            {
                return;
            }
            if (complete)
            {
                t.Goto(t.Duration);
            }
            t.IsKilled = true;
            if (complete)
            {
                t.onComplete?.Invoke();
            }
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.IsPlaying = true;
            return t;
        }

        public static void PlayForward(this Tween t) { t.IsPlaying = true; }
    }
}
