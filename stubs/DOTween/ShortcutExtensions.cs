// Stand-in for the DOTween tweening library: Transform tweens and the tween settings callers chain.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return Make(target, duration, () => from = target.position, k =>
            {
                Vector3 p = from + (endValue - from) * k;
                target.position = new Vector3(Snap(p.x, snapping), Snap(p.y, snapping), Snap(p.z, snapping));
            });
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return Make(target, duration, () => from = target.position.x, k =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(Snap(from + (endValue - from) * k, snapping), p.y, p.z);
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return Make(target, duration, () => from = target.position.y, k =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, Snap(from + (endValue - from) * k, snapping), p.z);
            });
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return Make(target, duration, () => from = target.position.z, k =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, p.y, Snap(from + (endValue - from) * k, snapping));
            });
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return Make(target, duration, () => from = target.localScale.y, k =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(s.x, from + (endValue - from) * k, s.z);
            });
        }

        private static Tweener Make(Transform target, float duration, Action start, Action<float> apply)
        {
            // Every tween made here starts with Ease.Linear unless SetEase is called, whereas
            // DOTween gives new tweens its default ease, which is OutQuad unless changed.
            Tweener t = new Tweener(target, duration, start, apply);
            DOTween.Add(t);
            return t;
        }

        private static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }
}
