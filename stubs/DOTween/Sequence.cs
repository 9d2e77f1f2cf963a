// Stand-in for the DOTween tweening library: a sequence, a timeline of tweens and callbacks.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public class Sequence : Tween
    {
        private class Item
        {
            public float at;
            public float end;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        // Kept ordered by start time (ties in the order added).
        private List<Item> items = new List<Item>();
        private float lastAppendedAt;
        private float position;

        internal Sequence()
        {
        }

        public Sequence Append(Tween t)
        {
            lastAppendedAt = duration;
            AddTween(duration, t);
            return this;
        }

        // Runs t alongside the last appended item.
        public Sequence Join(Tween t)
        {
            // Only Append sets lastAppendedAt, so a Join that follows Insert, AppendCallback or
            // AppendInterval still starts where the last appended tween starts, whereas DOTween
            // joins at the position of the last tween, callback or interval added.
            AddTween(lastAppendedAt, t);
            return this;
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            AddTween(atPosition, t);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            Add(new Item { at = duration, end = duration, callback = callback });
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        private void AddTween(float at, Tween t)
        {
            if (t == null)
            {
                return;
            }
            // From now on only this sequence drives t.
            DOTween.Remove(t);
            t.parent = this;
            Add(new Item { at = at, end = at + t.duration, tween = t });
        }

        private void Add(Item item)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].at > item.at)
            {
                i--;
            }
            items.Insert(i, item);
            duration = Math.Max(duration, item.end);
        }

        // Walks from the current position to t, stopping at every start and end on the way,
        // so callbacks and completions happen in timeline order.
        internal override bool Goto(float t)
        {
            // The sequence's own ease is never applied to its position, so SetEase on a sequence
            // has no effect here, unlike DOTween, which eases the whole sequence as one timeline.
            List<float> stops = new List<float>();
            foreach (Item item in items)
            {
                if (item.at > position && item.at < t)
                {
                    stops.Add(item.at);
                }
                if (item.end > position && item.end < t)
                {
                    stops.Add(item.end);
                }
            }
            stops.Sort();
            stops.Add(t);
            foreach (float stop in stops)
            {
                foreach (Item item in items.ToArray())
                {
                    if (item.at > stop)
                    {
                        break;
                    }
                    if (item.tween == null)
                    {
                        if (!item.fired)
                        {
                            item.fired = true;
                            Fire(item.callback);
                        }
                    }
                    else if (!item.tween.isComplete)
                    {
                        if (!item.tween.AdvanceTo(stop - item.at, stop >= item.end - Epsilon))
                        {
                            return false;
                        }
                    }
                }
                position = stop;
            }
            return true;
        }
    }
}
