// Stand-in for the DOTween tweening library: a tween, and a tweener that moves one value over time.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad
    }

    public abstract class Tween
    {
        // Slack for float time sums, so a 0.5s tween run in 0.1s frames ends on the fifth.
        internal const float Epsilon = 0.0001f;

        internal float duration;
        internal Ease ease = Ease.Linear;
        internal TweenCallback onComplete;
        internal bool isComplete;
        internal Sequence parent;
        internal float elapsed;
        internal int createdFrame;

        // Moves to local time t; false when the tween's target was destroyed (drop it).
        internal abstract bool Goto(float t);

        // Moves to local time t (its end when toEnd) and completes the tween there.
        internal bool AdvanceTo(float t, bool toEnd)
        {
            if (!Goto(toEnd ? duration : Math.Min(t, duration)))
            {
                return false;
            }
            if (toEnd && !isComplete)
            {
                isComplete = true;
                Fire(onComplete);
            }
            return true;
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween callback failed: " + e);
            }
        }
    }

    // Tweens one value: start captures the value when the tween first runs, apply sets it at eased progress 0..1.
    public class Tweener : Tween
    {
        private UnityEngine.Object target;
        private Action start;
        private Action<float> apply;
        private bool started;

        internal Tweener(UnityEngine.Object target, float duration, Action start, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.start = start;
            this.apply = apply;
        }

        internal override bool Goto(float t)
        {
            // A destroyed target compares equal to null.
            if (!ReferenceEquals(target, null) && target == null)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                start();
            }
            float k = duration <= 0f ? 1f : Math.Clamp(t / duration, 0f, 1f);
            apply(Evaluate(ease, k));
            return true;
        }

        private static float Evaluate(Ease ease, float k)
        {
            switch (ease)
            {
                case Ease.InQuad:
                    return k * k;
                case Ease.OutQuad:
                    return k * (2f - k);
                default:
                    return k;
            }
        }
    }
}
