// Stand-in for the DOTween tweening library: the running tweens, advanced once a frame on game time.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static List<Tween> running = new List<Tween>();
        private static bool hooked;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0f;
            Tweener t = new Tweener(null, duration, () => from = getter(), k => setter(from + (endValue - from) * k));
            Add(t);
            return t;
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        // A new tween first moves on the frame after it was made, so it ends duration seconds of game time later.
        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.AfterUpdate += Update;
                Engine.Resetting += Clear;
            }
            t.createdFrame = Time.frameCount;
            running.Add(t);
        }

        internal static void Remove(Tween t)
        {
            running.Remove(t);
        }

        private static void Update()
        {
            foreach (Tween t in running.ToArray())
            {
                if (t.parent != null || t.createdFrame == Time.frameCount || !running.Contains(t))
                {
                    continue;
                }
                t.elapsed += Time.deltaTime;
                bool alive = t.AdvanceTo(t.elapsed, t.elapsed >= t.duration - Tween.Epsilon);
                if (!alive || t.isComplete)
                {
                    running.Remove(t);
                }
            }
        }

        private static void Clear()
        {
            running.Clear();
        }
    }
}
